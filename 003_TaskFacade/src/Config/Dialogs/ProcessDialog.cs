/*
 * Shows details of one running process (name, directory, id, time since registration, window
 * title, window style flags and bounds) and lets the user mark it hidden or not hidden. The
 * constructor builds the controls, then fills them through ProcessToControls, which also seeds
 * ProcessShouldBeHidden from the process's IsHiddenApp. The Hide/Unhide menu item flips that flag
 * and relabels itself. On closing, DialogResult is OK only when the flag differs from the
 * process's current hidden state, so OK signals a change and Cancel signals none.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TaskFacade.Config.Dialogs
{
    public class ProcessDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private MenuItem menuItemHideUnhide;
        private MenuItem menuItemOk;
        private RunningProcess process;
        /// <summary>
        /// Public result of the dialog; inside this class it is written only through
        /// SetProcessExclusionStatus, which keeps the menu label in step with it.
        /// </summary>
        public bool ProcessShouldBeHidden;
        private Settings settings;
        private TextBox textBoxBounds;
        private TextBox textBoxExStyle;
        private TextBox textBoxId;
        private TextBox textBoxPath;
        private TextBox textBoxProcessName;
        private TextBox textBoxStyle;
        private TextBox textBoxTime;
        private TextBox textBoxTitle;
        public ProcessDialog(RunningProcess process, Settings settings)
        {
            InitializeComponent();
            this.process = process;
            this.settings = settings;
            // Must follow InitializeComponent because it writes into the text boxes and the menu
            // item created there.
            this.ProcessToControls();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Toggling Hide/Unhide twice restores the original state, so the result goes back to
            // Cancel.
            if (this.ProcessShouldBeHidden != this.process.IsHiddenApp)
            {
                base.DialogResult = DialogResult.OK;
            }
            else
            {
                base.DialogResult = DialogResult.Cancel;
            }
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.menuItemOk = new MenuItem();
            this.menuItemHideUnhide = new MenuItem();
            this.textBoxProcessName = new TextBox();
            this.textBoxPath = new TextBox();
            this.textBoxId = new TextBox();
            this.textBoxTime = new TextBox();
            this.textBoxTitle = new TextBox();
            this.textBoxStyle = new TextBox();
            this.textBoxExStyle = new TextBox();
            this.textBoxBounds = new TextBox();
            base.SuspendLayout();
            this.mainMenu1.MenuItems.Add(this.menuItemOk);
            this.mainMenu1.MenuItems.Add(this.menuItemHideUnhide);
            this.menuItemOk.Text = "OK";
            this.menuItemOk.Click += new EventHandler(this.MenuItemOK_Click);
            this.menuItemHideUnhide.Text = "Hide";
            this.menuItemHideUnhide.Click += new EventHandler(this.MenuItemHideUnhideProcess_Click);
            this.textBoxProcessName.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
            this.textBoxProcessName.Location = new Point(2, 2);
            this.textBoxProcessName.Name = "textBoxProcessName";
            this.textBoxProcessName.Size = new Size(0xa4, 0x16);
            this.textBoxProcessName.TabIndex = 0;
            this.textBoxProcessName.Text = "textBoxProcessName";
            this.textBoxPath.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
            this.textBoxPath.Location = new Point(2, 0x1d);
            this.textBoxPath.Multiline = true;
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.Size = new Size(0xa4, 0x2c);
            this.textBoxPath.TabIndex = 1;
            this.textBoxPath.Text = "textBoxPath";
            this.textBoxId.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
            this.textBoxId.Location = new Point(2, 0x4d);
            this.textBoxId.Name = "textBoxId";
            this.textBoxId.Size = new Size(0xa4, 0x16);
            this.textBoxId.TabIndex = 2;
            this.textBoxId.Text = "textBoxId";
            this.textBoxTime.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
            this.textBoxTime.Location = new Point(2, 0x67);
            this.textBoxTime.Name = "textBoxTime";
            this.textBoxTime.Size = new Size(0xa4, 0x16);
            this.textBoxTime.TabIndex = 3;
            this.textBoxTime.Text = "textBoxTime";
            this.textBoxTitle.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
            this.textBoxTitle.Location = new Point(2, 130);
            this.textBoxTitle.Multiline = true;
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.Size = new Size(0xa4, 0x2c);
            this.textBoxTitle.TabIndex = 4;
            this.textBoxTitle.Text = "textBoxTitle";
            this.textBoxStyle.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
            this.textBoxStyle.Location = new Point(3, 0xb2);
            this.textBoxStyle.Multiline = true;
            this.textBoxStyle.Name = "textBoxStyle";
            this.textBoxStyle.Size = new Size(0xa3, 0x2c);
            this.textBoxStyle.TabIndex = 5;
            this.textBoxStyle.Text = "textBoxStyle";
            this.textBoxExStyle.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
            this.textBoxExStyle.Location = new Point(3, 0xe2);
            this.textBoxExStyle.Multiline = true;
            this.textBoxExStyle.Name = "textBoxExStyle";
            this.textBoxExStyle.Size = new Size(0xa3, 0x2c);
            this.textBoxExStyle.TabIndex = 6;
            this.textBoxExStyle.Text = "textBoxStyleEx";
            this.textBoxBounds.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
            this.textBoxBounds.Location = new Point(2, 0x113);
            this.textBoxBounds.Name = "textBoxBounds";
            this.textBoxBounds.Size = new Size(0xa4, 0x16);
            this.textBoxBounds.TabIndex = 7;
            this.textBoxBounds.Text = "textBoxBounds";
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.AutoScroll = true;
            base.ClientSize = new Size(0xa9, 180);
            base.Controls.Add(this.textBoxBounds);
            base.Controls.Add(this.textBoxExStyle);
            base.Controls.Add(this.textBoxStyle);
            base.Controls.Add(this.textBoxTitle);
            base.Controls.Add(this.textBoxTime);
            base.Controls.Add(this.textBoxId);
            base.Controls.Add(this.textBoxPath);
            base.Controls.Add(this.textBoxProcessName);
            base.Menu = this.mainMenu1;
            base.Name = "ProcessDialog";
            this.Text = "Process details";
            base.Closing += new System.ComponentModel.CancelEventHandler(this.Form_Closing);
            base.ResumeLayout(false);
        }

        private void MenuItemHideUnhideProcess_Click(object sender, EventArgs e)
        {
            this.SetProcessExclusionStatus(!this.ProcessShouldBeHidden);
        }

        private void MenuItemOK_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void ProcessToControls()
        {
            this.textBoxProcessName.Text = "Process: \"" + this.process.Name + "\"";
            // Only the directory part of the full path is shown, not the executable's file name.
            this.textBoxPath.Text = "Path :\"" + System.IO.Path.GetDirectoryName(this.process.FullPath) + "\"";
            this.textBoxId.Text = "Id: " + this.process.ProcessId;
            // The difference is read as ticks: for example, 600,000,000 ticks gives a span that
            // prints as 00:01:00.
            TimeSpan span = new TimeSpan(DateTime.Now.Ticks - this.process.RegistrationTime);
            this.textBoxTime.Text = "Running: " + span.ToString();
            this.textBoxTitle.Text = "Window: \"" + this.process.Slot.Title + "\"";
            NativeMethods.CoreDll.WindowStyles styles = ((NativeMethods.CoreDll.WindowStyles)NativeMethods.CoreDll.GetWindowLong(this.process.MainWindowHandle, NativeMethods.CoreDll.GWL.STYLE));
            this.textBoxStyle.Text = "Style: " + styles.ToString();
            NativeMethods.CoreDll.WindowExStyles exStyles = ((NativeMethods.CoreDll.WindowExStyles)NativeMethods.CoreDll.GetWindowLong(this.process.MainWindowHandle, NativeMethods.CoreDll.GWL.EXSTYLE));
            this.textBoxExStyle.Text = "ExStyle: " + exStyles.ToString();
            this.textBoxBounds.Text = "Bounds: " + Helpers.RectangleToString(this.process.Bounds);
            // The bounds turn red when the window is not wholly inside the primary screen, for
            // instance when it sits partly off-screen.
            if (!Screen.PrimaryScreen.Bounds.Contains(this.process.Bounds))
            {
                this.textBoxBounds.ForeColor = Color.Red;
            }
            else
            {
                this.textBoxBounds.ForeColor = SystemColors.ControlText;
            }
            // Runs last so the flag and the menu label start from the process's current hidden
            // state.
            this.SetProcessExclusionStatus(this.process.IsHiddenApp);
        }

        private void SetProcessExclusionStatus(bool hidden)
        {
            this.ProcessShouldBeHidden = hidden;
            if (this.ProcessShouldBeHidden)
            {
                this.menuItemHideUnhide.Text = "Unhide";
            }
            else
            {
                this.menuItemHideUnhide.Text = "Hide";
            }
        }
    }
}
