/*
 * Builds one shared soft-key menu for the voicemail screen and turns its clicks into static events
 * that other code subscribes to. The static constructor assembles the item tree, labels it from
 * Resources and wires every click handler once; after that, Rebuild is called with the current
 * item and sort order to set labels, enabled states and sort checks. Play/pause and add/view
 * contact each share a single item, so which event fires depends on the label Rebuild last gave
 * it. The audio route is held in _audio and shows in the check marks only when AudioSetting is
 * assigned.
 */
using System;
using System.Windows.Forms;

using VVM.Properties;

namespace VVM
{
	public static class MenuBuilder
	{
		/// <summary>
		/// Each event is raised only when it has subscribers; the handlers below check for null
		/// first, so a click with no subscriber does nothing.
		/// </summary>
		public static event EventHandler<EventArgs> Play;
		public static event EventHandler<EventArgs> Pause;
		public static event EventHandler<EventArgs> Callback;
		public static event EventHandler<EventArgs> ReplyVm;
		public static event EventHandler<EventArgs> ReplySms;
		public static event EventHandler<EventArgs> AddContact;
		public static event EventHandler<EventArgs> ViewContact;
		public static event EventHandler<EventArgs> Archive;
		public static event EventHandler<EventArgs> Delete;
		public static event EventHandler<EventArgs> ForwardVm;
		public static event EventHandler<EventArgs> ForwardMms;
		public static event EventHandler<EventArgs> Compose;
		/// <summary>
		/// AudioSwitch and Sort carry the chosen value in their own arguments, while the other
		/// events pass the click's EventArgs on unchanged.
		/// </summary>
		public static event EventHandler<AudioEventArgs> AudioSwitch;
		public static event EventHandler<SortEventArgs> Sort;
		public static event EventHandler<EventArgs> DeleteAll;
		public static event EventHandler<EventArgs> CallVoicemail;
		public static event EventHandler<EventArgs> Upgrade;
		public static event EventHandler<EventArgs> Logout;
		public static event EventHandler<EventArgs> Refresh;
		public static event EventHandler<EventArgs> Help;

		/// <summary>
		/// The root menu has two top-level entries, play/pause and the Menu submenu; every other
		/// item nests under Menu.
		/// </summary>
		private static MainMenu mainmenu = new MainMenu();


		private static MenuItem mnuLogout = new MenuItem();
		private static MenuItem mnuRefresh = new MenuItem();
		private static MenuItem mnuReply = new MenuItem();
		private static MenuItem mnuReplyVm = new MenuItem();
		private static MenuItem mnuReplySms = new MenuItem();
		private static MenuItem mnuForward = new MenuItem();
		private static MenuItem mnuForwardVm = new MenuItem();
		private static MenuItem mnuForwardMms = new MenuItem();
		private static MenuItem mnuCallback = new MenuItem();
		private static MenuItem mnuArchive = new MenuItem();
		private static MenuItem mnuDelete = new MenuItem();
		private static MenuItem mnuDeleteAll = new MenuItem();
		private static MenuItem mnuCallVoicemail = new MenuItem();
		private static MenuItem mnuMenu = new MenuItem();
		private static MenuItem mnuPlayPause = new MenuItem();
		private static MenuItem mnuAddViewContact = new MenuItem();
		private static MenuItem mnuCompose = new MenuItem();
		private static MenuItem mnuOptions = new MenuItem();
		private static MenuItem mnuHelp = new MenuItem();
		/// <summary>
		/// Its text is set to "-" so it draws as a separator line between the reply and delete
		/// entries.
		/// </summary>
		private static MenuItem separator = new MenuItem();
		private static MenuItem mnuUpgrade = new MenuItem();
		private static MenuItem mnuAudioOutput = new MenuItem();
		private static MenuItem mnuAudioEarpiece = new MenuItem();
		private static MenuItem mnuAudioSpeaker = new MenuItem();
		private static MenuItem mnuAudioBluetooth = new MenuItem();
		private static MenuItem mnuSort = new MenuItem();
		private static MenuItem mnuSortCaller = new MenuItem();
		private static MenuItem mnuSortTime = new MenuItem();
		private static MenuItem mnuSortUnheard = new MenuItem();
		private static MenuItem mnuSortPrivate = new MenuItem();
		private static MenuItem mnuSortUrgent = new MenuItem();

		/// <summary>
		/// Current audio route; it starts at earpiece and changes only through AudioSetting, never
		/// in the audio click handlers.
		/// </summary>
		private static AudioOutput _audio = AudioOutput.UseEarpiece;

