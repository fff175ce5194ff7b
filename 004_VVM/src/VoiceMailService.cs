/*
 * A client for a voice-mail web service that posts XML requests over HTTP and reads back either
 * XML documents or raw message bytes. Each public operation reads the caller's details from
 * UserState.Current, builds a vvmRequest document and posts it to the endpoint held in _url. When
 * the stored session key is empty, it sends the matching Login-prefixed request instead and then
 * copies the cookie returned by the server into UserState. Both posting methods copy response
 * headers into fields, so CheckVersion and the message properties reflect the most recent
 * response. The session cookie is static and shared across instances, while the other fields
 * belong to one instance.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Xml;
using System.Xml.Schema;
using VVM;
using VVM.Exceptions;
using VVM.Oem;


namespace VVM
{
    public class VoiceMailService : IDisposable
    {
        public VoiceMailService()
        {
        }

        /// <summary>
        /// Static, so a cookie received by any instance is visible through every instance. It is
        /// the value that the Login fallbacks copy into UserState.
        /// </summary>
        private static string _sessionCookie;

        public string SessionCookie
        {
            get { return VoiceMailService._sessionCookie; }
        }

        /// <summary>
        /// Set from the messageLength header of a reply. It keeps its earlier value when a later
        /// reply omits that header; duration and format below behave the same way.
        /// </summary>
        private string _messageLength;

        public string MessageLength
        {
            get { return _messageLength; }
        }

        private string _messageDuration;

        public string MessageDuration
        {
            get { return _messageDuration; }
        }

        private string _messageFormat;

        public string MessageFormat
        {
            get { return _messageFormat; }
        }
        
        public static string AssemblyVersion
        {
            get { 
                Version v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                return string.Format("{0}.{1}.{2}", v.Major.ToString(), v.Minor.ToString(), v.Build.ToString());
            }
        }

        private string _upgradeURL = string.Empty;
        /// <summary>
        /// Read once when the instance is constructed, so later changes to
        /// DebugState.WebServiceEndPoint do not reach an existing instance.
        /// </summary>
        private string _url = DebugState.WebServiceEndPoint;

        /// <summary>
        /// _ver, _mandatory and _upgradeURL are overwritten by the VER, Mandatory and UpgradeURL
        /// headers of each successful reply, and CheckVersion reads them.
        /// </summary>
        private string _ver;

        public string Ver
        {
            get { return _ver; }
            set { _ver = value; }
        }

        private bool _mandatory;

        public bool Mandatory
        {
            get { return _mandatory; }
            set { _mandatory = value; }
        }

        public string UpgradeURL
        {
            get { return _upgradeURL; }
            set { _upgradeURL = value; }
        }

        /// <summary>
        /// Fetches the message list. With an empty session key, the catch sends VVM_CheckPin
        /// without a session value instead, takes the new location from that reply and takes the
        /// session key from the static cookie.
        /// </summary>
        public XmlDocument GetList()
        {
            XmlDocument retval = null;

            UserState state = UserState.Current;

            try
            {
                // Throwing here routes control to the catch below; any SessionExpiredException
                // raised later in this try block takes the same route.
                if (string.IsNullOrEmpty(state.SessionKey))
                {
                    throw new SessionExpiredException();
                }

                XmlDocument requestxml = BuildRequestXml("VVM_GetList", 
						state.MobileDeviceNumber, state.Pin, state.Location, state.DeviceSource, 
						state.SessionKey, "", "", "", "", "");

                // Besides returning the parsed reply, this stores the reply's version, upgrade and
                // cookie headers in this instance.
                retval = GetResponse(requestxml);
                // CheckVersion reads the headers that the reply just stored, so it must run after
                // GetResponse. It may throw RequiredUpgradeException.
                CheckVersion();

            }

            catch (SessionExpiredException)
            {
                // The credentials are sent without an SMS element, because an empty string makes
                // the builder leave that element out.
                XmlDocument requestxml = BuildRequestXml("VVM_CheckPin", 
						state.MobileDeviceNumber, state.Pin, state.Location, state.DeviceSource, 
						"", "", "", "", "", "");  

                retval = GetResponse(requestxml);
                CheckVersion();

                // The CheckPin reply must contain a VoiceMailList/newLoc element. Its text
                // replaces the stored location that later requests send as LOC.
                UserState.Current.Location = retval.SelectSingleNode("//VoiceMailList/newLoc").InnerText;
                // This is the cookie stored from this reply's sessionCookie header. If that header
                // was absent, the value from an earlier reply remains.
                UserState.Current.SessionKey = VoiceMailService._sessionCookie;
            }

            return retval;
        }

        /// <summary>
        /// Compares the server version from the last reply with AssemblyVersion. Example: server
        /// "2.2" against own "2.1.5" is newer, so the method throws RequiredUpgradeException when
        /// Mandatory was "YES" and otherwise sets OptionalUpgradeAvailable to true. If no VER
        /// header has ever been received, nothing happens.
        /// </summary>
        private void CheckVersion()
        {
            if (!string.IsNullOrEmpty(_ver))
            {
                if (!string.IsNullOrEmpty(_upgradeURL))
                {
                    DebugState.UpgradeUrl = _upgradeURL;
                }

                // Version needs at least major.minor, so header text such as "2" or "abc" makes
                // the constructor throw.
                Version serverVersion = new Version(_ver);
                Version ownVersion = new Version(AssemblyVersion);

                if (serverVersion > ownVersion && _mandatory)
                {
                    throw new RequiredUpgradeException();
                }

                // Reached only when no upgrade is required; a thrown RequiredUpgradeException
                // leaves the flag at its previous value.
                DebugState.OptionalUpgradeAvailable = (serverVersion > ownVersion);
            }
        }

        /// <summary>
        /// Returns the raw message bytes in the stored message format, not XML. The Login variant
        /// sends the credentials and MID without a session value.
        /// </summary>
        public byte[] GetMessage(string MID)
        {
            byte[] retval = null;

            UserState state = UserState.Current;

            try
            {
                if (string.IsNullOrEmpty(state.SessionKey))
                {
                    throw new SessionExpiredException();
                }


                XmlDocument requestxml = BuildRequestXml("VVM_GetMessage", 
						state.MobileDeviceNumber, state.Pin, state.Location, state.DeviceSource, 
						state.SessionKey, MID, "", "", state.MessageFormat, "");

                // Uses the bytes path, which also refreshes the message length, duration and
                // format properties from the reply headers.
                retval = PostXMLTransactionBytes(_url, requestxml);

            }

            catch (SessionExpiredException)
            {
                // The Login variant also takes the bytes path, so the sessionCookie header of the
                // message reply supplies the new key.
                XmlDocument requestxml = BuildRequestXml("VVM_LoginGetMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, "", 
                    MID, "", "", state.MessageFormat, "");
                retval = PostXMLTransactionBytes(_url, requestxml);
                UserState.Current.SessionKey = VoiceMailService._sessionCookie;
            }

            return retval;
        }
        
        /// <summary>
        /// Saves a message on the server and discards the reply document.
        /// </summary>
        public void SaveMessage(string MID)
        {
            UserState state = UserState.Current;

            try
            {
                if (string.IsNullOrEmpty(state.SessionKey))
                {
                    throw new SessionExpiredException();
                }

                // This short overload fills MDN, PIN, LOC, SRC, SMS and FORMAT from
                // UserState.Current. The request therefore carries the stored message format,
                // which the Login variant below sends empty.
                XmlDocument requestxml = BuildRequestXml("VVM_SaveMessage", 
						MID, "", "", "");

                GetResponse(requestxml);

            }
            catch (SessionExpiredException)
            {
                XmlDocument requestxml = BuildRequestXml("VVM_LoginSaveMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
										"", MID, "", "", "", "");

                GetResponse(requestxml);

                UserState.Current.SessionKey = VoiceMailService._sessionCookie;
            }
        }

        /// <summary>
        /// Same fallback shape as GetList, returning the service's reply document, but no version
        /// check follows.
        /// </summary>
        public XmlDocument DeleteMessage(string MID)
        {
            UserState state = UserState.Current;

            XmlDocument retval = null;

            try
            {
                if (string.IsNullOrEmpty(state.SessionKey))
                {
                    throw new SessionExpiredException();
                }


                XmlDocument requestxml = BuildRequestXml("VVM_DeleteMessage", 
						state.MobileDeviceNumber, state.Pin, state.Location, state.DeviceSource, 
						state.SessionKey, MID, "", "", "", "");

                retval = GetResponse(requestxml);
            }
            catch (SessionExpiredException)
            {
                XmlDocument requestxml = BuildRequestXml("VVM_LoginDeleteMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
										"", MID, "", "", "", "");

                retval = GetResponse(requestxml);

                UserState.Current.SessionKey = VoiceMailService._sessionCookie;
            }

            return retval;
        }

        /// <summary>
        /// Returns the reply document, or null when the post receives a success status other than
        /// 200.
        /// </summary>
        public XmlDocument UpdateMessage(string MID)
        {
            UserState state = UserState.Current;

            XmlDocument retval = null;

            try
            {
                if (string.IsNullOrEmpty(state.SessionKey))
                {
                    throw new SessionExpiredException();
                }

                XmlDocument requestxml = BuildRequestXml("VVM_UpdateMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
				    state.SessionKey, MID, "", "", "", "");

                retval = GetResponse(requestxml);
            }
            catch (SessionExpiredException)
            {
                XmlDocument requestxml = BuildRequestXml("VVM_LoginUpdateMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
                    "", MID, "", "", "", "");

                retval = GetResponse(requestxml);
                UserState.Current.SessionKey = VoiceMailService._sessionCookie;
            }

            return retval;
        }

        /// <summary>
        /// Deposits DATA for destination in the stored message format. This overload sends no
        /// urgency or privacy elements.
        /// </summary>
        public XmlDocument DepositMessage(string destination, string DATA)
        {
            UserState state = UserState.Current;

            XmlDocument retval = null;

            try
            {
                if (string.IsNullOrEmpty(state.SessionKey))
                {
                    throw new SessionExpiredException();
                }

                XmlDocument requestxml = BuildRequestXml("VVM_DepositMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
						state.SessionKey, "", destination, DATA, state.MessageFormat, "");

                retval = GetResponse(requestxml);
            }
            catch (SessionExpiredException)
            {
                XmlDocument requestxml = BuildRequestXml("VVM_LoginDepositMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
						"", "", destination, DATA, state.MessageFormat, "");

                retval = GetResponse(requestxml);
                UserState.Current.SessionKey = VoiceMailService._sessionCookie;
            }

            return retval;
        }

        /// <summary>
        /// Uses the flag-aware builder. Any non-empty urgency or privacy argument is sent as "y",
        /// so even "n" marks the message; pass null or "" to leave a flag off.
        /// </summary>
        public XmlDocument DepositMessage(string destination, string DATA, string urgency, string privacy)
        {
            UserState state = UserState.Current;

            XmlDocument retval = null;

            try
            {
                if (string.IsNullOrEmpty(state.SessionKey))
                {
                    throw new SessionExpiredException();
                }

                XmlDocument requestxml = BuildRequestXml_Deposit("VVM_DepositMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
                    state.SessionKey, "", destination, DATA, state.MessageFormat, "", urgency, privacy);
            
                retval = GetResponse(requestxml);
            }
            catch (SessionExpiredException)
            {
                XmlDocument requestxml = BuildRequestXml_Deposit("VVM_LoginDepositMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
                    "", "", destination, DATA, state.MessageFormat, "", urgency, privacy);

                retval = GetResponse(requestxml);
                UserState.Current.SessionKey = VoiceMailService._sessionCookie;
            }

            return retval;
        }

        /// <summary>
        /// Forwards message MID to destination with DATA attached, using the same session fallback
        /// as the other operations.
        /// </summary>
        public XmlDocument ForwardMessage(string MID, string destination, string DATA)
        {
            UserState state = UserState.Current;

            XmlDocument retval = null;

            try
            {
                if (string.IsNullOrEmpty(state.SessionKey))
                {
                    throw new SessionExpiredException();
                }

                XmlDocument requestxml = BuildRequestXml("VVM_ForwardMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
						state.SessionKey, MID, destination, DATA, state.MessageFormat, "");

                retval = GetResponse(requestxml);
            }
            catch (SessionExpiredException)
            {
                XmlDocument requestxml = BuildRequestXml("VVM_LoginForwardMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
						"", MID, destination, DATA, state.MessageFormat, "");

                retval = GetResponse(requestxml);
                UserState.Current.SessionKey = VoiceMailService._sessionCookie;
            }

            return retval;
        }

        /// <summary>
        /// Same as the three-argument forward, except that the flags travel as urgency and private
        /// elements under the rules of BuildRequestXml_Deposit.
        /// </summary>
        public XmlDocument ForwardMessage(string MID, string destination, string DATA, string urgency, string privacy)
        {
            UserState state = UserState.Current;

            XmlDocument retval = null;

            try
            {
                if (string.IsNullOrEmpty(state.SessionKey))
                {
                    throw new SessionExpiredException();
                }

                XmlDocument requestxml = BuildRequestXml_Deposit("VVM_ForwardMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
						state.SessionKey, MID, destination, DATA, state.MessageFormat, "", urgency, privacy);

                retval = GetResponse(requestxml);
            }
            catch (SessionExpiredException)
            {
                XmlDocument requestxml = BuildRequestXml_Deposit("VVM_LoginForwardMessage", state.MobileDeviceNumber, state.Pin, 
                    state.Location, state.DeviceSource, 
						"", MID, destination, DATA, state.MessageFormat, "", urgency, privacy);

                retval = GetResponse(requestxml);
                UserState.Current.SessionKey = VoiceMailService._sessionCookie;
            }

            return retval;
        }

        /// <summary>
        /// Uses no stored session, PIN or format. Only the caller's MDN, LOC, SRC and VEND go in,
        /// plus DeviceID and VER, and there is no Login fallback.
        /// </summary>
        public XmlDocument Notification(string MDN, string LOC, string SRC, string VEND)
        {
            XmlDocument requestxml = BuildRequestXml("VVM_Notification", MDN, "", LOC, SRC, "", "", "", "", "", VEND);

            XmlDocument retval = GetResponse(requestxml);

            return retval;
        }



        #region HELPER METHODS

        /// <summary>
        /// Posts to the endpoint fixed at construction and returns the parsed reply, or null.
        /// </summary>
        private XmlDocument GetResponse(XmlDocument x)
        {
            XmlDocument retval = PostXMLTransaction(_url, x);
            return retval;
        }

        /// <summary>
        /// Fills everything except PROC, MID, DEST, DATA and VEND from UserState.Current, sending
        /// SessionKey as the SMS element.
        /// </summary>
        private static XmlDocument BuildRequestXml(string PROC, string MID, string DEST, string DATA, string VEND)
        {
            UserState state = UserState.Current;
            return BuildRequestXml(PROC, state.MobileDeviceNumber, state.Pin, state.Location, state.DeviceSource,
				state.SessionKey, MID, DEST, DATA, state.MessageFormat, VEND);
        }

        //old xml creation method - without urgent & private flags
        private static XmlDocument BuildRequestXml(string PROC, string MDN, string PIN, string LOC, string SRC,
            string SMS, string MID, string DEST, string DATA, string FORMAT, string VEND)
        {
            // Builds vvmRequest with PROC first, then each non-empty field in a fixed order (MDN,
            // PIN, LOC, SMS, destination, DATA, MID, FORMAT, SRC, vend), then DeviceID and VER. A
            // null or empty argument omits its element rather than sending it empty. Only the PROC
            // name is logged.
            Logger.WriteLine(@"proc={0}", PROC);

            XmlDocument retval = new XmlDocument();
            XmlElement rootnode = retval.CreateElement("vvmRequest");
            retval.AppendChild(rootnode);

            XmlElement procnode = retval.CreateElement("PROC");
            procnode.InnerText = PROC;
            rootnode.AppendChild(procnode);

            if (!string.IsNullOrEmpty(MDN))
            {
                XmlElement mdnnode = retval.CreateElement("MDN");
                mdnnode.InnerText = MDN;
                rootnode.AppendChild(mdnnode);
            }

            if (!string.IsNullOrEmpty(PIN))
            {
                XmlElement pinnode = retval.CreateElement("PIN");
                pinnode.InnerText = PIN;
                rootnode.AppendChild(pinnode);
            }


            if (!string.IsNullOrEmpty(LOC))
            {
                XmlElement locnode = retval.CreateElement("LOC");
                locnode.InnerText = LOC;
                rootnode.AppendChild(locnode);
            }

            // SMS carries the session key; the Login requests pass an empty value, so this element
            // is left out of them.
            if (!string.IsNullOrEmpty(SMS))
            {
                XmlElement smsnode = retval.CreateElement("SMS");
                smsnode.InnerText = SMS;
                rootnode.AppendChild(smsnode);
            }

            if (!string.IsNullOrEmpty(DEST))
            {
                XmlElement destnode = retval.CreateElement("destination");
                destnode.InnerText = DEST;
                rootnode.AppendChild(destnode);
            }

            if (!string.IsNullOrEmpty(DATA))
            {
                XmlElement datanode = retval.CreateElement("DATA");
                datanode.InnerText = DATA;
                rootnode.AppendChild(datanode);
            }

            if (!string.IsNullOrEmpty(MID))
            {
                XmlElement midnode = retval.CreateElement("MID");
                midnode.InnerText = MID;
                rootnode.AppendChild(midnode);
            }

            if (!string.IsNullOrEmpty(FORMAT))
            {
                XmlElement formatnode = retval.CreateElement("FORMAT");
                formatnode.InnerText = FORMAT;
                rootnode.AppendChild(formatnode);
            }

            if (!string.IsNullOrEmpty(SRC))
            {
                XmlElement srcnode = retval.CreateElement("SRC");
                srcnode.InnerText = SRC;
                rootnode.AppendChild(srcnode);
            }

            if (!string.IsNullOrEmpty(VEND))
            {
                XmlElement vendnode = retval.CreateElement("vend");
                vendnode.InnerText = VEND;
                rootnode.AppendChild(vendnode);
            }

            // DeviceID and VER are added unconditionally, so every request carries the device
            // model and the client version.
            XmlElement devid = retval.CreateElement("DeviceID");
            devid.InnerText = DeviceModel.Model;
            rootnode.AppendChild(devid);

            XmlElement ver = retval.CreateElement("VER");
            ver.InnerText = AssemblyVersion;
            rootnode.AppendChild(ver);

            return retval;
        }

        //new xml creation method - with 2 new fields for urgent & private flag
        private static XmlDocument BuildRequestXml_Deposit(string PROC, string MDN, string PIN, string LOC, string SRC,
            string SMS, string MID, string DEST, string DATA, string FORMAT, string VEND,
            string URGENCY, string PRIVATE)
        {
            // Same element order as the other builder, with urgency and private inserted after
            // destination.
            Logger.WriteLine(@"proc={0}", PROC);

            XmlDocument retval = new XmlDocument();
            XmlElement rootnode = retval.CreateElement("vvmRequest");
            retval.AppendChild(rootnode);

            XmlElement procnode = retval.CreateElement("PROC");
            procnode.InnerText = PROC;
            rootnode.AppendChild(procnode);

            if (!string.IsNullOrEmpty(MDN))
            {
                XmlElement mdnnode = retval.CreateElement("MDN");
                mdnnode.InnerText = MDN;
                rootnode.AppendChild(mdnnode);
            }

            if (!string.IsNullOrEmpty(PIN))
            {
                XmlElement pinnode = retval.CreateElement("PIN");
                pinnode.InnerText = PIN;
                rootnode.AppendChild(pinnode);
            }


            if (!string.IsNullOrEmpty(LOC))
            {
                XmlElement locnode = retval.CreateElement("LOC");
                locnode.InnerText = LOC;
                rootnode.AppendChild(locnode);
            }

            if (!string.IsNullOrEmpty(SMS))
            {
                XmlElement smsnode = retval.CreateElement("SMS");
                smsnode.InnerText = SMS;
                rootnode.AppendChild(smsnode);
            }

            if (!string.IsNullOrEmpty(DEST))
            {
                XmlElement destnode = retval.CreateElement("destination");
                destnode.InnerText = DEST;
                rootnode.AppendChild(destnode);
            }

            if (!string.IsNullOrEmpty(URGENCY))
            {
                XmlElement urgencynode = retval.CreateElement("urgency");
                // The argument's own text is never sent: any non-empty value becomes "y", and
                // private below follows the same rule.
                urgencynode.InnerText = "y";
                rootnode.AppendChild(urgencynode);
            }

            if (!string.IsNullOrEmpty(PRIVATE))
            {
                XmlElement privatenode = retval.CreateElement("private");
                privatenode.InnerText = "y";
                rootnode.AppendChild(privatenode);
            }

            if (!string.IsNullOrEmpty(DATA))
            {
                XmlElement datanode = retval.CreateElement("DATA");
                datanode.InnerText = DATA;
                rootnode.AppendChild(datanode);
            }

            if (!string.IsNullOrEmpty(MID))
            {
                XmlElement midnode = retval.CreateElement("MID");
                midnode.InnerText = MID;
                rootnode.AppendChild(midnode);
            }

            if (!string.IsNullOrEmpty(FORMAT))
            {
                XmlElement formatnode = retval.CreateElement("FORMAT");
                formatnode.InnerText = FORMAT;
                rootnode.AppendChild(formatnode);
            }

            if (!string.IsNullOrEmpty(SRC))
            {
                XmlElement srcnode = retval.CreateElement("SRC");
                srcnode.InnerText = SRC;
                rootnode.AppendChild(srcnode);
            }

            if (!string.IsNullOrEmpty(VEND))
            {
                XmlElement vendnode = retval.CreateElement("vend");
                vendnode.InnerText = VEND;
                rootnode.AppendChild(vendnode);
            }

            XmlElement devid = retval.CreateElement("DeviceID");
            devid.InnerText = DeviceModel.Model;
            rootnode.AppendChild(devid);

            XmlElement ver = retval.CreateElement("VER");
            ver.InnerText = AssemblyVersion;
            rootnode.AppendChild(ver);

            return retval;
        }



        #endregion

        #region HELPER FUNCTIONS
        /// <summary>
        /// Posts the request as UTF-8 XML and returns the parsed reply, or null when the status is
        /// a success other than 200. The parameter _url hides the field, so the target is whatever
        /// the caller passes.
        /// </summary>
        public XmlDocument PostXMLTransaction(string _url, XmlDocument _xml)
        {
            XmlDocument retval = null;

            HttpWebRequest requestbase = ( HttpWebRequest )WebRequest.Create(_url);
            HttpWebResponse responsebase = null;
            
            
            
            Stream requeststream = null;
            Stream responsestream = null;
            try
            {
                // Built documents hold no declaration node, so the body starts at vvmRequest.
                // ContentLength is the UTF-8 byte count, not the character count.
                byte[] xmlbytes = Encoding.UTF8.GetBytes(_xml.InnerXml);

                requestbase.Method = "POST";
                requestbase.ContentLength = xmlbytes.Length;
                requestbase.ContentType = "text/xml; encoding='utf-8'";
                // An empty proxy sends the request directly and ignores any system proxy setting.
                requestbase.Proxy = GlobalProxySelection.GetEmptyWebProxy();

                requeststream = requestbase.GetRequestStream();

                requeststream.Write(xmlbytes, 0, xmlbytes.Length);

                // The body must be closed before GetResponse is called. The second Close in the
                // finally block then has no further effect.
                requeststream.Close();

                responsebase = (HttpWebResponse)requestbase.GetResponse();


                // Logging the transaction id must not fail the call, so any error here is dropped.
                try
                {
                    Logger.WriteLine(@"tid={0}", responsebase.Headers["strTID"]);
                }
                catch
                {
                }

                if (responsebase.StatusCode == HttpStatusCode.OK)
                {
                    responsestream = responsebase.GetResponseStream();

                    XmlTextReader reader = new XmlTextReader(responsestream);
                    // A null resolver stops the reader from fetching external DTDs or entities
                    // referenced in the reply.
                    reader.XmlResolver = null;

                    XmlDocument doc = new XmlDocument();
                    doc.Load(reader);

                    XmlValidator validator = new XmlValidator();

                    // A reply that fails XmlValidator is treated as an error document: it is
                    // deserialized as VoiceMailError and thrown as whatever exception
                    // VoiceMailException.Create builds from it.
                    if (!validator.Validate(doc.DocumentElement))
                    {
                        VoiceMailError err = (VoiceMailError)Serializer.Deserialize(doc, typeof(VoiceMailError));
                        Logger.WriteLine(err.ErrorMessage);
                        throw VoiceMailException.Create(err);
                    }

                    // Header capture is best effort: an exception here is swallowed and the parsed
                    // document is still returned. Each field changes only when its header is
                    // present and non-empty.
                    try
                    {
                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("VER")))
                        {
                            _ver = responsebase.Headers.Get("VER");
                        }

                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("Mandatory")))
                        {
                            // Any value other than exactly "YES", including "yes", clears the
                            // flag.
                            _mandatory = responsebase.Headers.Get("Mandatory") == "YES";
                        }

                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("UpgradeURL")))
                        {
                            _upgradeURL = responsebase.Headers.Get("UpgradeURL");
                        }

                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("sessionCookie")))
                        {
                            _sessionCookie = responsebase.Headers.Get("sessionCookie");
                        }

                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("messageLength")))
                        {
                            _messageLength = responsebase.Headers.Get("messageLength");
                        }
                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("messageDuration")))
                        {
                            _messageDuration = responsebase.Headers.Get("messageDuration");
                        }
                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("messageFormat")))
                        {
                            _messageFormat = responsebase.Headers.Get("messageFormat");
                        }

                    }
                    catch (Exception)
                    {
                    }

                    retval = doc;
                    reader.Close();
                }
                
                responsebase.Close();
            }
            catch (WebException)
            {
                // Network failures surface as DataConnectionException. So do HTTP error statuses,
                // because GetResponse reports them as WebException.
                throw new DataConnectionException();
            }
            finally
            {
                // Closes whatever was opened, including when a parse, validation or
                // deserialization exception leaves the try early.
                if (requeststream != null)
                {
                    requeststream.Close();
                }

                if (responsestream != null)
                {
                    responsestream.Close();
                }

                if (responsebase != null)
                {
                    responsebase.Close();
                }
    
            }
          return retval;
        }

        /// <summary>
        /// Posts like PostXMLTransaction but returns the body as raw bytes without parsing it.
        /// Errors are signalled by an errorCode header rather than by the body, and a success
        /// status other than 200 returns null.
        /// </summary>
        public byte[] PostXMLTransactionBytes(string _url, XmlDocument _xml)
        {
            byte[] retval = null;

            int errorCode = 0;

            HttpWebRequest requestbase = ( HttpWebRequest )WebRequest.Create(_url);
            HttpWebResponse responsebase = null;
            
            
            
            Stream requeststream = null;
            Stream responsestream = null;
            try
            {
                byte[] xmlbytes = Encoding.UTF8.GetBytes(_xml.InnerXml);

                requestbase.Method = "POST";
                requestbase.ContentLength = xmlbytes.Length;
                requestbase.ContentType = "text/xml; encoding='utf-8'";
                requestbase.Proxy = GlobalProxySelection.GetEmptyWebProxy();

                requeststream = requestbase.GetRequestStream();

                requeststream.Write(xmlbytes, 0, xmlbytes.Length);

                requeststream.Close();

                responsebase = ( HttpWebResponse )requestbase.GetResponse();

                try
                {
                    Logger.WriteLine(@"tid={0}", responsebase.Headers["strTID"]);
                }
                catch
                {
                }

                if (responsebase.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("errorCode")))
                        {
                            // A positive errorCode aborts before the body is read, while zero or a
                            // negative value is ignored. Example: errorCode 12 throws with the
                            // message "Error Occured: 12". A non-numeric value makes int.Parse
                            // throw FormatException, which propagates to the caller unchanged.
                            errorCode = int.Parse(responsebase.Headers.Get("errorCode"));
                            if (errorCode > 0)
                            {
                                VoiceMailError err = new VoiceMailError();
                                err.ErrorCode = errorCode;
                                err.ErrorMessage = string.Format("Error Occured: {0}", errorCode);
                                Logger.WriteLine(err.ErrorMessage);
                                throw VoiceMailException.Create(err);
                            }
                        }
                        // Reads in 4096-byte chunks until Read returns 0, so the whole body is
                        // collected whatever its length.
                        using (responsestream = responsebase.GetResponseStream())
                        {
                            List<byte> messageBytes = new List<byte>();

                            using (MemoryStream memStream = new MemoryStream())
                            {
                                byte[] buffer = new byte[4096];
                                int bytesRead;
                                while (0 < (bytesRead = responsestream.Read(buffer, 0, buffer.Length)))
                                {
                                    memStream.Write(buffer, 0, bytesRead);
                                }
                                messageBytes.AddRange(memStream.ToArray());
                            }
                            retval = messageBytes.ToArray();
                        }
                        
                        // Unlike PostXMLTransaction, these header assignments are not wrapped in a
                        // swallowing catch. They run only after the body has been read completely.
                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("sessionCookie")))
                        {
                            _sessionCookie = responsebase.Headers.Get("sessionCookie");
                        }

                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("VER")))
                        {
                            _ver = responsebase.Headers.Get("VER");
                        }
                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("Mandatory")))
                        {
                            _mandatory = responsebase.Headers.Get("Mandatory") == "YES";
                        }
                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("UpgradeURL")))
                        {
                            _upgradeURL = responsebase.Headers.Get("UpgradeURL");
                        }
                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("messageLength")))
                        {
                            _messageLength = responsebase.Headers.Get("messageLength");
                        }
                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("messageDuration")))
                        {
                            _messageDuration = responsebase.Headers.Get("messageDuration");
                        }
                        if (!string.IsNullOrEmpty(responsebase.Headers.Get("messageFormat")))
                        {
                            _messageFormat = responsebase.Headers.Get("messageFormat");
                        }
                    }
                    catch (VoiceMailException ex)
                    {
                        throw ex;
                    }
                }
                
                responsebase.Close();
            }
            catch (WebException)
            {
                throw new DataConnectionException();
            }
            finally
            {
                if (requeststream != null)
                {
                    requeststream.Close();
                }

                if (responsestream != null)
                {
                    responsestream.Close();
                }

                if (responsebase != null)
                {
                    responsebase.Close();
                }
    
            }
          return retval;
        }
        #endregion



        /// <summary>
        /// Nothing to release: the instance keeps only strings and a flag, and each post closes its
        /// own streams and response.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
