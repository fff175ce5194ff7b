/*
 * Shows a borderless, top-most, maximized splash form with a background image and a version label.
 * The constructor fills the label with the running assembly's version. Each resize swaps the
 * background for an image that matches the primary screen resolution.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Dalradex.WindowsMobile.Controls;

namespace VVM {
	public class Splash : ImageForm {
		private System.ComponentModel.IContainer components;
		private Dalradex.WindowsMobile.Controls.TransparentLabel lblVersion;

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (this.components != null) {
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VVM.Splash));
			this.lblVersion = new Dalradex.WindowsMobile.Controls.TransparentLabel();
			this.SuspendLayout();
			//
			// lblVersion
			//
			this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this.lblVersion.ForeColor = System.Drawing.Color.Gray;
			this.lblVersion.Location = new System.Drawing.Point(20, 107);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(200, 17);
			this.lblVersion.StringAlign = System.Drawing.StringAlignment.Center;
			this.lblVersion.TabIndex = 0;
			this.lblVersion.Text = "Version {0}";
			//
			// Splash
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.ControlBox = false;
			this.Controls.Add(this.lblVersion);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Location = new System.Drawing.Point(0, 0);
			this.MinimizeBox = false;
			this.Name = "Splash";
			this.Text = "Visual VM";
			this.TopMost = true;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);

		}

		public Splash() {
			InitializeComponent();
			this.Resize += new EventHandler(Splash_Resize);
			this.lblVersion.Text = String.Format(this.lblVersion.Text, Assembly.GetExecutingAssembly().GetName().Version.ToString());
		}

		private void Splash_Resize(object sender, EventArgs e) {
			Rectangle bounds = Screen.PrimaryScreen.Bounds;
			// The key is width by height, for example "240x400" on a portrait screen.
			string id = string.Format("{0}x{1}", bounds.Width, bounds.Height);

			this.SuspendLayout();
			// Unlisted resolutions keep the current image. Only the 400-pixel layouts also move
			// the version label.
			switch (id) {
				case "240x320":
					this.BackgroundImage = VVM.Properties.Resources.splash240;
					break;
				case "320x240":
					this.BackgroundImage = VVM.Properties.Resources.splash240;
					break;
				case "240x400":
					this.BackgroundImage = VVM.Properties.Resources.splash400p;
					this.lblVersion.Top = 130;
					break;
				case "400x240":
					this.BackgroundImage = VVM.Properties.Resources.splash400l;
					this.lblVersion.Top = 80;
					break;
				case "480x640":
					this.BackgroundImage = VVM.Properties.Resources.splash480;
					break;
				case "640x480":
					this.BackgroundImage = VVM.Properties.Resources.splash480l;
					break;
				case "480x800":
					this.BackgroundImage = VVM.Properties.Resources.splash800p;
					break;
				case "800x480":
					this.BackgroundImage = VVM.Properties.Resources.splash800l;
					break;
			}
			this.ResumeLayout();
		}
	}
}