		public static MainMenu Menu { get { return mainmenu; } }


		/// <summary>
		/// Runs once before the class is first used, so the tree, labels and click wiring exist
		/// before any Rebuild call; the last two calls sync the Bluetooth entry and the audio
		/// checks with the starting state.
		/// </summary>
		static MenuBuilder()
		{
			mainmenu.MenuItems.Add(mnuPlayPause);
			mainmenu.MenuItems.Add(mnuMenu);
			mnuMenu.MenuItems.Add(mnuCallback);
			mnuMenu.MenuItems.Add(mnuAddViewContact);
			mnuMenu.MenuItems.Add(mnuReply);
			mnuReply.MenuItems.Add(mnuReplyVm);
			mnuReply.MenuItems.Add(mnuReplySms);
			mnuMenu.MenuItems.Add(separator);
			mnuMenu.MenuItems.Add(mnuDelete);
			mnuMenu.MenuItems.Add(mnuArchive);
			mnuMenu.MenuItems.Add(mnuForward);
			mnuForward.MenuItems.Add(mnuForwardVm);
			mnuForward.MenuItems.Add(mnuForwardMms);
			mnuMenu.MenuItems.Add(mnuCompose);
			mnuMenu.MenuItems.Add(mnuAudioOutput);
			mnuAudioOutput.MenuItems.Add(mnuAudioEarpiece);
			mnuAudioOutput.MenuItems.Add(mnuAudioSpeaker);
			mnuAudioOutput.MenuItems.Add(mnuAudioBluetooth);
			mnuMenu.MenuItems.Add(mnuSort);
			mnuSort.MenuItems.Add(mnuSortTime);
			mnuSort.MenuItems.Add(mnuSortCaller);
			mnuSort.MenuItems.Add(mnuSortUnheard);
			mnuSort.MenuItems.Add(mnuSortUrgent);
			mnuSort.MenuItems.Add(mnuSortPrivate);
			mnuMenu.MenuItems.Add(mnuOptions);
			mnuOptions.MenuItems.Add(mnuCallVoicemail);
			mnuOptions.MenuItems.Add(mnuDeleteAll);
			mnuOptions.MenuItems.Add(mnuUpgrade);
			mnuOptions.MenuItems.Add(mnuLogout);
			mnuMenu.MenuItems.Add(mnuRefresh);
			mnuMenu.MenuItems.Add(mnuHelp);

			mnuMenu.Text = Resources.MenuMenu;
			// Play is the starting label, which makes PlayPause_Click raise Play until Rebuild
			// switches the label to Pause.
			mnuPlayPause.Text = Resources.MenuPlay;
			mnuCallback.Text = Resources.MenuCallback;
			mnuAddViewContact.Text = Resources.MenuViewContact;
			mnuReply.Text = Resources.MenuReply;
			mnuReplyVm.Text = Resources.MenuReplyVm;
			mnuReplySms.Text = Resources.MenuReplySms;
			separator.Text = "-";
			mnuDelete.Text = Resources.MenuDelete;
			mnuArchive.Text = Resources.MenuArchive;
			mnuForward.Text = Resources.MenuForward;
			mnuForwardVm.Text = Resources.MenuForwardVm;
			mnuForwardMms.Text = Resources.MenuForwardMms;
			mnuCompose.Text = Resources.MenuCompose;
			mnuAudioOutput.Text = Resources.MenuAudio;
			mnuAudioEarpiece.Text = Resources.MenuEarpiece;
			mnuAudioSpeaker.Text = Resources.MenuSpeaker;
			mnuAudioBluetooth.Text = Resources.MenuBluetooth;
			mnuSort.Text = Resources.MenuSort;
			mnuSortUrgent.Text = Resources.MenuUrgent;
			mnuSortUnheard.Text = Resources.MenuUnheard;
			mnuSortTime.Text = Resources.MenuTime;
			mnuSortPrivate.Text = Resources.MenuPrivate;
			mnuSortCaller.Text = Resources.MenuCaller;
			mnuOptions.Text = Resources.MenuOptions;
			mnuCallVoicemail.Text = Resources.MenuCallVoicemail;
			mnuDeleteAll.Text = Resources.MenuDeleteAll;
			mnuUpgrade.Text = Resources.MenuUpgrade;
			mnuLogout.Text = Resources.MenuLogout;
			mnuRefresh.Text = Resources.MenuRefresh;
			mnuHelp.Text = Resources.MenuHelp;

			mnuPlayPause.Click += PlayPause_Click;
			mnuCallback.Click += Callback_Click;
			mnuAddViewContact.Click += AddViewContact_Click;
			mnuReplyVm.Click += ReplyVm_Click;
			mnuReplySms.Click += ReplySms_Click;
			mnuDelete.Click += Delete_Click;
			mnuArchive.Click += Archive_Click;
			mnuForwardVm.Click += ForwardVm_Click;
			mnuForwardMms.Click += ForwardMms_Click;
			mnuCompose.Click += Compose_Click;
			mnuSortCaller.Click += new EventHandler(mnuSortCaller_Click);
			mnuSortPrivate.Click += new EventHandler(mnuSortPrivate_Click);
			mnuSortTime.Click += new EventHandler(mnuSortTime_Click);
			mnuSortUnheard.Click += new EventHandler(mnuSortUnheard_Click);
			mnuSortUrgent.Click += new EventHandler(mnuSortUrgent_Click);
			mnuAudioEarpiece.Click += new EventHandler(mnuAudioEarpiece_Click);
			mnuAudioSpeaker.Click += new EventHandler(mnuAudioSpeaker_Click);
			mnuAudioBluetooth.Click += new EventHandler(mnuAudioBluetooth_Click);
			mnuCallVoicemail.Click += CallVoicemail_Click;
			mnuDeleteAll.Click += DeleteAll_Click;
			mnuUpgrade.Click += new EventHandler(mnuUpgrade_Click);
			mnuLogout.Click += Logout_Click;
			mnuRefresh.Click += Refresh_Click;
			mnuHelp.Click += new EventHandler(mnuHelp_Click);

			SetBluetoothStatus();
			SetAudioOutputCheck();
		}

