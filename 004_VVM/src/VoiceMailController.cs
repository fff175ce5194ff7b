/*
 * Moves voicemail data between the network service, a cached XML list on disk and in-memory
 * collections. LoadXmlFromService fetches the list, saves it to Utils.XmlList and may warn about a
 * full mailbox or low disk. LoadFromXml then turns each VoiceMail node into an item enriched with
 * Outlook contact data, and LoadItemsFromFile rebuilds the same collection from the cached file
 * without the network. The instance methods open a fresh VoiceMailService per call to save,
 * delete, batch-update, deposit or forward messages, encoding recorded audio as Base64, and report
 * failure only by letting exceptions propagate.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;

namespace VVM
{
	public class VoiceMailController : IDisposable
	{
        #region Events

        public event EventHandler<EventArgs> XmlFetched;

        public void OnXmlFetched()
        {
            if (XmlFetched != null)
                XmlFetched(this, new EventArgs());
        }

        public event EventHandler<EventArgs> VoiceMailSaved;

        public void OnVoiceMailSaved()
        {
            if (VoiceMailSaved != null)
                VoiceMailSaved(this, new EventArgs());
        }

        #endregion

        /// <summary>
        /// These start empty and are only replaced by non-empty values from the service in
        /// CheckForValues; _ver starts null.
        /// </summary>
        private string _messageLength = string.Empty;
        private string _messageDuration = string.Empty;
        private string _messageFormat = string.Empty;
        private string _ver;
		private bool _mandatory;

		public VoiceMailController()
		{
		}

		#region Properties
		
		public string MessageLength
		{
			get { return _messageLength; }
		}

		public string MessageDuration
		{
			get { return _messageDuration; }
		}

		public string MessageFormat
		{
			get { return _messageFormat; }
		}

        public string Ver
        {
            get { return _ver; }
            set { _ver = value; }
        }

		public bool Mandatory
		{
			get { return _mandatory; }
			set { _mandatory = value; }
		}

		#endregion

		#region Private Helper Methods

        /// <summary>
        /// Copies server-supplied message settings, keeping the previous value when a property is
        /// empty or throws. Each read has its own try so one failure does not skip the rest;
        /// Mandatory is copied whenever it can be read.
        /// </summary>
        private void CheckForValues(VoiceMailService vms)
        {
            try
            {
                if (!string.IsNullOrEmpty(vms.MessageLength))
                    _messageLength = vms.MessageLength;
            }
            catch { }

            try
            {
                if (!string.IsNullOrEmpty(vms.MessageDuration))
                    _messageDuration = vms.MessageDuration;
            }
            catch { }

            try
            {
                if (!string.IsNullOrEmpty(vms.MessageFormat))
                    _messageFormat = vms.MessageFormat;
            }
            catch { }

            try
            {
                if (!string.IsNullOrEmpty(vms.Ver))
                    _ver = vms.Ver;
            }
            catch { }

            try
            {
                _mandatory = vms.Mandatory;
            }
            catch { }

        }

		/// <summary>
		/// Loads quota figures first, then builds the collection. Any exception, including one from
		/// a single node or an Outlook lookup, discards the partial list and returns null, so
		/// callers must handle null as well as an empty collection.
		/// </summary>
		private static VoiceMailCollection LoadFromXml(XmlDocument vmailList)
		{
            try
            {
                // Load quota details from XML
                Quota.LoadXml(vmailList);

                VoiceMailCollection items = new VoiceMailCollection();

                VoiceMailItem item = null;

                XmlNodeList nodes = vmailList.SelectNodes("//VoiceMailList/VoiceMail");

                // One Outlook controller serves all nodes and is disposed when the loop ends.
                using (OutLookController olc = new OutLookController())
                {
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        item = new VoiceMailItem(nodes[i]);

                        item.Contact = olc.GetContact(item.CallerID);
                        // The duration parsed from the node is passed to DurationCache with the
                        // item ID, and whatever it returns replaces it.
                        item.Duration = DurationCache.GetItem(item.ID, item.Duration);
                        // Needs the contact found two lines above, so these lookups must stay in
                        // this order.
                        item.TypeOfNumber = olc.GetContactNumberType(item.CallerID, item.Contact);
                        if (item != null)
                            items.Add(item);
                    }
                }

                return items;
            }
            catch (Exception)
            {
                return null;
            }
		}

        /// <summary>
        /// Loads VoiceMail items from the MyFiles directory
        /// </summary>
        /// <returns>VMailCollection</returns>
		public static VoiceMailCollection LoadItemsFromFile()
        {
            // A missing or unreadable file leaves this empty collection, but a file that loads and
            // then fails in LoadFromXml yields null, because the assignment below replaces it.
            VoiceMailCollection items = new VoiceMailCollection();
            try
            {
                if (System.IO.File.Exists(Utils.XmlList))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(Utils.XmlList);
                    
                    items = LoadFromXml(doc);
                }
            }
            catch { }

            return items;
		}

        /// <summary>
        /// Any failure to delete the cached list is ignored.
        /// </summary>
        public static void DeleteXmlFile()
        {
            try
            {
                System.IO.File.Delete(Utils.XmlList);
            }
            catch { }
        }

        /// <summary>
        /// Refreshes contact and number type for items already in memory without refetching; an
        /// error stops the pass and leaves later items unchanged.
        /// </summary>
        public static void ReloadOutlookContacts(VoiceMailCollection vmc)
        {
            try
            {
                using (OutLookController olc = new OutLookController())
                {
                    foreach (VoiceMailItem item in vmc)
                    {
                        item.Contact = olc.GetContact(item.CallerID);
                        item.TypeOfNumber = olc.GetContactNumberType(item.CallerID, item.Contact);
                    }
                }
            }
            catch (Exception) { }
        }

		/// <summary>
		/// Returns at once; the fetch, cache write and warnings run on a thread-pool thread, and
		/// the fetched document is kept only as the saved file.
		/// </summary>
		public static void BackgroundRefreshXml()
		{
			WaitCallback worker = new WaitCallback(LoadXmlFromService);
			ThreadPool.QueueUserWorkItem(worker);
		}

		/// <summary>
		/// Matches the WaitCallback signature; every exception is swallowed so a failed refresh
		/// stops quietly.
		/// </summary>
		private static void LoadXmlFromService(object state)
		{
			try
			{
				LoadXmlFromService();
			}
			catch { } // Nothing should be done if it fails
		}

		/// <summary>
        /// Load VoiceMail items from network
        /// </summary>
		private static XmlDocument LoadXmlFromService()
		{
			XmlDocument doc;

			using (VoiceMailService vms = new VoiceMailService())
			{

				// Fetched before the old cache is deleted, so if GetList throws the previous file
				// stays in place.
				doc = vms.GetList();

				if (System.IO.File.Exists(Utils.XmlList))
					System.IO.File.Delete(Utils.XmlList);

				// Create a directory if it doesn't exist already
				if (!System.IO.Directory.Exists(Utils.AppFolderLoc))
					System.IO.Directory.CreateDirectory(Utils.AppFolderLoc);

				// This saved copy is what LoadItemsFromFile reads later.
				doc.Save(Utils.XmlList);
			}

            // Warn the user if the mailbox is full
            try
            {
                Quota.LoadXml(doc);

                // A PercentFull of 100 or more shows the mailbox-full message; lower values show
                // nothing.
                if (Quota.PercentFull >= 100)
                    DialogHelper.ShowErrorMessage(Properties.Resources.MessageMailboxFull);
            }
            catch { }

            try
            {
                // Warn the user if the space is really low
                DeviceUtils.ReadDiskFreeSpace();
                if (DeviceUtils.Disk.Known)
                {
                    // 2097152 bytes is 2 × 1024 × 1024; the check is skipped when free space could
                    // not be determined.
                    if (DeviceUtils.Disk.FreeBytes < 2097152UL)
                    {
                        DialogHelper.ShowErrorMessage(Properties.Resources.MessageDiskBelowTwoMB);
                    }
                }
            }
            catch { }

			return doc;
		}

        /// <summary>
        /// Unlike BackgroundRefreshXml, network and file errors propagate to the caller here; only
        /// failures inside LoadFromXml become a null result.
        /// </summary>
        public static VoiceMailCollection LoadItemsFromService()
        {
            XmlDocument vmailList = LoadXmlFromService();
            return LoadFromXml(vmailList);
        }

		#endregion

		#region Server interaction methods


		/// <summary>
		/// VoiceMailSaved is raised only after the service call returns; if it throws, no event
		/// fires and the exception propagates. The result is true whenever the method returns.
		/// </summary>
		public bool SaveMessage(string MID)
		{
            // Save the message
            using (VoiceMailService vms = new VoiceMailService())
            {
                vms.SaveMessage(MID);
                OnVoiceMailSaved();
                return true;
            }
		}

		/// <summary>
		/// Same contract as SaveMessage, without an event.
		/// </summary>
		public bool DeleteMessage(string MID)
		{
            // Delete the message
            using (VoiceMailService vms = new VoiceMailService())
            {
                vms.DeleteMessage(MID);
                return true;
            }
		}


		/// <summary>
		/// The method intend to encode  
		/// </summary>
		/// <param name="inputFileName">the wav file name to be encoded</param>
		/// <returns>Base64 endcoded string contains bin value of the file</returns>	
		private string GetBinaryString(string inputFileName)
		{
			string bin_value = string.Empty;

			// Reads the whole file into memory before encoding; Base64 output is about 4/3 of the
			// input, e.g. a 30,000-byte file becomes 40,000 characters.
			using (FileStream fs = new FileStream(inputFileName, FileMode.Open, FileAccess.Read))
			{
				MemoryStream ms = new MemoryStream();
				StreamHelper.Pipe(fs, ms);

				// The file's bytes are sent as Base64.
				bin_value = Convert.ToBase64String(ms.ToArray());
			}

			return bin_value;
		}
        /// <summary>
        /// Saves are encoded before deletes regardless of input order. For saves [19] and deletes
        /// [20, 21] the builder holds "19s|20d|21d|" and the trailing separator is cut to give
        /// "19s|20d|21d". At least one ID must be supplied in total: with both lists null or empty
        /// the builder is empty and Remove at index -1 throws.
        /// </summary>
        public bool UpdateMessage(List<int> SAVMID, List<int> DELMID)
        {
            //'19s|20d|21d' format is you need to 
            //seperate each saved id with a 's' and each deleted id with a 
            //'d' if the smids are sent along with the deletes mids just s
            //appended after the id;
            StringBuilder sb = new StringBuilder();
            string str = string.Empty;
            if (SAVMID != null)
            {
                foreach (int savemid in SAVMID)
                {
                    sb.Append(string.Format("{0}s|", savemid.ToString()));
                }
            }
            if (DELMID != null)
            {
                foreach (int delmid in DELMID)
                {
                    sb.Append(string.Format("{0}d|", delmid.ToString()));
                }
            }
            str = sb.ToString().Remove(sb.Length - 1, 1);
            using (VoiceMailService vms = new VoiceMailService())
            {
                vms.UpdateMessage(str);
                return true;
            }
        }

		/// <summary>
		/// The recording is read and encoded before the service is opened, so an unreadable file
		/// throws without contacting the service.
		/// </summary>
		public bool DepositMessage(string destination, string path)
		{
			string message_binary_value = GetBinaryString(path);

			using (VoiceMailService vms = new VoiceMailService())
			{
				vms.DepositMessage(destination, message_binary_value);

				return true;
			}
		}

		public bool DepositMessage(string destination, string path, string urgency, string privacy)
		{
			string message_binary_value = GetBinaryString(path);

			using (VoiceMailService vms = new VoiceMailService())
			{
				vms.DepositMessage(destination, message_binary_value, urgency, privacy);

				return true;
			}
		}

		/// <summary>
		/// Always reads path, so a recording file is required for this overload.
		/// </summary>
		public bool ForwardMessage(string MID, string destination, string path)
		{

			string message_binary_value = GetBinaryString(path);

			using (VoiceMailService vms = new VoiceMailService())
			{
				vms.ForwardMessage(MID, destination, message_binary_value);

				return true;
			}
		}

		/// <summary>
		/// A null or empty path sends an empty string instead of audio, forwarding without a
		/// recording.
		/// </summary>
		public bool ForwardMessage(string MID, string destination, string path, string urgency, string privacy)
		{
			string message_binary_value = string.Empty;

			if (!string.IsNullOrEmpty(path))
			{
				message_binary_value = GetBinaryString(path);
			}
			

			using (VoiceMailService vms = new VoiceMailService())
			{
				vms.ForwardMessage(MID, destination, message_binary_value, urgency, privacy);

				return true;
			}
		}

		#endregion
		public void Dispose()
		{
		}

	}
}
