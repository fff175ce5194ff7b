namespace VVM.Controls
{
    partial class RecipentRow
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecipentRow));
            this.btnContact = new System.Windows.Forms.PictureBox();
            this.btnDelete = new System.Windows.Forms.PictureBox();
            this.txtContact = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnContact
            // 
            this.btnContact.BackColor = System.Drawing.Color.Silver;
            this.btnContact.Image = ((System.Drawing.Image)(resources.GetObject("btnContact.Image")));
            this.btnContact.Location = new System.Drawing.Point(276, 6);
            this.btnContact.Name = "btnContact";
            this.btnContact.Size = new System.Drawing.Size(55, 41);
            this.btnContact.Click += new System.EventHandler(this.btnContact_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.BackColor = System.Drawing.Color.Silver;
            this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
            this.btnDelete.Location = new System.Drawing.Point(345, 6);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(55, 41);
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // txtContact
            // 
            this.txtContact.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.txtContact.Location = new System.Drawing.Point(0, 6);
            this.txtContact.Name = "txtContact";
            this.txtContact.Size = new System.Drawing.Size(261, 41);
            this.txtContact.TabIndex = 6;
            // 
            // RecipentRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Silver;
            this.Controls.Add(this.btnContact);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.txtContact);
            this.Name = "RecipentRow";
            this.Size = new System.Drawing.Size(400, 53);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox btnContact;
        private System.Windows.Forms.PictureBox btnDelete;
        private System.Windows.Forms.TextBox txtContact;
    }
}
