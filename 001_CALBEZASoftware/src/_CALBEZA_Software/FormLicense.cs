/*
 * Prompts for a license key. The caller fills LicenseKey and Message before showing the form, and
 * the Load handler puts them into the text box and label. After an OK result, the caller reads the
 * edited key back from LicenseKey.
 */
using System;
using System.Windows.Forms;

namespace _CALBEZA_Software
{
    public class FormLicense : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelMsg;
        private System.Windows.Forms.TextBox textBoxLicenseKey;
        private System.Windows.Forms.Label labelLicenseKey;

        public string LicenseKey  = "";
        public string Message     = "";

        public FormLicense()
        {
            InitializeComponent();
        }

        private void FormLicense_Load(object sender, EventArgs e)
        {
            textBoxLicenseKey.Text = LicenseKey;
            labelMsg.Text          = Message;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Only spaces are trimmed, not tabs or other whitespace, so " AB-12 " becomes "AB-12".
            // Cancel never writes LicenseKey, so the caller's value stays as it was.
            LicenseKey             = textBoxLicenseKey.Text.Trim(new char[] { ' ' });
            this.DialogResult      = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        // Windows code ...
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton and CancelButton make Enter click OK and Escape click Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLicense));
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelMsg = new System.Windows.Forms.Label();
            this.textBoxLicenseKey = new System.Windows.Forms.TextBox();
            this.labelLicenseKey = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(118, 102);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 0;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(199, 102);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelMsg
            // 
            this.labelMsg.Location = new System.Drawing.Point(12, 21);
            this.labelMsg.Name = "labelMsg";
            this.labelMsg.Size = new System.Drawing.Size(369, 23);
            this.labelMsg.TabIndex = 2;
            this.labelMsg.Text = "Your License Key";
            this.labelMsg.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // textBoxLicenseKey
            // 
            this.textBoxLicenseKey.Location = new System.Drawing.Point(64, 52);
            this.textBoxLicenseKey.Name = "textBoxLicenseKey";
            this.textBoxLicenseKey.Size = new System.Drawing.Size(265, 20);
            this.textBoxLicenseKey.TabIndex = 3;
            // 
            // labelLicenseKey
            // 
            this.labelLicenseKey.AutoSize = true;
            this.labelLicenseKey.Location = new System.Drawing.Point(30, 55);
            this.labelLicenseKey.Name = "labelLicenseKey";
            this.labelLicenseKey.Size = new System.Drawing.Size(28, 13);
            this.labelLicenseKey.TabIndex = 4;
            this.labelLicenseKey.Text = "Key:";
            // 
            // FormLicense
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(393, 137);
            this.Controls.Add(this.labelLicenseKey);
            this.Controls.Add(this.textBoxLicenseKey);
            this.Controls.Add(this.labelMsg);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLicense";
            this.ShowInTaskbar = false;
            this.Text = "CALBEZA Software License";
            this.Load += new System.EventHandler(this.FormLicense_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
