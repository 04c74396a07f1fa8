namespace _CALBEZA_Software
{
    partial class FormEditSetting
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditSetting));
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.textBoxKey = new System.Windows.Forms.TextBox();
            this.textBoxValue = new System.Windows.Forms.TextBox();
            this.comboBoxApps = new System.Windows.Forms.ComboBox();
            this.pictureBoxApp = new System.Windows.Forms.PictureBox();
            this.pictureBoxUser = new System.Windows.Forms.PictureBox();
            this.pictureBoxKey = new System.Windows.Forms.PictureBox();
            this.pictureBoxValue = new System.Windows.Forms.PictureBox();
            this.pictureBoxType = new System.Windows.Forms.PictureBox();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.comboBoxBoolean = new System.Windows.Forms.ComboBox();
            this.comboBoxEnum = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxApp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxKey)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxType)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonOk.BackgroundImage")));
            this.buttonOk.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonOk.Location = new System.Drawing.Point(424, 230);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(45, 41);
            this.buttonOk.TabIndex = 0;
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCancel.BackgroundImage")));
            this.buttonCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonCancel.Location = new System.Drawing.Point(475, 230);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(46, 41);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // textBoxUser
            // 
            this.textBoxUser.Location = new System.Drawing.Point(291, 33);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(178, 20);
            this.textBoxUser.TabIndex = 2;
            // 
            // textBoxKey
            // 
            this.textBoxKey.Location = new System.Drawing.Point(71, 112);
            this.textBoxKey.Name = "textBoxKey";
            this.textBoxKey.Size = new System.Drawing.Size(280, 20);
            this.textBoxKey.TabIndex = 3;
            // 
            // textBoxValue
            // 
            this.textBoxValue.Location = new System.Drawing.Point(71, 147);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(352, 20);
            this.textBoxValue.TabIndex = 4;
            // 
            // comboBoxApps
            // 
            this.comboBoxApps.FormattingEnabled = true;
            this.comboBoxApps.Location = new System.Drawing.Point(71, 33);
            this.comboBoxApps.Name = "comboBoxApps";
            this.comboBoxApps.Size = new System.Drawing.Size(178, 21);
            this.comboBoxApps.TabIndex = 5;
            // 
            // pictureBoxApp
            // 
            this.pictureBoxApp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxApp.BackgroundImage")));
            this.pictureBoxApp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxApp.Location = new System.Drawing.Point(45, 34);
            this.pictureBoxApp.Name = "pictureBoxApp";
            this.pictureBoxApp.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxApp.TabIndex = 16;
            this.pictureBoxApp.TabStop = false;
            // 
            // pictureBoxUser
            // 
            this.pictureBoxUser.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxUser.BackgroundImage")));
            this.pictureBoxUser.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxUser.Location = new System.Drawing.Point(265, 33);
            this.pictureBoxUser.Name = "pictureBoxUser";
            this.pictureBoxUser.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxUser.TabIndex = 15;
            this.pictureBoxUser.TabStop = false;
            // 
            // pictureBoxKey
            // 
            this.pictureBoxKey.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxKey.BackgroundImage")));
            this.pictureBoxKey.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxKey.Location = new System.Drawing.Point(45, 112);
            this.pictureBoxKey.Name = "pictureBoxKey";
            this.pictureBoxKey.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxKey.TabIndex = 14;
            this.pictureBoxKey.TabStop = false;
            // 
            // pictureBoxValue
            // 
            this.pictureBoxValue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxValue.BackgroundImage")));
            this.pictureBoxValue.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxValue.Location = new System.Drawing.Point(45, 147);
            this.pictureBoxValue.Name = "pictureBoxValue";
            this.pictureBoxValue.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxValue.TabIndex = 17;
            this.pictureBoxValue.TabStop = false;
            // 
            // pictureBoxType
            // 
            this.pictureBoxType.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxType.BackgroundImage")));
            this.pictureBoxType.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxType.Location = new System.Drawing.Point(45, 183);
            this.pictureBoxType.Name = "pictureBoxType";
            this.pictureBoxType.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxType.TabIndex = 18;
            this.pictureBoxType.TabStop = false;
            // 
            // comboBoxType
            // 
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.Location = new System.Drawing.Point(71, 183);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new System.Drawing.Size(178, 21);
            this.comboBoxType.TabIndex = 19;
            this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBoxType_SelectedIndexChanged);
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(429, 147);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(40, 23);
            this.buttonBrowse.TabIndex = 20;
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // comboBoxBoolean
            // 
            this.comboBoxBoolean.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBoolean.FormattingEnabled = true;
            this.comboBoxBoolean.Items.AddRange(new object[] {
            "True",
            "False"});
            this.comboBoxBoolean.Location = new System.Drawing.Point(71, 147);
            this.comboBoxBoolean.Name = "comboBoxBoolean";
            this.comboBoxBoolean.Size = new System.Drawing.Size(178, 21);
            this.comboBoxBoolean.TabIndex = 21;
            this.comboBoxBoolean.Visible = false;
            // 
            // comboBoxEnum
            // 
            this.comboBoxEnum.FormattingEnabled = true;
            this.comboBoxEnum.Items.AddRange(new object[] {
            "True",
            "False"});
            this.comboBoxEnum.Location = new System.Drawing.Point(71, 147);
            this.comboBoxEnum.Name = "comboBoxEnum";
            this.comboBoxEnum.Size = new System.Drawing.Size(178, 21);
            this.comboBoxEnum.TabIndex = 22;
            this.comboBoxEnum.Visible = false;
            // 
            // FormEditSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(533, 283);
            this.Controls.Add(this.comboBoxEnum);
            this.Controls.Add(this.comboBoxBoolean);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.comboBoxType);
            this.Controls.Add(this.pictureBoxType);
            this.Controls.Add(this.pictureBoxValue);
            this.Controls.Add(this.pictureBoxApp);
            this.Controls.Add(this.pictureBoxUser);
            this.Controls.Add(this.pictureBoxKey);
            this.Controls.Add(this.comboBoxApps);
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.textBoxKey);
            this.Controls.Add(this.textBoxUser);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEditSetting";
            this.ShowIcon = false;
            this.Text = "Edit";
            this.Load += new System.EventHandler(this.FormEditSetting_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxApp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxKey)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxType)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TextBox textBoxUser;
        private System.Windows.Forms.TextBox textBoxKey;
        private System.Windows.Forms.TextBox textBoxValue;
        private System.Windows.Forms.ComboBox comboBoxApps;
        private System.Windows.Forms.PictureBox pictureBoxApp;
        private System.Windows.Forms.PictureBox pictureBoxUser;
        private System.Windows.Forms.PictureBox pictureBoxKey;
        private System.Windows.Forms.PictureBox pictureBoxValue;
        private System.Windows.Forms.PictureBox pictureBoxType;
        private System.Windows.Forms.ComboBox comboBoxType;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.ComboBox comboBoxBoolean;
        private System.Windows.Forms.ComboBox comboBoxEnum;

    }
}