		public static AudioOutput AudioSetting
		{
			get { return _audio; }
			// Any assignment, even of the same value, refreshes the Bluetooth enable state from
			// State.BluetoothHandsFreeControl and redraws the three audio check marks.
			set
			{
				_audio = value;
				SetBluetoothStatus();
				SetAudioOutputCheck();
			}
		}

		/// <summary>
		/// Greys out both top-level entries and lets the message loop run, so the disabled look is
		/// painted before the caller continues with its own work.
		/// </summary>
		public static void DisablePlayPauseAndMenu()
		{
			mnuPlayPause.Enabled = false;
			mnuMenu.Enabled = false;
			Application.DoEvents();
		}

		/// <summary>
		/// Recomputes labels and enabled flags from the selected item and from State; call it
		/// whenever the selection, play state, connection or radio state changes. A menu type other
		/// than PlayMenu or PauseMenu keeps the current play/pause label.
		/// </summary>
		public static void Rebuild(MenuType mtype, VoiceMailItem item, SortOrder sortOrder)
		{
			// When no optional upgrade is offered, the upgrade entry becomes a "-" separator
			// instead of being hidden.
			mnuUpgrade.Text = DebugState.OptionalUpgradeAvailable ? Resources.MenuUpgrade : "-";

			// With no item, everything tied to a message is disabled and the method returns early,
			// leaving the play/pause label, the sort checks and the logout and upgrade enabled
			// states as they were.
			if (item == null)
			{
				mnuPlayPause.Enabled = false;
				mnuAddViewContact.Enabled = false;
				mnuArchive.Enabled = false;
				mnuCallback.Enabled = false;
				mnuForward.Enabled = false;
				mnuForwardVm.Enabled = false;
				mnuForwardMms.Enabled = false;
				mnuReply.Enabled = false;
				mnuCallVoicemail.Enabled = !State.RadioOff;
				mnuDelete.Enabled = false;
				mnuDeleteAll.Enabled = false;
				mnuRefresh.Enabled = true;
				mnuCompose.Enabled = true;
				mnuSort.Enabled = false;
				mnuMenu.Enabled = true;
				return;
			}
			else if (mtype == MenuType.PlayMenu)
				mnuPlayPause.Text = Resources.MenuPlay;
			else if (mtype == MenuType.PauseMenu)
				mnuPlayPause.Text = Resources.MenuPause;

			// The label chosen here later decides whether AddViewContact raises AddContact or
			// ViewContact.
			if (item.Contact == null)
				mnuAddViewContact.Text = Resources.MenuAddContact;
			else
				mnuAddViewContact.Text = Resources.MenuViewContact;

			mnuSort.Enabled = true;
			mnuAddViewContact.Enabled = item.IsValidPhoneNumber;
			mnuPlayPause.Enabled = item.CanPlay;
			mnuArchive.Enabled = item.CanPlay;
			// Callback and Reply need the radio on, a valid number and a voice message; for
			// example, a voice item with a valid number enables both unless State.RadioOff is
			// true.
			mnuCallback.Enabled = !State.RadioOff && item.IsValidPhoneNumber && item.TypeOfVoiceMail == VoiceMailType.Voice;
			mnuCallVoicemail.Enabled = !State.RadioOff;
			// Delete, delete all, refresh, compose and upgrade follow State.Connected rather than
			// the item.
			mnuDelete.Enabled = State.Connected;
			mnuDeleteAll.Enabled = State.Connected;
			mnuRefresh.Enabled = State.Connected;
			mnuReply.Enabled = !State.RadioOff && item.IsValidPhoneNumber && item.TypeOfVoiceMail == VoiceMailType.Voice;
			// The forward submenu and both of its entries share one condition: radio on and a
			// voice message that is not private and can be played. A private voice item with
			// CanPlay true therefore still has forwarding disabled.
			mnuForward.Enabled = !State.RadioOff && item.TypeOfVoiceMail == VoiceMailType.Voice && !item.Private && item.CanPlay;
			mnuForwardVm.Enabled = !State.RadioOff && item.TypeOfVoiceMail == VoiceMailType.Voice && !item.Private && item.CanPlay;
			mnuForwardMms.Enabled = !State.RadioOff && item.TypeOfVoiceMail == VoiceMailType.Voice && !item.Private && item.CanPlay;
			mnuCompose.Enabled = State.Connected;
			mnuUpgrade.Enabled = State.Connected && DebugState.OptionalUpgradeAvailable;
			mnuMenu.Enabled = true;
			mnuLogout.Enabled = true;

			// Exactly one sort entry is checked when sortOrder is one of these five values; any
			// other value clears all five.
			mnuSortCaller.Checked = sortOrder == SortOrder.ByCaller;
			mnuSortPrivate.Checked = sortOrder == SortOrder.ByPrivate;
			mnuSortTime.Checked = sortOrder == SortOrder.ByTime;
			mnuSortUnheard.Checked = sortOrder == SortOrder.ByUnheard;
			mnuSortUrgent.Checked = sortOrder == SortOrder.ByUrgent;
		}

