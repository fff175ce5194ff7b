// Stand-in for the carrier's voicemail web service (vvmapp/vvm.aspx) as 004_VVM's
// VoiceMailService posts to it: answers one vvmRequest document per POST, working on the
// mailboxes of the data folder. Wire shapes: ../shared/protocol.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace VoiceMailGateway
{
    public class Gateway
    {
        private static readonly string[] Actions = { "VVM_CheckPin", "VVM_GetList", "VVM_GetMessage", "VVM_SaveMessage",
            "VVM_DeleteMessage", "VVM_UpdateMessage", "VVM_DepositMessage", "VVM_ForwardMessage", "VVM_Notification" };

        public string DataFolder;
        /// <summary>The device's sms/inbox folder; null writes no notification SMS.</summary>
        public string InboxFolder;
        /// <summary>The mailbox of the phone that reads InboxFolder; null sends it every mailbox's notifications.</summary>
        public string InboxMdn;
        public TimeSpan SessionTimeout = TimeSpan.FromSeconds(600);
        /// <summary>The client version announced in VER; 1.0.0 is 004_VVM's own AssemblyVersion, so no upgrade is offered.</summary>
        public string Version = "1.0.0";
        public bool Mandatory;
        public string UpgradeUrl;
        public string ProvisioningUrl;

        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();

        public void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            response.ContentType = "text/xml; charset=utf-8";
            response.Headers["VER"] = Version;
            if (Mandatory)
            {
                response.Headers["Mandatory"] = "YES";
            }
            if (!string.IsNullOrEmpty(UpgradeUrl))
            {
                response.Headers["UpgradeURL"] = UpgradeUrl;
            }
            if (context.Request.Url.AbsolutePath != "/vvmapp/vvm.aspx")
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }

            XmlDocument request = new XmlDocument();
            string proc = "";
            int code = 0;
            byte[] body;
            try
            {
                try
                {
                    request.Load(context.Request.InputStream);
                }
                catch (XmlException e)
                {
                    throw new GatewayFault(600, "Cannot parse the request: " + e.Message);
                }
                if (request.DocumentElement.Name != "vvmRequest")
                {
                    throw new GatewayFault(600, "Not a vvmRequest");
                }
                proc = Field(request, "PROC");
                body = Answer(request, proc, response);
            }
            catch (Exception e)
            {
                GatewayFault fault = e as GatewayFault ?? new GatewayFault(602, e.Message);
                if (!(e is GatewayFault))
                {
                    Console.Error.WriteLine(e);
                }
                code = fault.Code;
                response.Headers.Remove("sessionCookie");
                if (proc.EndsWith("GetMessage"))
                {
                    response.Headers["errorCode"] = code.ToString();
                    body = new byte[0];
                }
                else
                {
                    body = ErrorDocument(fault);
                }
            }
            Console.WriteLine("{0} {1} {2}", proc, request.DocumentElement == null ? "" : Field(request, "MDN"), code);
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        private byte[] Answer(XmlDocument request, string proc, HttpListenerResponse response)
        {
            bool login = proc.StartsWith("VVM_Login");
            string action = login ? "VVM_" + proc.Substring(9) : proc;
            if (Array.IndexOf(Actions, action) < 0)
            {
                throw new GatewayFault(600, "Unknown PROC: " + proc);
            }
            string mdn = Field(request, "MDN");
            Mailbox box;
            if (action == "VVM_Notification")
            {
                box = Open(mdn);
                Notify(box);
                return List(box, false, false);
            }
            if (login || action == "VVM_CheckPin")
            {
                box = Open(mdn);
                if (Field(request, "PIN") != box.Pin)
                {
                    throw new GatewayFault(106, "Invalid PIN");
                }
                string cookie = Guid.NewGuid().ToString("N");
                sessions[cookie] = new Session { Mdn = mdn, LastUsed = DateTime.Now };
                response.Headers["sessionCookie"] = cookie;
            }
            else
            {
                Session session;
                string cookie = Field(request, "SMS");
                if (sessions.TryGetValue(cookie, out session) && DateTime.Now - session.LastUsed > SessionTimeout)
                {
                    sessions.Remove(cookie);
                    session = null;
                }
                if (session == null || session.Mdn != mdn)
                {
                    throw new GatewayFault(610, "Session expired");
                }
                session.LastUsed = DateTime.Now;
                box = Open(mdn);
            }

            string mid = Field(request, "MID");
            switch (action)
            {
                case "VVM_GetMessage":
                    VoiceMessage message = box.Get(mid);
                    byte[] audio = File.ReadAllBytes(message.AudioPath);
                    response.ContentType = "audio/wav";
                    response.Headers["messageLength"] = audio.Length.ToString();
                    response.Headers["messageDuration"] = Wav.Duration(audio).ToString();
                    response.Headers["messageFormat"] = "wav";
                    return audio;
                case "VVM_SaveMessage":
                    message = box.Get(mid);
                    message.Read = true;
                    message.Saved = true;
                    message.Save();
                    break;
                case "VVM_DeleteMessage":
                    box.Get(mid).Delete();
                    break;
                case "VVM_UpdateMessage":
                    Update(box, mid);
                    break;
                case "VVM_DepositMessage":
                case "VVM_ForwardMessage":
                    Deposit(box, request, action == "VVM_ForwardMessage");
                    break;
            }
            return List(box, action == "VVM_CheckPin", true);
        }

        /// <summary>
        /// "19s|20d": saves 19 and deletes 20; nothing changes unless every MID is there.
        /// </summary>
        private static void Update(Mailbox box, string mids)
        {
            string[] parts = mids.Split('|');
            List<VoiceMessage> messages = new List<VoiceMessage>();
            foreach (string part in parts)
            {
                if (!Regex.IsMatch(part, "^[0-9]+[sd]$"))
                {
                    throw new GatewayFault(600, "Cannot parse MID: " + mids);
                }
                messages.Add(box.Get(part.Substring(0, part.Length - 1)));
            }
            for (int i = 0; i < messages.Count; i++)
            {
                if (parts[i].EndsWith("d"))
                {
                    messages[i].Delete();
                }
                else
                {
                    messages[i].Saved = true;
                    messages[i].Save();
                }
            }
        }

        /// <summary>
        /// Stores DATA (Base64 of the audio) or, on a forward, message MID after DATA if any,
        /// as a new message from the sender in every mailbox named in destination (numbers separated
        /// by ',', ';' or '|'; other non-digits are dropped).
        /// </summary>
        private void Deposit(Mailbox sender, XmlDocument request, bool forward)
        {
            string data = Field(request, "DATA");
            byte[] audio = null;
            if (data.Length > 0)
            {
                try
                {
                    audio = Convert.FromBase64String(data);
                }
                catch (FormatException)
                {
                    throw new GatewayFault(600, "DATA is not Base64");
                }
            }
            else if (!forward)
            {
                throw new GatewayFault(601, "No DATA");
            }
            if (forward)
            {
                // The forwarded message follows the recorded introduction, if there is one.
                byte[] message = File.ReadAllBytes(sender.Get(Field(request, "MID")).AudioPath);
                audio = audio == null ? message : Wav.Join(audio, message);
                if (audio == null)
                {
                    throw new GatewayFault(620, "The introduction and the message differ in audio format");
                }
            }

            List<Mailbox> targets = new List<Mailbox>();
            foreach (string part in Field(request, "destination").Split(',', ';', '|'))
            {
                string number = Regex.Replace(part, "[^0-9]", "");
                if (number.Length > 0)
                {
                    Mailbox target = Mailbox.Open(DataFolder, number);
                    if (target == null)
                    {
                        throw new GatewayFault(404, "No mailbox for " + number);
                    }
                    targets.Add(target);
                }
            }
            if (targets.Count == 0)
            {
                throw new GatewayFault(601, "No destination");
            }
            foreach (Mailbox target in targets)
            {
                Deliver(target, audio, sender.Mdn, Field(request, "urgency") == "y", Field(request, "private") == "y");
            }
        }

        public void Deliver(Mailbox box, byte[] audio, string caller, bool urgent, bool isPrivate)
        {
            box.Add(audio, caller, urgent, isPrivate);
            Notify(box);
        }

        /// <summary>
        /// Writes "//VWM NEW-md5-md5..." (every message of the mailbox) as one SMS file into the
        /// device inbox; written beside it first and moved in, so it is never read half-written.
        /// </summary>
        private void Notify(Mailbox box)
        {
            if (string.IsNullOrEmpty(InboxFolder) || (InboxMdn != null && InboxMdn != box.Mdn))
            {
                return;
            }
            StringBuilder sms = new StringBuilder("//VWM NEW");
            foreach (VoiceMessage message in box.Messages)
            {
                sms.Append('-').Append(message.Md5Id);
            }
            Directory.CreateDirectory(InboxFolder);
            string name = string.Format("vvm-{0}-{1:yyyyMMddHHmmssfff}.txt", box.Mdn, DateTime.Now);
            string temp = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(InboxFolder).TrimEnd('/')), "." + name);
            File.WriteAllText(temp, sms.ToString());
            File.Move(temp, Path.Combine(InboxFolder, name));
        }

        private Mailbox Open(string mdn)
        {
            Mailbox box = Mailbox.Open(DataFolder, mdn);
            if (box == null)
            {
                throw new GatewayFault(201, ProvisioningUrl);
            }
            return box;
        }

        private static byte[] List(Mailbox box, bool withLocation, bool withMessages)
        {
            List<VoiceMessage> messages = box.Messages;
            return Document(w =>
            {
                w.WriteStartElement("VoiceMailList");
                if (withLocation)
                {
                    w.WriteElementString("newLoc", box.Location);
                }
                w.WriteStartElement("Quota");
                w.WriteElementString("Count", messages.Count.ToString());
                w.WriteElementString("Max", box.Capacity.ToString());
                w.WriteEndElement();
                foreach (VoiceMessage m in withMessages ? messages : new List<VoiceMessage>())
                {
                    w.WriteStartElement("VoiceMail");
                    w.WriteElementString("MID", m.ID.ToString());
                    w.WriteElementString("MD5ID", m.Md5Id);
                    w.WriteElementString("CallerID", m.Caller);
                    w.WriteElementString("Time", m.Time.ToString(VoiceMessage.TimeFormat, CultureInfo.InvariantCulture));
                    w.WriteElementString("Duration", m.Duration.ToString());
                    w.WriteElementString("Read", m.Read ? "y" : "n");
                    w.WriteElementString("Urgent", m.Urgent ? "y" : "n");
                    w.WriteElementString("Private", m.Private ? "y" : "n");
                    w.WriteElementString("Type", m.Type);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            });
        }

        private static byte[] ErrorDocument(GatewayFault fault)
        {
            return Document(w =>
            {
                w.WriteStartElement("VoiceMailError");
                w.WriteElementString("ErrorCode", fault.Code.ToString());
                w.WriteElementString("ErrorMessage", fault.Message);
                w.WriteEndElement();
            });
        }

        private static byte[] Document(Action<XmlWriter> write)
        {
            MemoryStream ms = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
            {
                write(w);
            }
            return ms.ToArray();
        }

        private static string Field(XmlDocument request, string name)
        {
            XmlNode node = request.DocumentElement.SelectSingleNode(name);
            return node == null ? "" : node.InnerText.Trim();
        }
    }
}
