/*
 * Central static helper through which the app shows message boxes and its secondary forms. Every
 * dialog writes its outcome into the shared Result, so callers read Result right after a Show call
 * to learn what the user chose. Modal forms (login, disclaimer, help) are created, shown and
 * disposed in one call. Compose, reply, forward and record forms are shown modelessly and recorded
 * in static fields along with the parent passed in. Those modeless forms are owned by
 * frmMainParent, which must therefore be assigned before any of them is opened.
 */
using System.Windows.Forms;


using VVM.Properties;

namespace VVM
{
	public class DialogHelper
	{
		static Form frmhelp;
		static Form frmhelp_parent;

		static Form frmcompose;
		static Form frmcompose_parent;

		static Form frmreply;
		static Form frmforward;
		
		static Form frmrecordmessage;
		static Form frmrecordmessage_parent;

		static Form frmrecord;
		static Form frmrecord_parent;

		static Form frmmain_parent;

        /// <summary>
        /// One result shared by every dialog, so each later dialog overwrites the previous outcome.
        /// </summary>
        private static DialogResult _result;
		

		public static DialogResult Result
		{
			get { return _result; }
			set { _result = value; }
		}

		public static Form frmMainParent
		{
			get { return DialogHelper.frmmain_parent; }
			set { DialogHelper.frmmain_parent = value; }
		}

		public static void ShowNetworkMessage()
		{
			ShowErrorMessage("Network Unavailable");
		}

		/// <summary>
		/// Same presentation as ShowMessage; the network and upgrade notices go through here.
		/// </summary>
		public static void ShowErrorMessage(string message)
		{
			Result = MessageBox.Show(message, Resources.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}

		public static void ShowUpgradeMessage()
		{
			ShowErrorMessage(Resources.MessageUpgrade);
		}

		/// <summary>
		/// Blocks until the login form closes and returns its Pin whatever button was used, so
		/// callers check Result to tell a cancel from a submit. owner must be non-null because its
		/// Text becomes the form's caption.
		/// </summary>
		public static string ShowLoginForm(Form owner)
		{
			Login frm_login = new Login();
			frm_login.Owner = owner;
			frm_login.Text = owner.Text;
			Result = frm_login.ShowDialog();
			string Pin = frm_login.Pin;
			frm_login.Dispose();
			return Pin;
		}

		public static void ShowPasswordDisclaimer(Form owner)
		{
			Disclaimer frm_disclaimer = new Disclaimer();
			frm_disclaimer.Owner = owner;
			frm_disclaimer.Text = owner.Text;
			Result = frm_disclaimer.ShowDialog();
			frm_disclaimer.Dispose();
		}

		public static DialogResult ShowYesNo(string message)
		{
			// Button2 makes No the default, so pressing Enter declines.
			Result = MessageBox.Show(message, Resources.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			return Result;
		}

		public static void ShowMessage(string message)
		{
            Result = MessageBox.Show(message, Resources.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
		}

		public static void ShowHelp()
		{
			Help frm_help = new Help();
			// Recorded for HideHelp, as the other Show methods record their form and parent.
			frmhelp = frm_help;
			frmhelp_parent = frmmain_parent;
			// Blocks until the help form closes, either by the user or through HideHelp.
			frm_help.ShowDialog();
			frm_help.Dispose();
		}

		public static void HideHelp()
		{
			// Relies on the form and parent recorded by ShowHelp, so it must only be called after
			// ShowHelp has set them; closing the form ends its modal ShowDialog and the main form
			// is re-enabled.
			frmhelp_parent.Enabled = true;
			frmhelp_parent.Visible = true;
			frmhelp.Close();
			frmhelp.Dispose();
			Application.DoEvents();
		}

		public static void DisableMainForm(Form parent)
		{
		}

		public static void EnableMainForm()
		{
			frmmain_parent.Enabled = true;
			frmmain_parent.Visible = true;
			Application.DoEvents();
		}

		public static void ShowCompose(Form parent)
		{
			frmcompose_parent = parent;
			frmcompose = new Compose();
			// Ownership goes to the main form, not to parent, which is only stored. Show returns
			// at once, and DoEvents lets the new form paint before control goes back.
			frmcompose.Owner = frmmain_parent;
			frmcompose.Text = "Visual VM";
			frmcompose.Show();
			Application.DoEvents();
		}

        public static void ShowReply(Form parent)
		{
			// ShowCompose, ShowReply and ShowForward all record into the same frmcompose_parent,
			// so the most recently opened one replaces it.
			frmcompose_parent = parent;
			frmreply = new RecordMessage();
			frmreply.Owner = frmmain_parent;
			frmreply.Text = "Visual VM";
			frmreply.Show();
			Application.DoEvents();
		}

        public static void ShowForward(Form parent)
		{
			frmcompose_parent = parent;
			frmforward = new Compose();
			frmforward.Owner = frmmain_parent;
			frmforward.Text = "Visual VM";
			frmforward.Show();
			Application.DoEvents();
		}

        public static void ShowRecordMessage(Form parent)
		{
			frmrecordmessage_parent = parent;
			frmrecordmessage = new RecordMessage();
			frmrecordmessage.Owner = frmmain_parent;
			frmrecordmessage.Text = "Visual VM";
			frmrecordmessage.Show();
			Application.DoEvents();
		}

        public static void ShowRecord(Form parent)
		{
			frmrecord_parent = parent;
			frmrecord = new Record();
			frmrecord.Owner = frmmain_parent;
			frmrecord.Text = "Visual VM";
			frmrecord.Show();
			Application.DoEvents();
		}
	}
}