		/// <summary>
		/// Dispatches on the current label rather than on a flag, so it depends on Rebuild having
		/// set MenuPlay or MenuPause; any label other than MenuPlay raises Pause.
		/// </summary>
		static void PlayPause_Click(object sender, EventArgs e)
		{
			if (mnuPlayPause.Text == Resources.MenuPlay)
			{
				if (Play != null)
					Play(sender, e);
			}
			else
			{
				if (Pause != null)
					Pause(sender, e);
			}
		}

		static void AddViewContact_Click(object sender, EventArgs e)
		{
			AddViewContact(sender, e);
		}

		/// <summary>
		/// Public so other code can trigger the same choice as the menu entry; it reads the label
		/// set by Rebuild and raises ViewContact for any label other than MenuAddContact, including
		/// the starting MenuViewContact.
		/// </summary>
		public static void AddViewContact(object sender, EventArgs e)
		{
			if (mnuAddViewContact.Text == Resources.MenuAddContact)
			{
				if (AddContact != null)
					AddContact(sender, e);
			}
			else
			{
				if (ViewContact != null)
					ViewContact(sender, e);
			}
		}

		static void Refresh_Click(object sender, EventArgs e)
		{
			if (Refresh != null)
				Refresh(sender, e);
		}

		static void Logout_Click(object sender, EventArgs e)
		{
			if (Logout != null)
				Logout(sender, e);
		}

		static void ReplyVm_Click(object sender, EventArgs e)
		{
			if (ReplyVm != null)
				ReplyVm(sender, e);
		}

		static void ReplySms_Click(object sender, EventArgs e)
		{
			if (ReplySms != null)
				ReplySms(sender, e);
		}

		static void ForwardVm_Click(object sender, EventArgs e)
		{
			if (ForwardVm != null)
				ForwardVm(sender, e);
		}

		static void ForwardMms_Click(object sender, EventArgs e)
		{
			if (ForwardMms != null)
				ForwardMms(sender, e);
		}

		static void Compose_Click(object sender, EventArgs e)
		{
			if (Compose != null)
				Compose(sender, e);
		}

		static void Delete_Click(object sender, EventArgs e)
		{
			if (Delete != null)
				Delete(sender, e);
		}

