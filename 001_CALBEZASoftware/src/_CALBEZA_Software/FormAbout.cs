/*
 * Shows an About dialog filled from public fields that the caller sets after construction and
 * before the form loads, because the Load handler copies Company, Product and Version into the
 * labels only once. When ShowLicenseInfo is true, the license panel shows Key, exactly one of the
 * valid or invalid icons depending on LicenseValid, and the features button only when Features is
 * non-empty. Otherwise the license panel and divider are hidden and the form shrinks. The features
 * button shows the Features text in a message box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _CALBEZA_Software
{
    public class FormAbout : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelAbout;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelProductName;
        private System.Windows.Forms.Label labelCompanyName;
        private System.Windows.Forms.PictureBox pictureBoxCompany;
        private System.Windows.Forms.Panel panelLicense;
        private System.Windows.Forms.Label labelKey;
        private System.Windows.Forms.Label txtKey;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label labelDivider;
        private System.Windows.Forms.PictureBox pictureBoxInvalid;
        private System.Windows.Forms.PictureBox pictureBoxValid;
        private System.Windows.Forms.Button buttonFeatures;

        public bool LicenseValid;
        public string Company  = "Company Name";
        public string Product  = "Product Name";
        public string Version  = "1.0.0.0";
        public bool ShowLicenseInfo = true;
        public string Key      = "";
        public string Features = "";

        public FormAbout()
        {
            InitializeComponent();
        }

        private void FormAbout_Load(object sender, EventArgs e)
        {
            labelCompanyName.Text = Company;
            labelProductName.Text = Product;
            labelVersion.Text     = Version;

            // Both status icons start hidden in InitializeComponent, so this branch turns on
            // exactly one of them.
            if (ShowLicenseInfo)
            {
                txtKey.Text      = Key;

                if (LicenseValid) pictureBoxValid.Visible   = true;
                else              pictureBoxInvalid.Visible = true;


                if (Features.Length > 0) buttonFeatures.Visible = true;
                else buttonFeatures.Visible = false;
            }
            else
            {
                labelDivider.Visible    = false;
                panelLicense.Visible    = false;
                // Integer division halves the outer height before adding 10: a form 314 pixels
                // tall becomes 314/2 + 10 = 167, which leaves mainly the upper panel once the
                // license panel is gone.
                this.Size               = new Size(this.Width, this.Height/2 + 10);
            }

        }

        private void txtFeatures_Click(object sender, EventArgs e)
        {

        }

        private void buttonFeatures_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show(Features, "License Features", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }


        // Windows code ...
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
            this.panelAbout = new System.Windows.Forms.Panel();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelProductName = new System.Windows.Forms.Label();
            this.labelCompanyName = new System.Windows.Forms.Label();
            this.pictureBoxCompany = new System.Windows.Forms.PictureBox();
            this.panelLicense = new System.Windows.Forms.Panel();
            this.pictureBoxInvalid = new System.Windows.Forms.PictureBox();
            this.pictureBoxValid = new System.Windows.Forms.PictureBox();
            this.labelKey = new System.Windows.Forms.Label();
            this.txtKey = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelDivider = new System.Windows.Forms.Label();
            this.buttonFeatures = new System.Windows.Forms.Button();
            this.panelAbout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCompany)).BeginInit();
            this.panelLicense.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInvalid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxValid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelAbout
            // 
            this.panelAbout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAbout.Controls.Add(this.labelVersion);
            this.panelAbout.Controls.Add(this.labelProductName);
            this.panelAbout.Controls.Add(this.labelCompanyName);
            this.panelAbout.Controls.Add(this.pictureBoxCompany);
            this.panelAbout.Location = new System.Drawing.Point(12, 12);
            this.panelAbout.Name = "panelAbout";
            this.panelAbout.Size = new System.Drawing.Size(440, 110);
            this.panelAbout.TabIndex = 0;
            // 
            // labelVersion
            // 
            this.labelVersion.ForeColor = System.Drawing.Color.DimGray;
            this.labelVersion.Location = new System.Drawing.Point(78, 79);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(320, 23);
            this.labelVersion.TabIndex = 3;
            this.labelVersion.Text = "1.0.0.0";
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelProductName
            // 
            this.labelProductName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelProductName.Location = new System.Drawing.Point(78, 37);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new System.Drawing.Size(320, 23);
            this.labelProductName.TabIndex = 2;
            this.labelProductName.Text = "Product Name";
            this.labelProductName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelCompanyName
            // 
            this.labelCompanyName.Location = new System.Drawing.Point(78, 14);
            this.labelCompanyName.Name = "labelCompanyName";
            this.labelCompanyName.Size = new System.Drawing.Size(320, 23);
            this.labelCompanyName.TabIndex = 1;
            this.labelCompanyName.Text = "CALBEZA Software Solutions Inc.";
            this.labelCompanyName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBoxCompany
            // 
            this.pictureBoxCompany.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxCompany.BackgroundImage")));
            this.pictureBoxCompany.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxCompany.InitialImage = null;
            this.pictureBoxCompany.Location = new System.Drawing.Point(0, 26);
            this.pictureBoxCompany.Name = "pictureBoxCompany";
            this.pictureBoxCompany.Size = new System.Drawing.Size(54, 54);
            this.pictureBoxCompany.TabIndex = 0;
            this.pictureBoxCompany.TabStop = false;
            // 
            // panelLicense
            // 
            this.panelLicense.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelLicense.Controls.Add(this.buttonFeatures);
            this.panelLicense.Controls.Add(this.pictureBoxInvalid);
            this.panelLicense.Controls.Add(this.pictureBoxValid);
            this.panelLicense.Controls.Add(this.labelKey);
            this.panelLicense.Controls.Add(this.txtKey);
            this.panelLicense.Controls.Add(this.pictureBox1);
            this.panelLicense.Location = new System.Drawing.Point(12, 144);
            this.panelLicense.Name = "panelLicense";
            this.panelLicense.Size = new System.Drawing.Size(440, 119);
            this.panelLicense.TabIndex = 1;
            // 
            // pictureBoxInvalid
            // 
            this.pictureBoxInvalid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxInvalid.BackgroundImage")));
            this.pictureBoxInvalid.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxInvalid.Location = new System.Drawing.Point(122, 72);
            this.pictureBoxInvalid.Name = "pictureBoxInvalid";
            this.pictureBoxInvalid.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxInvalid.TabIndex = 8;
            this.pictureBoxInvalid.TabStop = false;
            this.pictureBoxInvalid.Visible = false;
            // 
            // pictureBoxValid
            // 
            this.pictureBoxValid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxValid.BackgroundImage")));
            this.pictureBoxValid.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxValid.Location = new System.Drawing.Point(98, 72);
            this.pictureBoxValid.Name = "pictureBoxValid";
            this.pictureBoxValid.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxValid.TabIndex = 7;
            this.pictureBoxValid.TabStop = false;
            this.pictureBoxValid.Visible = false;
            // 
            // labelKey
            // 
            this.labelKey.AutoSize = true;
            this.labelKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelKey.Location = new System.Drawing.Point(94, 33);
            this.labelKey.Name = "labelKey";
            this.labelKey.Size = new System.Drawing.Size(32, 13);
            this.labelKey.TabIndex = 5;
            this.labelKey.Text = "Key:";
            // 
            // txtKey
            // 
            this.txtKey.Location = new System.Drawing.Point(94, 46);
            this.txtKey.Name = "txtKey";
            this.txtKey.Size = new System.Drawing.Size(214, 23);
            this.txtKey.TabIndex = 4;
            this.txtKey.Text = "xxx-xxxx-xxxxx-xxxx";
            this.txtKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(3, 36);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(54, 54);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // labelDivider
            // 
            this.labelDivider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDivider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelDivider.Location = new System.Drawing.Point(12, 133);
            this.labelDivider.Name = "labelDivider";
            this.labelDivider.Size = new System.Drawing.Size(440, 2);
            this.labelDivider.TabIndex = 2;
            // 
            // buttonFeatures
            // 
            this.buttonFeatures.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonFeatures.BackgroundImage")));
            this.buttonFeatures.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonFeatures.Location = new System.Drawing.Point(384, 46);
            this.buttonFeatures.Name = "buttonFeatures";
            this.buttonFeatures.Size = new System.Drawing.Size(33, 35);
            this.buttonFeatures.TabIndex = 9;
            this.buttonFeatures.UseVisualStyleBackColor = true;
            this.buttonFeatures.Click += new System.EventHandler(this.buttonFeatures_Click);
            // 
            // FormAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 275);
            this.Controls.Add(this.labelDivider);
            this.Controls.Add(this.panelLicense);
            this.Controls.Add(this.panelAbout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About";
            this.Load += new System.EventHandler(this.FormAbout_Load);
            this.panelAbout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCompany)).EndInit();
            this.panelLicense.ResumeLayout(false);
            this.panelLicense.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInvalid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxValid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
