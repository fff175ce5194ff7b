/*
 * Shows a carrier picker built from registry values. On load it reads a header text, a carrier
 * count and up to six carrier names from the Prov key, then reveals that many rows; each row has a
 * name button, an icon and a tick picture. Tapping a tick picture redraws all six ticks and writes
 * its row number to the key's "carrier" value, so the choice lives in the registry rather than in
 * a field. Commit reads that value back, opens the matching carrierN.cab from \Windows through the
 * shell, waits for it to finish and then offers a soft reset. A FirstRun value also steers
 * start-up: it closes the form once, and on later launches removes a startup shortcut.
 */
using MichyPrima.ManilaDotNetSDK;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DaldaVex
{
    /// <summary>
    /// The tool's only form. It lists up to six carriers read from the Software\galtalio\Prov key
    /// and records the row the user picks. On Commit it installs the matching carrierN.cab and then
    /// offers a soft reset.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Disposed in Dispose only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Holds the About and Commit items and becomes the form's Menu in InitializeComponent.
        /// </summary>
        private System.Windows.Forms.MainMenu mainMenu1;
        /// <summary>
        /// Backing field. The MenuItem1 property below is the only place that changes it, so the
        /// Click wiring stays consistent.
        /// </summary>
        private System.Windows.Forms.MenuItem _MenuItem1;

        /// <summary>
        /// Assigning this property moves the Click handler: it unhooks MenuItem1_Click from the old
        /// item and hooks it on the new one. So the assignment in InitializeComponent is what
        /// connects About to MenuItem1_Click.
        /// </summary>
        internal virtual System.Windows.Forms.MenuItem MenuItem1
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._MenuItem1;
            }
            // Synchronized locks on the form instance for the whole setter, so two assignments
            // cannot interleave their unhook and hook steps.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                // The unhook works because a new delegate for the same target and method compares
                // equal to the one added earlier.
                System.EventHandler handler = new System.EventHandler(this.MenuItem1_Click);
                // This check covers the first assignment, when there is no previous item, and
                // assigning null, which only detaches.
                if (this._MenuItem1 != null)
                {
                    this._MenuItem1.Click -= handler;
                }
                this._MenuItem1 = value;
                if (this._MenuItem1 != null)
                {
                    this._MenuItem1.Click += handler;
                }
            }
        }

        private System.Windows.Forms.MenuItem _MenuItem2;

        /// <summary>
        /// Same rewiring as MenuItem1, here for the Commit item, whose handler is MenuItem2_Click.
        /// </summary>
        internal virtual System.Windows.Forms.MenuItem MenuItem2
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._MenuItem2;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                System.EventHandler handler = new System.EventHandler(this.MenuItem2_Click);
                if (this._MenuItem2 != null)
                {
                    this._MenuItem2.Click -= handler;
                }
                this._MenuItem2 = value;
                if (this._MenuItem2 != null)
                {
                    this._MenuItem2.Click += handler;
                }
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox1;

        /// <summary>
        /// Full-size background picture with no handler, so its setter only stores the control; it
        /// is added to Controls last and so sits behind every row.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox PictureBox1
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox1;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._PictureBox1 = value;
            }
        }

        private MichyPrima.ManilaDotNetSDK.ManilaHeader _ManilaHeader1;

        /// <summary>
        /// Its Text is replaced in Form1_Load by the headertext registry value.
        /// </summary>
        internal virtual MichyPrima.ManilaDotNetSDK.ManilaHeader ManilaHeader1
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._ManilaHeader1;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._ManilaHeader1 = value;
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox8;

        /// <summary>
        /// Tick picture of row 1. Its setter wires PictureBox8_Click_1, which stores 1 as the
        /// chosen carrier; PictureBox9 to PictureBox13 follow in order for rows 2 to 6, each 64
        /// pixels high and about 81 pixels below the last.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox PictureBox8
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox8;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                System.EventHandler handler = new System.EventHandler(this.PictureBox8_Click_1);
                if (this._PictureBox8 != null)
                {
                    this._PictureBox8.Click -= handler;
                }
                this._PictureBox8 = value;
                if (this._PictureBox8 != null)
                {
                    this._PictureBox8.Click += handler;
                }
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox9;

        /// <summary>
        /// Tick picture of row 2; its handler stores 2.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox PictureBox9
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox9;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                System.EventHandler handler = new System.EventHandler(this.PictureBox9_Click_1);
                if (this._PictureBox9 != null)
                {
                    this._PictureBox9.Click -= handler;
                }
                this._PictureBox9 = value;
                if (this._PictureBox9 != null)
                {
                    this._PictureBox9.Click += handler;
                }
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox10;

        /// <summary>
        /// Tick picture of row 3; its handler stores 3.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox PictureBox10
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox10;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                System.EventHandler handler = new System.EventHandler(this.PictureBox10_Click_1);
                if (this._PictureBox10 != null)
                {
                    this._PictureBox10.Click -= handler;
                }
                this._PictureBox10 = value;
                if (this._PictureBox10 != null)
                {
                    this._PictureBox10.Click += handler;
                }
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox11;

        /// <summary>
        /// Tick picture of row 4; its handler stores 4.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox PictureBox11
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox11;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                System.EventHandler handler = new System.EventHandler(this.PictureBox11_Click_1);
                if (this._PictureBox11 != null)
                {
                    this._PictureBox11.Click -= handler;
                }
                this._PictureBox11 = value;
                if (this._PictureBox11 != null)
                {
                    this._PictureBox11.Click += handler;
                }
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox12;

        /// <summary>
        /// Tick picture of row 5; its handler stores 5.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox PictureBox12
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox12;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                System.EventHandler handler = new System.EventHandler(this.PictureBox12_Click_1);
                if (this._PictureBox12 != null)
                {
                    this._PictureBox12.Click -= handler;
                }
                this._PictureBox12 = value;
                if (this._PictureBox12 != null)
                {
                    this._PictureBox12.Click += handler;
                }
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox13;

        /// <summary>
        /// Tick picture of row 6; its handler stores 6.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox PictureBox13
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox13;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                System.EventHandler handler = new System.EventHandler(this.PictureBox13_Click_1);
                if (this._PictureBox13 != null)
                {
                    this._PictureBox13.Click -= handler;
                }
                this._PictureBox13 = value;
                if (this._PictureBox13 != null)
                {
                    this._PictureBox13.Click += handler;
                }
            }
        }

        private MichyPrima.ManilaDotNetSDK.ManilaButton _ManilaButton1;

        /// <summary>
        /// Name button of row 1, labelled from carrier1. No Click handler is wired to any name
        /// button, so a row is selected only through its tick picture.
        /// </summary>
        internal virtual MichyPrima.ManilaDotNetSDK.ManilaButton ManilaButton1
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._ManilaButton1;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._ManilaButton1 = value;
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox14;

        /// <summary>
        /// Icon of row 1. Despite its number it sits inside ManilaButton1's area, just as
        /// PictureBox2 to PictureBox6 sit inside buttons 2 to 6.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox PictureBox14
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox14;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._PictureBox14 = value;
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox2;

        /// <summary>
        /// Icon of row 2; PictureBox3 to PictureBox6 are the icons of rows 3 to 6.
        /// </summary>
        internal virtual System.Windows.Forms.PictureBox PictureBox2
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox2;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._PictureBox2 = value;
            }
        }

        private MichyPrima.ManilaDotNetSDK.ManilaButton _ManilaButton2;

        /// <summary>
        /// Name button of row 2, labelled from carrier2; ManilaButton3 to ManilaButton6 take
        /// carrier3 to carrier6 in the same way.
        /// </summary>
        internal virtual MichyPrima.ManilaDotNetSDK.ManilaButton ManilaButton2
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._ManilaButton2;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._ManilaButton2 = value;
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox3;

        internal virtual System.Windows.Forms.PictureBox PictureBox3
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox3;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._PictureBox3 = value;
            }
        }

        private MichyPrima.ManilaDotNetSDK.ManilaButton _ManilaButton3;

        internal virtual MichyPrima.ManilaDotNetSDK.ManilaButton ManilaButton3
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._ManilaButton3;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._ManilaButton3 = value;
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox4;

        internal virtual System.Windows.Forms.PictureBox PictureBox4
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox4;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._PictureBox4 = value;
            }
        }

        private MichyPrima.ManilaDotNetSDK.ManilaButton _ManilaButton4;

        internal virtual MichyPrima.ManilaDotNetSDK.ManilaButton ManilaButton4
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._ManilaButton4;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._ManilaButton4 = value;
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox5;

        internal virtual System.Windows.Forms.PictureBox PictureBox5
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox5;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._PictureBox5 = value;
            }
        }

        private MichyPrima.ManilaDotNetSDK.ManilaButton _ManilaButton5;

        internal virtual MichyPrima.ManilaDotNetSDK.ManilaButton ManilaButton5
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._ManilaButton5;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._ManilaButton5 = value;
            }
        }

        private System.Windows.Forms.PictureBox _PictureBox6;

        internal virtual System.Windows.Forms.PictureBox PictureBox6
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._PictureBox6;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._PictureBox6 = value;
            }
        }

        private MichyPrima.ManilaDotNetSDK.ManilaButton _ManilaButton6;

        internal virtual MichyPrima.ManilaDotNetSDK.ManilaButton ManilaButton6
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._ManilaButton6;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized), System.Diagnostics.DebuggerNonUserCode]
            set
            {
                this._ManilaButton6 = value;
            }
        }

        /// <summary>
        /// Reset flag for SetSystemPowerState. The call passes no state name, so this flag alone
        /// selects the action.
        /// </summary>
        private const int POWER_STATE_RESET = 0x00800000;

        /// <summary>
        /// Power-state function from coredll. Only MenuItem2_Click calls it, and only after the
        /// user agrees to a soft reset.
        /// </summary>
        [DllImport("coredll")]
        static extern int SetSystemPowerState(string psState, int StateFlags, int Options);

        [System.Diagnostics.DebuggerNonUserCode()]
        public Form1()
        {
            this.Load += new System.EventHandler(this.Form1_Load);
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs the project's default Form1 instance as the main form; closing that form ends the
        /// message loop and the program.
        /// </summary>
        public static void Main()
        {
            Application.Run(My.MyProject.Forms.Form1);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Disposes the container only for an explicit dispose, not from the finalizer path,
            // then lets the base form release the controls.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.MenuItem1 = new System.Windows.Forms.MenuItem();
            this.MenuItem2 = new System.Windows.Forms.MenuItem();
            this.PictureBox1 = new System.Windows.Forms.PictureBox();
            this.ManilaHeader1 = new MichyPrima.ManilaDotNetSDK.ManilaHeader();
            this.PictureBox8 = new System.Windows.Forms.PictureBox();
            this.PictureBox9 = new System.Windows.Forms.PictureBox();
            this.PictureBox10 = new System.Windows.Forms.PictureBox();
            this.PictureBox11 = new System.Windows.Forms.PictureBox();
            this.PictureBox12 = new System.Windows.Forms.PictureBox();
            this.PictureBox13 = new System.Windows.Forms.PictureBox();
            this.ManilaButton1 = new MichyPrima.ManilaDotNetSDK.ManilaButton();
            this.PictureBox14 = new System.Windows.Forms.PictureBox();
            this.PictureBox2 = new System.Windows.Forms.PictureBox();
            this.ManilaButton2 = new MichyPrima.ManilaDotNetSDK.ManilaButton();
            this.PictureBox3 = new System.Windows.Forms.PictureBox();
            this.ManilaButton3 = new MichyPrima.ManilaDotNetSDK.ManilaButton();
            this.PictureBox4 = new System.Windows.Forms.PictureBox();
            this.ManilaButton4 = new MichyPrima.ManilaDotNetSDK.ManilaButton();
            this.PictureBox5 = new System.Windows.Forms.PictureBox();
            this.ManilaButton5 = new MichyPrima.ManilaDotNetSDK.ManilaButton();
            this.PictureBox6 = new System.Windows.Forms.PictureBox();
            this.ManilaButton6 = new MichyPrima.ManilaDotNetSDK.ManilaButton();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.MenuItem1);
            this.mainMenu1.MenuItems.Add(this.MenuItem2);
            // 
            // MenuItem1
            // 
            this.MenuItem1.Text = "About";
            // 
            // MenuItem2
            // 
            this.MenuItem2.Text = "Commit";
            // 
            // PictureBox1
            // 
            this.PictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox1.Image")));
            this.PictureBox1.Location = new System.Drawing.Point(1, 46);
            this.PictureBox1.Name = "PictureBox1";
            this.PictureBox1.Size = new System.Drawing.Size(477, 648);
            // 
            // ManilaHeader1
            // 
            this.ManilaHeader1.Location = new System.Drawing.Point(3, 3);
            this.ManilaHeader1.Name = "ManilaHeader1";
            this.ManilaHeader1.Size = new System.Drawing.Size(452, 46);
            // 
            // PictureBox8
            // 
            this.PictureBox8.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox8.Image")));
            this.PictureBox8.Location = new System.Drawing.Point(363, 136);
            this.PictureBox8.Name = "PictureBox8";
            this.PictureBox8.Size = new System.Drawing.Size(92, 64);
            this.PictureBox8.Visible = false;
            // 
            // PictureBox9
            // 
            this.PictureBox9.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox9.Image")));
            this.PictureBox9.Location = new System.Drawing.Point(363, 218);
            this.PictureBox9.Name = "PictureBox9";
            this.PictureBox9.Size = new System.Drawing.Size(92, 64);
            this.PictureBox9.Visible = false;
            // 
            // PictureBox10
            // 
            this.PictureBox10.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox10.Image")));
            this.PictureBox10.Location = new System.Drawing.Point(363, 299);
            this.PictureBox10.Name = "PictureBox10";
            this.PictureBox10.Size = new System.Drawing.Size(92, 64);
            this.PictureBox10.Visible = false;
            // 
            // PictureBox11
            // 
            this.PictureBox11.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox11.Image")));
            this.PictureBox11.Location = new System.Drawing.Point(363, 380);
            this.PictureBox11.Name = "PictureBox11";
            this.PictureBox11.Size = new System.Drawing.Size(92, 64);
            this.PictureBox11.Visible = false;
            // 
            // PictureBox12
            // 
            this.PictureBox12.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox12.Image")));
            this.PictureBox12.Location = new System.Drawing.Point(363, 460);
            this.PictureBox12.Name = "PictureBox12";
            this.PictureBox12.Size = new System.Drawing.Size(92, 64);
            this.PictureBox12.Visible = false;
            // 
            // PictureBox13
            // 
            this.PictureBox13.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox13.Image")));
            this.PictureBox13.Location = new System.Drawing.Point(363, 542);
            this.PictureBox13.Name = "PictureBox13";
            this.PictureBox13.Size = new System.Drawing.Size(92, 64);
            this.PictureBox13.Visible = false;
            // 
            // ManilaButton1
            // 
            this.ManilaButton1.Location = new System.Drawing.Point(26, 139);
            this.ManilaButton1.Name = "ManilaButton1";
            this.ManilaButton1.Size = new System.Drawing.Size(199, 61);
            this.ManilaButton1.TabIndex = 20;
            this.ManilaButton1.Text = "ManilaButton1";
            this.ManilaButton1.Visible = false;
            // 
            // PictureBox14
            // 
            this.PictureBox14.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox14.Image")));
            this.PictureBox14.Location = new System.Drawing.Point(29, 144);
            this.PictureBox14.Name = "PictureBox14";
            this.PictureBox14.Size = new System.Drawing.Size(50, 51);
            this.PictureBox14.Visible = false;
            // 
            // PictureBox2
            // 
            this.PictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox2.Image")));
            this.PictureBox2.Location = new System.Drawing.Point(29, 226);
            this.PictureBox2.Name = "PictureBox2";
            this.PictureBox2.Size = new System.Drawing.Size(50, 51);
            this.PictureBox2.Visible = false;
            // 
            // ManilaButton2
            // 
            this.ManilaButton2.Location = new System.Drawing.Point(26, 221);
            this.ManilaButton2.Name = "ManilaButton2";
            this.ManilaButton2.Size = new System.Drawing.Size(199, 61);
            this.ManilaButton2.TabIndex = 23;
            this.ManilaButton2.Text = "ManilaButton2";
            this.ManilaButton2.Visible = false;
            // 
            // PictureBox3
            // 
            this.PictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox3.Image")));
            this.PictureBox3.Location = new System.Drawing.Point(29, 307);
            this.PictureBox3.Name = "PictureBox3";
            this.PictureBox3.Size = new System.Drawing.Size(50, 51);
            this.PictureBox3.Visible = false;
            // 
            // ManilaButton3
            // 
            this.ManilaButton3.Location = new System.Drawing.Point(26, 302);
            this.ManilaButton3.Name = "ManilaButton3";
            this.ManilaButton3.Size = new System.Drawing.Size(199, 61);
            this.ManilaButton3.TabIndex = 26;
            this.ManilaButton3.Text = "ManilaButton3";
            this.ManilaButton3.Visible = false;
            // 
            // PictureBox4
            // 
            this.PictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox4.Image")));
            this.PictureBox4.Location = new System.Drawing.Point(29, 388);
            this.PictureBox4.Name = "PictureBox4";
            this.PictureBox4.Size = new System.Drawing.Size(50, 51);
            this.PictureBox4.Visible = false;
            // 
            // ManilaButton4
            // 
            this.ManilaButton4.Location = new System.Drawing.Point(26, 383);
            this.ManilaButton4.Name = "ManilaButton4";
            this.ManilaButton4.Size = new System.Drawing.Size(199, 61);
            this.ManilaButton4.TabIndex = 29;
            this.ManilaButton4.Text = "ManilaButton4";
            this.ManilaButton4.Visible = false;
            // 
            // PictureBox5
            // 
            this.PictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox5.Image")));
            this.PictureBox5.Location = new System.Drawing.Point(29, 468);
            this.PictureBox5.Name = "PictureBox5";
            this.PictureBox5.Size = new System.Drawing.Size(50, 51);
            this.PictureBox5.Visible = false;
            // 
            // ManilaButton5
            // 
            this.ManilaButton5.Location = new System.Drawing.Point(26, 463);
            this.ManilaButton5.Name = "ManilaButton5";
            this.ManilaButton5.Size = new System.Drawing.Size(199, 61);
            this.ManilaButton5.TabIndex = 32;
            this.ManilaButton5.Text = "ManilaButton5";
            this.ManilaButton5.Visible = false;
            // 
            // PictureBox6
            // 
            this.PictureBox6.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox6.Image")));
            this.PictureBox6.Location = new System.Drawing.Point(29, 550);
            this.PictureBox6.Name = "PictureBox6";
            this.PictureBox6.Size = new System.Drawing.Size(50, 51);
            this.PictureBox6.Visible = false;
            // 
            // ManilaButton6
            // 
            this.ManilaButton6.Location = new System.Drawing.Point(26, 545);
            this.ManilaButton6.Name = "ManilaButton6";
            this.ManilaButton6.Size = new System.Drawing.Size(199, 61);
            this.ManilaButton6.TabIndex = 35;
            this.ManilaButton6.Text = "ManilaButton6";
            this.ManilaButton6.Visible = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 780);
            this.ControlBox = false;
            this.Controls.Add(this.PictureBox6);
            this.Controls.Add(this.ManilaButton6);
            this.Controls.Add(this.PictureBox5);
            this.Controls.Add(this.ManilaButton5);
            this.Controls.Add(this.PictureBox4);
            this.Controls.Add(this.ManilaButton4);
            this.Controls.Add(this.PictureBox3);
            this.Controls.Add(this.ManilaButton3);
            this.Controls.Add(this.PictureBox2);
            this.Controls.Add(this.ManilaButton2);
            this.Controls.Add(this.PictureBox14);
            this.Controls.Add(this.ManilaButton1);
            this.Controls.Add(this.PictureBox13);
            this.Controls.Add(this.PictureBox12);
            this.Controls.Add(this.PictureBox11);
            this.Controls.Add(this.PictureBox10);
            this.Controls.Add(this.PictureBox9);
            this.Controls.Add(this.PictureBox8);
            this.Controls.Add(this.ManilaHeader1);
            this.Controls.Add(this.PictureBox1);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.Text = "DaldaVex";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Commit handler. It installs the cab chosen by the last tick tap, then asks about a soft
        /// reset. It reads the selection from the registry, not from the pictures, so a choice
        /// stored in an earlier session still applies.
        /// </summary>
        private void MenuItem2_Click(System.Object sender, System.EventArgs e)
        {
            // The same key the tick handlers write to. It is closed straight after the read,
            // before the long-running install starts.
            Microsoft.Win32.RegistryKey myKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\galtalio\Prov", true);
            // Conversions.ToInteger turns a missing value into 0. With no tick ever tapped, no
            // case below matches and no cab runs, yet the reset prompt still follows.
            int iComNum = Conversions.ToInteger(myKey.GetValue("carrier"));
            myKey.Close();

            // Shown before the install: it asks the user to decline the installer's own restart,
            // so that this method's soft-reset question comes last.
            Microsoft.VisualBasic.Interaction.MsgBox("Please do not restart after cab installation.  Touch cancel when asked.", Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
            // One Process object serves whichever case runs, and that case closes it in its
            // finally block.
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            // For example, carrier = 3 opens \Windows\carrier3.cab. Any value outside 1 to 6 falls
            // through with nothing opened.
            switch (iComNum)
            {
                case 1:
                    {
                        try
                        {
                            process.StartInfo.FileName = @"\Windows\carrier1.cab";
                            // UseShellExecute passes the .cab to the shell, which opens it with
                            // the program registered for that file type, because a cab is not
                            // itself executable.
                            process.StartInfo.UseShellExecute = true;
                            process.Start();
                            // Blocks the UI thread until the opened program exits, so the reset
                            // prompt cannot appear while the install is still running.
                            process.WaitForExit();
                        }
                        catch (System.Exception ex)
                        {
                            // A failure to start or wait is shown as a message, and the method
                            // still goes on to the reset prompt.
                            Microsoft.VisualBasic.Interaction.MsgBox(ex.Message, Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
                        }
                        finally
                        {
                            // Releases the process resources whether the start succeeded or threw.
                            process.Close();
                        }
                    }
                    break;
                // Same steps as case 1, opening carrier2.cab.
                case 2:
                    {
                        try
                        {
                            process.StartInfo.FileName = @"\Windows\carrier2.cab";
                            process.StartInfo.UseShellExecute = true;
                            process.Start();
                            process.WaitForExit();
                        }
                        catch (System.Exception ex)
                        {
                            Microsoft.VisualBasic.Interaction.MsgBox(ex.Message, Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
                        }
                        finally
                        {
                            process.Close();
                        }
                    }
                    break;
                // Same steps as case 1, opening carrier3.cab.
                case 3:
                    {
                        try
                        {
                            process.StartInfo.FileName = @"\Windows\carrier3.cab";
                            process.StartInfo.UseShellExecute = true;
                            process.Start();
                            process.WaitForExit();
                        }
                        catch (System.Exception ex)
                        {
                            Microsoft.VisualBasic.Interaction.MsgBox(ex.Message, Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
                        }
                        finally
                        {
                            process.Close();
                        }
                    }
                    break;
                // Same steps as case 1, opening carrier4.cab.
                case 4:
                    {
                        try
                        {
                            process.StartInfo.FileName = @"\Windows\carrier4.cab";
                            process.StartInfo.UseShellExecute = true;
                            process.Start();
                            process.WaitForExit();
                        }
                        catch (System.Exception ex)
                        {
                            Microsoft.VisualBasic.Interaction.MsgBox(ex.Message, Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
                        }
                        finally
                        {
                            process.Close();
                        }
                    }
                    break;
                // Same steps as case 1, opening carrier5.cab.
                case 5:
                    {
                        try
                        {
                            process.StartInfo.FileName = @"\Windows\carrier5.cab";
                            process.StartInfo.UseShellExecute = true;
                            process.Start();
                            process.WaitForExit();
                        }
                        catch (System.Exception ex)
                        {
                            Microsoft.VisualBasic.Interaction.MsgBox(ex.Message, Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
                        }
                        finally
                        {
                            process.Close();
                        }
                    }
                    break;
                // Same steps as case 1, opening carrier6.cab.
                case 6:
                    {
                        try
                        {
                            process.StartInfo.FileName = @"\Windows\carrier6.cab";
                            process.StartInfo.UseShellExecute = true;
                            process.Start();
                            process.WaitForExit();
                        }
                        catch (System.Exception ex)
                        {
                            Microsoft.VisualBasic.Interaction.MsgBox(ex.Message, Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
                        }
                        finally
                        {
                            process.Close();
                        }
                    }
                    break;
            }

            // DefaultButton2 makes No the default answer, so accepting the default does not reset
            // the device.
            Microsoft.VisualBasic.MsgBoxResult result = Microsoft.VisualBasic.Interaction.MsgBox("Do you want to soft reset now?", Microsoft.VisualBasic.MsgBoxStyle.YesNo | Microsoft.VisualBasic.MsgBoxStyle.Critical | Microsoft.VisualBasic.MsgBoxStyle.DefaultButton2, "Soft-reset");

            if (result == Microsoft.VisualBasic.MsgBoxResult.Yes)
            {
                // Requests the soft reset. The form is not closed on this path; the reset ends the
                // program.
                SetSystemPowerState(null, POWER_STATE_RESET, 0);
            }
            else
            {
                // Declining closes the main form, which ends Application.Run and so the program.
                this.Close();
            }
        }

        /// <summary>
        /// Builds the visible rows from the registry each time the form loads, and also handles the
        /// FirstRun start-up steps. The key stays open for the whole method and is closed at its
        /// end.
        /// </summary>
        private void Form1_Load(System.Object sender, System.EventArgs e)
        {
            string label;

            // Every value below comes from this one handle, so the key must exist before the form
            // loads.
            Microsoft.Win32.RegistryKey myKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\galtalio\Prov", true);

            // FirstRun drives a two-step start. A value of 1 is rewritten to 2 and the form
            // closes; 2 removes the startup shortcut; any other value, including a missing one
            // read as 0, does neither.
            switch (Conversions.ToInteger(myKey.GetValue("FirstRun")))
            {
                case (1):
                    // Written before the close is queued, so the next launch takes the case 2 path
                    // instead of closing again.
                    myKey.SetValue("FirstRun", 2);
                    this.BeginInvoke(new MethodInvoker(this.Close)); // Mono cannot close a form inside its Load
                    // break only leaves the switch: the rest of Load still fills the form before
                    // the queued Close runs.
                    break;

                case (2):
                    // Removing the shortcut from \Windows\Startup stops the tool from being
                    // launched at the next boot. FirstRun stays 2, so every later launch repeats
                    // this check.
                    if (System.IO.File.Exists(@"\Windows\Startup\Provisioning.lnk"))
                    {
                        System.IO.File.Delete(@"\Windows\Startup\Provisioning.lnk");
                    }
                    break;
            }

            // The header shows this registry text, not the form's Text set in InitializeComponent.
            label = Conversions.ToString(myKey.GetValue("headertext"));
            ManilaHeader1.Text = label;

            // carriercount decides how many rows appear, starting from row 1.
            int count = Conversions.ToInteger(myKey.GetValue("carriercount"));

            // Values above 6 are cut to 6, so 9 shows six rows. A value of 0, a negative value or
            // a missing value matches no case below and leaves every row hidden.
            if (count > 6)
            {
                count = 6;
            }

            // Everything row-related is hidden first, so only the rows that count selects end up
            // visible, whatever the designer state was.
            ManilaButton1.Hide();
            ManilaButton2.Hide();
            ManilaButton3.Hide();
            ManilaButton4.Hide();
            ManilaButton5.Hide();
            ManilaButton6.Hide();

            PictureBox2.Hide();
            PictureBox3.Hide();
            PictureBox4.Hide();
            PictureBox5.Hide();
            PictureBox6.Hide();
            PictureBox14.Hide();

            // The tick pictures are hidden too, so a row with no name cannot be tapped to store
            // its number.
            PictureBox8.Hide();
            PictureBox9.Hide();
            PictureBox10.Hide();
            PictureBox11.Hide();
            PictureBox12.Hide();
            PictureBox13.Hide();

            // Each case shows rows 1 to count: the name button labelled from carrierN, its icon
            // and its tick picture. For example, count 2 labels ManilaButton1 and ManilaButton2
            // from carrier1 and carrier2 and shows PictureBox14, PictureBox2, PictureBox8 and
            // PictureBox9.
            switch (count)
            {
                case (1):
                    label = Conversions.ToString(myKey.GetValue("carrier1"));
                    ManilaButton1.Text = label;

                    ManilaButton1.Show();
                    PictureBox14.Show();

                    PictureBox8.Show();
                    break;

                case (2):
                    label = Conversions.ToString(myKey.GetValue("carrier1"));
                    ManilaButton1.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier2"));
                    ManilaButton2.Text = label;

                    ManilaButton1.Show();
                    ManilaButton2.Show();
                    PictureBox14.Show();
                    PictureBox2.Show();

                    PictureBox8.Show();
                    PictureBox9.Show();
                    break;

                case (3):
                    label = Conversions.ToString(myKey.GetValue("carrier1"));
                    ManilaButton1.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier2"));
                    ManilaButton2.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier3"));
                    ManilaButton3.Text = label;

                    ManilaButton1.Show();
                    ManilaButton2.Show();
                    ManilaButton3.Show();
                    PictureBox14.Show();
                    PictureBox2.Show();
                    PictureBox3.Show();

                    PictureBox8.Show();
                    PictureBox9.Show();
                    PictureBox10.Show();
                    break;

                case (4):
                    label = Conversions.ToString(myKey.GetValue("carrier1"));
                    ManilaButton1.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier2"));
                    ManilaButton2.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier3"));
                    ManilaButton3.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier4"));
                    ManilaButton4.Text = label;

                    ManilaButton1.Show();
                    ManilaButton2.Show();
                    ManilaButton3.Show();
                    ManilaButton4.Show();
                    PictureBox14.Show();
                    PictureBox2.Show();
                    PictureBox3.Show();
                    PictureBox4.Show();

                    PictureBox8.Show();
                    PictureBox9.Show();
                    PictureBox10.Show();
                    PictureBox11.Show();
                    break;

                case (5):
                    label = Conversions.ToString(myKey.GetValue("carrier1"));
                    ManilaButton1.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier2"));
                    ManilaButton2.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier3"));
                    ManilaButton3.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier4"));
                    ManilaButton4.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier5"));
                    ManilaButton5.Text = label;

                    ManilaButton1.Show();
                    ManilaButton2.Show();
                    ManilaButton3.Show();
                    ManilaButton4.Show();
                    ManilaButton5.Show();
                    PictureBox14.Show();
                    PictureBox2.Show();
                    PictureBox3.Show();
                    PictureBox4.Show();
                    PictureBox5.Show();

                    PictureBox8.Show();
                    PictureBox9.Show();
                    PictureBox10.Show();
                    PictureBox11.Show();
                    PictureBox12.Show();
                    break;

                case (6):
                    label = Conversions.ToString(myKey.GetValue("carrier1"));
                    ManilaButton1.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier2"));
                    ManilaButton2.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier3"));
                    ManilaButton3.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier4"));
                    ManilaButton4.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier5"));
                    ManilaButton5.Text = label;
                    label = Conversions.ToString(myKey.GetValue("carrier6"));
                    ManilaButton6.Text = label;

                    ManilaButton1.Show();
                    ManilaButton2.Show();
                    ManilaButton3.Show();
                    ManilaButton4.Show();
                    ManilaButton5.Show();
                    ManilaButton6.Show();
                    // This case lists the icons in a different order, but the same six icons
                    // become visible.
                    PictureBox2.Show();
                    PictureBox3.Show();
                    PictureBox4.Show();
                    PictureBox5.Show();
                    PictureBox6.Show();
                    PictureBox14.Show();

                    PictureBox8.Show();
                    PictureBox9.Show();
                    PictureBox10.Show();
                    PictureBox11.Show();
                    PictureBox12.Show();
                    PictureBox13.Show();
                    break;
            }

            // Closed after the last read, so the header and every carrier name come from one open
            // handle.
            myKey.Close();
        }

        /// <summary>
        /// Shows the project's default aboutme form on top without hiding or closing this one.
        /// </summary>
        private void MenuItem1_Click(System.Object sender, System.EventArgs e)
        {
            DaldaVex.My.MyProject.Forms.aboutme.Show();
        }

        /// <summary>
        /// Selecting row 1 redraws all six ticks: this one from checked.png and the rest, hidden
        /// ones included, from unchecked.png, so exactly one looks ticked. It then stores 1 in
        /// carrier for MenuItem2_Click. The bitmaps are loaded from \Windows on every tap.
        /// </summary>
        private void PictureBox8_Click_1(System.Object sender, System.EventArgs e)
        {
            PictureBox8.Image = new System.Drawing.Bitmap(@"\Windows\checked.png");
            PictureBox9.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox10.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox11.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox12.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox13.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");

            // The choice is written at once, so it survives closing the form and is what Commit
            // reads later.
            Microsoft.Win32.RegistryKey myKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\galtalio\Prov", true);

            myKey.SetValue("carrier", 1);
            myKey.Close();
        }

        /// <summary>
        /// Same as row 1, but ticks PictureBox9 and stores 2.
        /// </summary>
        private void PictureBox9_Click_1(System.Object sender, System.EventArgs e)
        {
            PictureBox9.Image = new System.Drawing.Bitmap(@"\Windows\checked.png");
            PictureBox8.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox10.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox11.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox12.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox13.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");

            Microsoft.Win32.RegistryKey myKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\galtalio\Prov", true);

            myKey.SetValue("carrier", 2);
            myKey.Close();
        }

        /// <summary>
        /// Same as row 1, but ticks PictureBox10 and stores 3.
        /// </summary>
        private void PictureBox10_Click_1(System.Object sender, System.EventArgs e)
        {
            PictureBox10.Image = new System.Drawing.Bitmap(@"\Windows\checked.png");
            PictureBox8.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox9.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox11.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox12.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox13.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");

            Microsoft.Win32.RegistryKey myKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\galtalio\Prov", true);

            myKey.SetValue("carrier", 3);
            myKey.Close();
        }

        /// <summary>
        /// Same as row 1, but ticks PictureBox11 and stores 4.
        /// </summary>
        private void PictureBox11_Click_1(System.Object sender, System.EventArgs e)
        {
            PictureBox11.Image = new System.Drawing.Bitmap(@"\Windows\checked.png");
            PictureBox8.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox9.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox10.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox12.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox13.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");

            Microsoft.Win32.RegistryKey myKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\galtalio\Prov", true);

            myKey.SetValue("carrier", 4);
            myKey.Close();
        }

        /// <summary>
        /// Same as row 1, but ticks PictureBox12 and stores 5.
        /// </summary>
        private void PictureBox12_Click_1(System.Object sender, System.EventArgs e)
        {
            PictureBox12.Image = new System.Drawing.Bitmap(@"\Windows\checked.png");
            PictureBox8.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox9.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox10.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox11.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox13.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");

            Microsoft.Win32.RegistryKey myKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\galtalio\Prov", true);

            myKey.SetValue("carrier", 5);
            myKey.Close();
        }

        /// <summary>
        /// Same as row 1, but ticks PictureBox13 and stores 6, the highest value MenuItem2_Click
        /// maps to a cab.
        /// </summary>
        private void PictureBox13_Click_1(System.Object sender, System.EventArgs e)
        {
            PictureBox13.Image = new System.Drawing.Bitmap(@"\Windows\checked.png");
            PictureBox8.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox9.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox10.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox11.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");
            PictureBox12.Image = new System.Drawing.Bitmap(@"\Windows\unchecked.png");

            Microsoft.Win32.RegistryKey myKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\galtalio\Prov", true);

            myKey.SetValue("carrier", 6);
            myKey.Close();
        }
    }
}