		static void DeleteAll_Click(object sender, EventArgs e)
		{
			if (DeleteAll != null)
				DeleteAll(sender, e);
		}

		static void Archive_Click(object sender, EventArgs e)
		{
			if (Archive != null)
				Archive(sender, e);
		}

		static void CallVoicemail_Click(object sender, EventArgs e)
		{
			if (CallVoicemail != null)
				CallVoicemail(sender, e);
		}

		static void Callback_Click(object sender, EventArgs e)
		{
			if (Callback != null)
				Callback(sender, e);
		}

		static void mnuHelp_Click(object sender, EventArgs e)
		{
			if (Help != null)
				Help(sender, e);
		}

		static void mnuUpgrade_Click(object sender, EventArgs e)
		{
			if (Upgrade != null)
				Upgrade(sender, e);
		}

		/// <summary>
		/// Each sort handler raises Sort with its fixed order; the check marks are not changed here
		/// but on the next Rebuild.
		/// </summary>
		static void mnuSortUrgent_Click(object sender, EventArgs e)
		{
			if (Sort != null)
				Sort(sender, new SortEventArgs(SortOrder.ByUrgent));
		}

		static void mnuSortUnheard_Click(object sender, EventArgs e)
		{
			if (Sort != null)
				Sort(sender, new SortEventArgs(SortOrder.ByUnheard));
		}

		static void mnuSortTime_Click(object sender, EventArgs e)
		{
			if (Sort != null)
				Sort(sender, new SortEventArgs(SortOrder.ByTime));
		}

		static void mnuSortPrivate_Click(object sender, EventArgs e)
		{
			if (Sort != null)
				Sort(sender, new SortEventArgs(SortOrder.ByPrivate));
		}

		static void mnuSortCaller_Click(object sender, EventArgs e)
		{
			if (Sort != null)
				Sort(sender, new SortEventArgs(SortOrder.ByCaller));
		}

		/// <summary>
		/// Raises AudioSwitch only when the chosen route differs from the current one, so choosing
		/// the active route does nothing. The check marks move only when a subscriber assigns
		/// AudioSetting.
		/// </summary>
		static void mnuAudioEarpiece_Click(object sender, EventArgs e)
		{
			if (_audio != AudioOutput.UseEarpiece)
			{
				if (AudioSwitch != null)
					AudioSwitch(sender, new AudioEventArgs(AudioOutput.UseEarpiece));
			}
		}

		static void mnuAudioSpeaker_Click(object sender, EventArgs e)
		{
			if (_audio != AudioOutput.UseSpeaker)
			{
				if (AudioSwitch != null)
					AudioSwitch(sender, new AudioEventArgs(AudioOutput.UseSpeaker));
			}
		}

		static void mnuAudioBluetooth_Click(object sender, EventArgs e)
		{
			if (_audio != AudioOutput.UseBluetooth)
			{
				if (AudioSwitch != null)
					AudioSwitch(sender, new AudioEventArgs(AudioOutput.UseBluetooth));
			}
		}

		/// <summary>
		/// Keeps exactly one audio entry checked; a value outside the three known routes shows
		/// earpiece as checked.
		/// </summary>
		static void SetAudioOutputCheck()
		{
			if (_audio == AudioOutput.UseEarpiece)
			{
				mnuAudioEarpiece.Checked = true;
				mnuAudioSpeaker.Checked = false;
				mnuAudioBluetooth.Checked = false;
			}
			else if (_audio == AudioOutput.UseSpeaker)
			{
				mnuAudioEarpiece.Checked = false;
				mnuAudioSpeaker.Checked = true;
				mnuAudioBluetooth.Checked = false;
			}
			else if(_audio == AudioOutput.UseBluetooth)
			{
				mnuAudioEarpiece.Checked = false;
				mnuAudioSpeaker.Checked = false;
				mnuAudioBluetooth.Checked = true;
			}
			else
			{
				mnuAudioEarpiece.Checked = true;
				mnuAudioSpeaker.Checked = false;
				mnuAudioBluetooth.Checked = false;
			}
		}

		/// <summary>
		/// Public so callers can re-sync the Bluetooth entry when State.BluetoothHandsFreeControl
		/// changes; it does not alter _audio, so a Bluetooth selection stays checked even while the
		/// entry is disabled.
		/// </summary>
		public static void SetBluetoothStatus()
		{
			if (State.BluetoothHandsFreeControl)
				mnuAudioBluetooth.Enabled = true;
			else
				mnuAudioBluetooth.Enabled = false;
		}
	}
}
