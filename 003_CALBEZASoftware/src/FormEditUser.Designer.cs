namespace _CALBEZA_Software
{
    partial class FormEditUser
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
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageId = new System.Windows.Forms.TabPage();
            this.checkBoxEnabled = new System.Windows.Forms.CheckBox();
            this.textBoxEmail = new System.Windows.Forms.TextBox();
            this.labelEmail = new System.Windows.Forms.Label();
            this.textBoxFacility = new System.Windows.Forms.TextBox();
            this.labelFacility = new System.Windows.Forms.Label();
            this.textBoxLastName = new System.Windows.Forms.TextBox();
            this.labelLastName = new System.Windows.Forms.Label();
            this.textBoxFirstName = new System.Windows.Forms.TextBox();
            this.labelFirstName = new System.Windows.Forms.Label();
            this.textBoxPin = new System.Windows.Forms.TextBox();
            this.labelPin = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxUserId = new System.Windows.Forms.TextBox();
            this.labelUserId = new System.Windows.Forms.Label();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.labelUsername = new System.Windows.Forms.Label();
            this.tabPageAuthor = new System.Windows.Forms.TabPage();
            this.numericUpDownAuthorFfwdSecs = new System.Windows.Forms.NumericUpDown();
            this.labelAuthorFfwdSecs = new System.Windows.Forms.Label();
            this.numericUpDownAuthorRewSecs = new System.Windows.Forms.NumericUpDown();
            this.labelAuthorRewSecs = new System.Windows.Forms.Label();
            this.textBoxAuthorSaveFolder = new System.Windows.Forms.TextBox();
            this.labelAuthorSaveFolder = new System.Windows.Forms.Label();
            this.textBoxAuthorMetadataList = new System.Windows.Forms.TextBox();
            this.labelAuthorMetadataList = new System.Windows.Forms.Label();
            this.textBoxAuthorLanguageCode = new System.Windows.Forms.TextBox();
            this.labelLanguage = new System.Windows.Forms.Label();
            this.numericUpDownAuthorSaveStage = new System.Windows.Forms.NumericUpDown();
            this.comboBoxAuthorSaveStatus = new System.Windows.Forms.ComboBox();
            this.labelSaveStage = new System.Windows.Forms.Label();
            this.labelSaveStatus = new System.Windows.Forms.Label();
            this.checkBoxAuthorRoleEnabled = new System.Windows.Forms.CheckBox();
            this.tabPageTran = new System.Windows.Forms.TabPage();
            this.numericUpDownTranSaveStage = new System.Windows.Forms.NumericUpDown();
            this.comboBoxTranSaveStatus = new System.Windows.Forms.ComboBox();
            this.labelTranSaveStage = new System.Windows.Forms.Label();
            this.labelTranSaveStatus = new System.Windows.Forms.Label();
            this.checkBoxTranRoleEnabled = new System.Windows.Forms.CheckBox();
            this.tabPageAdmin = new System.Windows.Forms.TabPage();
            this.checkBoxAdminRoleEnabled = new System.Windows.Forms.CheckBox();
            this.tabPageOther = new System.Windows.Forms.TabPage();
            this.comboBoxAuthorDescriptorType = new System.Windows.Forms.ComboBox();
            this.labelAuthorDescriptorType = new System.Windows.Forms.Label();
            this.textBoxToneMapName = new System.Windows.Forms.TextBox();
            this.labelToneMapName = new System.Windows.Forms.Label();
            this.numericUpDownPriorityHigh = new System.Windows.Forms.NumericUpDown();
            this.labelPriorityHigh = new System.Windows.Forms.Label();
            this.numericUpDownPriorityNormal = new System.Windows.Forms.NumericUpDown();
            this.labelPriorityNormal = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabPageId.SuspendLayout();
            this.tabPageAuthor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAuthorFfwdSecs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAuthorRewSecs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAuthorSaveStage)).BeginInit();
            this.tabPageTran.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTranSaveStage)).BeginInit();
            this.tabPageAdmin.SuspendLayout();
            this.tabPageOther.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPriorityHigh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPriorityNormal)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(323, 226);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 0;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(404, 226);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageId);
            this.tabControl1.Controls.Add(this.tabPageAuthor);
            this.tabControl1.Controls.Add(this.tabPageTran);
            this.tabControl1.Controls.Add(this.tabPageAdmin);
            this.tabControl1.Controls.Add(this.tabPageOther);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(779, 208);
            this.tabControl1.TabIndex = 2;
            // 
            // tabPageId
            // 
            this.tabPageId.Controls.Add(this.checkBoxEnabled);
            this.tabPageId.Controls.Add(this.textBoxEmail);
            this.tabPageId.Controls.Add(this.labelEmail);
            this.tabPageId.Controls.Add(this.textBoxFacility);
            this.tabPageId.Controls.Add(this.labelFacility);
            this.tabPageId.Controls.Add(this.textBoxLastName);
            this.tabPageId.Controls.Add(this.labelLastName);
            this.tabPageId.Controls.Add(this.textBoxFirstName);
            this.tabPageId.Controls.Add(this.labelFirstName);
            this.tabPageId.Controls.Add(this.textBoxPin);
            this.tabPageId.Controls.Add(this.labelPin);
            this.tabPageId.Controls.Add(this.textBoxPassword);
            this.tabPageId.Controls.Add(this.labelPassword);
            this.tabPageId.Controls.Add(this.textBoxUserId);
            this.tabPageId.Controls.Add(this.labelUserId);
            this.tabPageId.Controls.Add(this.textBoxUsername);
            this.tabPageId.Controls.Add(this.labelUsername);
            this.tabPageId.Location = new System.Drawing.Point(4, 22);
            this.tabPageId.Name = "tabPageId";
            this.tabPageId.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageId.Size = new System.Drawing.Size(771, 182);
            this.tabPageId.TabIndex = 0;
            this.tabPageId.Text = "Identification";
            this.tabPageId.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnabled
            // 
            this.checkBoxEnabled.AutoSize = true;
            this.checkBoxEnabled.Location = new System.Drawing.Point(108, 22);
            this.checkBoxEnabled.Name = "checkBoxEnabled";
            this.checkBoxEnabled.Size = new System.Drawing.Size(65, 17);
            this.checkBoxEnabled.TabIndex = 16;
            this.checkBoxEnabled.Text = "Enabled";
            this.checkBoxEnabled.UseVisualStyleBackColor = true;
            // 
            // textBoxEmail
            // 
            this.textBoxEmail.Location = new System.Drawing.Point(444, 142);
            this.textBoxEmail.Name = "textBoxEmail";
            this.textBoxEmail.Size = new System.Drawing.Size(310, 20);
            this.textBoxEmail.TabIndex = 15;
            // 
            // labelEmail
            // 
            this.labelEmail.AutoSize = true;
            this.labelEmail.Location = new System.Drawing.Point(403, 145);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Size = new System.Drawing.Size(35, 13);
            this.labelEmail.TabIndex = 14;
            this.labelEmail.Text = "Email:";
            // 
            // textBoxFacility
            // 
            this.textBoxFacility.Location = new System.Drawing.Point(444, 116);
            this.textBoxFacility.Name = "textBoxFacility";
            this.textBoxFacility.Size = new System.Drawing.Size(121, 20);
            this.textBoxFacility.TabIndex = 13;
            // 
            // labelFacility
            // 
            this.labelFacility.AutoSize = true;
            this.labelFacility.Location = new System.Drawing.Point(396, 119);
            this.labelFacility.Name = "labelFacility";
            this.labelFacility.Size = new System.Drawing.Size(42, 13);
            this.labelFacility.TabIndex = 12;
            this.labelFacility.Text = "Facility:";
            // 
            // textBoxLastName
            // 
            this.textBoxLastName.Location = new System.Drawing.Point(108, 142);
            this.textBoxLastName.Name = "textBoxLastName";
            this.textBoxLastName.Size = new System.Drawing.Size(121, 20);
            this.textBoxLastName.TabIndex = 11;
            // 
            // labelLastName
            // 
            this.labelLastName.AutoSize = true;
            this.labelLastName.Location = new System.Drawing.Point(41, 145);
            this.labelLastName.Name = "labelLastName";
            this.labelLastName.Size = new System.Drawing.Size(61, 13);
            this.labelLastName.TabIndex = 10;
            this.labelLastName.Text = "Last Name:";
            // 
            // textBoxFirstName
            // 
            this.textBoxFirstName.Location = new System.Drawing.Point(108, 116);
            this.textBoxFirstName.Name = "textBoxFirstName";
            this.textBoxFirstName.Size = new System.Drawing.Size(121, 20);
            this.textBoxFirstName.TabIndex = 9;
            // 
            // labelFirstName
            // 
            this.labelFirstName.AutoSize = true;
            this.labelFirstName.Location = new System.Drawing.Point(42, 119);
            this.labelFirstName.Name = "labelFirstName";
            this.labelFirstName.Size = new System.Drawing.Size(60, 13);
            this.labelFirstName.TabIndex = 8;
            this.labelFirstName.Text = "First Name:";
            // 
            // textBoxPin
            // 
            this.textBoxPin.Location = new System.Drawing.Point(444, 71);
            this.textBoxPin.Name = "textBoxPin";
            this.textBoxPin.Size = new System.Drawing.Size(121, 20);
            this.textBoxPin.TabIndex = 7;
            // 
            // labelPin
            // 
            this.labelPin.AutoSize = true;
            this.labelPin.Location = new System.Drawing.Point(408, 74);
            this.labelPin.Name = "labelPin";
            this.labelPin.Size = new System.Drawing.Size(28, 13);
            this.labelPin.TabIndex = 6;
            this.labelPin.Text = "PIN:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(444, 45);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(178, 20);
            this.textBoxPassword.TabIndex = 5;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(382, 48);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(56, 13);
            this.labelPassword.TabIndex = 4;
            this.labelPassword.Text = "Password:";
            // 
            // textBoxUserId
            // 
            this.textBoxUserId.Location = new System.Drawing.Point(108, 71);
            this.textBoxUserId.Name = "textBoxUserId";
            this.textBoxUserId.Size = new System.Drawing.Size(121, 20);
            this.textBoxUserId.TabIndex = 3;
            // 
            // labelUserId
            // 
            this.labelUserId.AutoSize = true;
            this.labelUserId.Location = new System.Drawing.Point(56, 74);
            this.labelUserId.Name = "labelUserId";
            this.labelUserId.Size = new System.Drawing.Size(46, 13);
            this.labelUserId.TabIndex = 2;
            this.labelUserId.Text = "User ID:";
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new System.Drawing.Point(108, 45);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(178, 20);
            this.textBoxUsername.TabIndex = 1;
            // 
            // labelUsername
            // 
            this.labelUsername.AutoSize = true;
            this.labelUsername.Location = new System.Drawing.Point(44, 48);
            this.labelUsername.Name = "labelUsername";
            this.labelUsername.Size = new System.Drawing.Size(58, 13);
            this.labelUsername.TabIndex = 0;
            this.labelUsername.Text = "Username:";
            // 
            // tabPageAuthor
            // 
            this.tabPageAuthor.Controls.Add(this.numericUpDownAuthorFfwdSecs);
            this.tabPageAuthor.Controls.Add(this.labelAuthorFfwdSecs);
            this.tabPageAuthor.Controls.Add(this.numericUpDownAuthorRewSecs);
            this.tabPageAuthor.Controls.Add(this.labelAuthorRewSecs);
            this.tabPageAuthor.Controls.Add(this.textBoxAuthorSaveFolder);
            this.tabPageAuthor.Controls.Add(this.labelAuthorSaveFolder);
            this.tabPageAuthor.Controls.Add(this.textBoxAuthorMetadataList);
            this.tabPageAuthor.Controls.Add(this.labelAuthorMetadataList);
            this.tabPageAuthor.Controls.Add(this.textBoxAuthorLanguageCode);
            this.tabPageAuthor.Controls.Add(this.labelLanguage);
            this.tabPageAuthor.Controls.Add(this.numericUpDownAuthorSaveStage);
            this.tabPageAuthor.Controls.Add(this.comboBoxAuthorSaveStatus);
            this.tabPageAuthor.Controls.Add(this.labelSaveStage);
            this.tabPageAuthor.Controls.Add(this.labelSaveStatus);
            this.tabPageAuthor.Controls.Add(this.checkBoxAuthorRoleEnabled);
            this.tabPageAuthor.Location = new System.Drawing.Point(4, 22);
            this.tabPageAuthor.Name = "tabPageAuthor";
            this.tabPageAuthor.Size = new System.Drawing.Size(771, 182);
            this.tabPageAuthor.TabIndex = 2;
            this.tabPageAuthor.Text = "Author";
            this.tabPageAuthor.UseVisualStyleBackColor = true;
            // 
            // numericUpDownAuthorFfwdSecs
            // 
            this.numericUpDownAuthorFfwdSecs.Location = new System.Drawing.Point(286, 133);
            this.numericUpDownAuthorFfwdSecs.Name = "numericUpDownAuthorFfwdSecs";
            this.numericUpDownAuthorFfwdSecs.Size = new System.Drawing.Size(59, 20);
            this.numericUpDownAuthorFfwdSecs.TabIndex = 15;
            // 
            // labelAuthorFfwdSecs
            // 
            this.labelAuthorFfwdSecs.AutoSize = true;
            this.labelAuthorFfwdSecs.Location = new System.Drawing.Point(233, 135);
            this.labelAuthorFfwdSecs.Name = "labelAuthorFfwdSecs";
            this.labelAuthorFfwdSecs.Size = new System.Drawing.Size(47, 13);
            this.labelAuthorFfwdSecs.TabIndex = 14;
            this.labelAuthorFfwdSecs.Text = "Ffwd (s):";
            // 
            // numericUpDownAuthorRewSecs
            // 
            this.numericUpDownAuthorRewSecs.Location = new System.Drawing.Point(135, 133);
            this.numericUpDownAuthorRewSecs.Name = "numericUpDownAuthorRewSecs";
            this.numericUpDownAuthorRewSecs.Size = new System.Drawing.Size(59, 20);
            this.numericUpDownAuthorRewSecs.TabIndex = 13;
            // 
            // labelAuthorRewSecs
            // 
            this.labelAuthorRewSecs.AutoSize = true;
            this.labelAuthorRewSecs.Location = new System.Drawing.Point(84, 135);
            this.labelAuthorRewSecs.Name = "labelAuthorRewSecs";
            this.labelAuthorRewSecs.Size = new System.Drawing.Size(46, 13);
            this.labelAuthorRewSecs.TabIndex = 12;
            this.labelAuthorRewSecs.Text = "Rew (s):";
            // 
            // textBoxAuthorSaveFolder
            // 
            this.textBoxAuthorSaveFolder.Location = new System.Drawing.Point(136, 104);
            this.textBoxAuthorSaveFolder.Name = "textBoxAuthorSaveFolder";
            this.textBoxAuthorSaveFolder.Size = new System.Drawing.Size(521, 20);
            this.textBoxAuthorSaveFolder.TabIndex = 11;
            // 
            // labelAuthorSaveFolder
            // 
            this.labelAuthorSaveFolder.AutoSize = true;
            this.labelAuthorSaveFolder.Location = new System.Drawing.Point(61, 107);
            this.labelAuthorSaveFolder.Name = "labelAuthorSaveFolder";
            this.labelAuthorSaveFolder.Size = new System.Drawing.Size(67, 13);
            this.labelAuthorSaveFolder.TabIndex = 10;
            this.labelAuthorSaveFolder.Text = "Save Folder:";
            // 
            // textBoxAuthorMetadataList
            // 
            this.textBoxAuthorMetadataList.Location = new System.Drawing.Point(388, 51);
            this.textBoxAuthorMetadataList.Name = "textBoxAuthorMetadataList";
            this.textBoxAuthorMetadataList.Size = new System.Drawing.Size(143, 20);
            this.textBoxAuthorMetadataList.TabIndex = 9;
            // 
            // labelAuthorMetadataList
            // 
            this.labelAuthorMetadataList.AutoSize = true;
            this.labelAuthorMetadataList.Location = new System.Drawing.Point(308, 54);
            this.labelAuthorMetadataList.Name = "labelAuthorMetadataList";
            this.labelAuthorMetadataList.Size = new System.Drawing.Size(74, 13);
            this.labelAuthorMetadataList.TabIndex = 8;
            this.labelAuthorMetadataList.Text = "Metadata List:";
            // 
            // textBoxAuthorLanguageCode
            // 
            this.textBoxAuthorLanguageCode.Location = new System.Drawing.Point(388, 77);
            this.textBoxAuthorLanguageCode.Name = "textBoxAuthorLanguageCode";
            this.textBoxAuthorLanguageCode.Size = new System.Drawing.Size(100, 20);
            this.textBoxAuthorLanguageCode.TabIndex = 7;
            // 
            // labelLanguage
            // 
            this.labelLanguage.AutoSize = true;
            this.labelLanguage.Location = new System.Drawing.Point(296, 80);
            this.labelLanguage.Name = "labelLanguage";
            this.labelLanguage.Size = new System.Drawing.Size(86, 13);
            this.labelLanguage.TabIndex = 6;
            this.labelLanguage.Text = "Language Code:";
            // 
            // numericUpDownAuthorSaveStage
            // 
            this.numericUpDownAuthorSaveStage.Location = new System.Drawing.Point(136, 78);
            this.numericUpDownAuthorSaveStage.Name = "numericUpDownAuthorSaveStage";
            this.numericUpDownAuthorSaveStage.Size = new System.Drawing.Size(58, 20);
            this.numericUpDownAuthorSaveStage.TabIndex = 5;
            // 
            // comboBoxAuthorSaveStatus
            // 
            this.comboBoxAuthorSaveStatus.FormattingEnabled = true;
            this.comboBoxAuthorSaveStatus.Location = new System.Drawing.Point(135, 51);
            this.comboBoxAuthorSaveStatus.Name = "comboBoxAuthorSaveStatus";
            this.comboBoxAuthorSaveStatus.Size = new System.Drawing.Size(121, 21);
            this.comboBoxAuthorSaveStatus.TabIndex = 4;
            // 
            // labelSaveStage
            // 
            this.labelSaveStage.AutoSize = true;
            this.labelSaveStage.Location = new System.Drawing.Point(64, 80);
            this.labelSaveStage.Name = "labelSaveStage";
            this.labelSaveStage.Size = new System.Drawing.Size(66, 13);
            this.labelSaveStage.TabIndex = 3;
            this.labelSaveStage.Text = "Save Stage:";
            // 
            // labelSaveStatus
            // 
            this.labelSaveStatus.AutoSize = true;
            this.labelSaveStatus.Location = new System.Drawing.Point(61, 54);
            this.labelSaveStatus.Name = "labelSaveStatus";
            this.labelSaveStatus.Size = new System.Drawing.Size(68, 13);
            this.labelSaveStatus.TabIndex = 2;
            this.labelSaveStatus.Text = "Save Status:";
            // 
            // checkBoxAuthorRoleEnabled
            // 
            this.checkBoxAuthorRoleEnabled.AutoSize = true;
            this.checkBoxAuthorRoleEnabled.Location = new System.Drawing.Point(26, 20);
            this.checkBoxAuthorRoleEnabled.Name = "checkBoxAuthorRoleEnabled";
            this.checkBoxAuthorRoleEnabled.Size = new System.Drawing.Size(90, 17);
            this.checkBoxAuthorRoleEnabled.TabIndex = 0;
            this.checkBoxAuthorRoleEnabled.Text = "Role Enabled";
            this.checkBoxAuthorRoleEnabled.UseVisualStyleBackColor = true;
            // 
            // tabPageTran
            // 
            this.tabPageTran.Controls.Add(this.numericUpDownTranSaveStage);
            this.tabPageTran.Controls.Add(this.comboBoxTranSaveStatus);
            this.tabPageTran.Controls.Add(this.labelTranSaveStage);
            this.tabPageTran.Controls.Add(this.labelTranSaveStatus);
            this.tabPageTran.Controls.Add(this.checkBoxTranRoleEnabled);
            this.tabPageTran.Location = new System.Drawing.Point(4, 22);
            this.tabPageTran.Name = "tabPageTran";
            this.tabPageTran.Size = new System.Drawing.Size(771, 182);
            this.tabPageTran.TabIndex = 3;
            this.tabPageTran.Text = "Tran/Editor";
            this.tabPageTran.UseVisualStyleBackColor = true;
            // 
            // numericUpDownTranSaveStage
            // 
            this.numericUpDownTranSaveStage.Location = new System.Drawing.Point(137, 85);
            this.numericUpDownTranSaveStage.Name = "numericUpDownTranSaveStage";
            this.numericUpDownTranSaveStage.Size = new System.Drawing.Size(58, 20);
            this.numericUpDownTranSaveStage.TabIndex = 9;
            // 
            // comboBoxTranSaveStatus
            // 
            this.comboBoxTranSaveStatus.FormattingEnabled = true;
            this.comboBoxTranSaveStatus.Location = new System.Drawing.Point(136, 58);
            this.comboBoxTranSaveStatus.Name = "comboBoxTranSaveStatus";
            this.comboBoxTranSaveStatus.Size = new System.Drawing.Size(121, 21);
            this.comboBoxTranSaveStatus.TabIndex = 8;
            // 
            // labelTranSaveStage
            // 
            this.labelTranSaveStage.AutoSize = true;
            this.labelTranSaveStage.Location = new System.Drawing.Point(65, 87);
            this.labelTranSaveStage.Name = "labelTranSaveStage";
            this.labelTranSaveStage.Size = new System.Drawing.Size(66, 13);
            this.labelTranSaveStage.TabIndex = 7;
            this.labelTranSaveStage.Text = "Save Stage:";
            // 
            // labelTranSaveStatus
            // 
            this.labelTranSaveStatus.AutoSize = true;
            this.labelTranSaveStatus.Location = new System.Drawing.Point(65, 61);
            this.labelTranSaveStatus.Name = "labelTranSaveStatus";
            this.labelTranSaveStatus.Size = new System.Drawing.Size(68, 13);
            this.labelTranSaveStatus.TabIndex = 6;
            this.labelTranSaveStatus.Text = "Save Status:";
            // 
            // checkBoxTranRoleEnabled
            // 
            this.checkBoxTranRoleEnabled.AutoSize = true;
            this.checkBoxTranRoleEnabled.Location = new System.Drawing.Point(25, 21);
            this.checkBoxTranRoleEnabled.Name = "checkBoxTranRoleEnabled";
            this.checkBoxTranRoleEnabled.Size = new System.Drawing.Size(90, 17);
            this.checkBoxTranRoleEnabled.TabIndex = 2;
            this.checkBoxTranRoleEnabled.Text = "Role Enabled";
            this.checkBoxTranRoleEnabled.UseVisualStyleBackColor = true;
            // 
            // tabPageAdmin
            // 
            this.tabPageAdmin.Controls.Add(this.checkBoxAdminRoleEnabled);
            this.tabPageAdmin.Location = new System.Drawing.Point(4, 22);
            this.tabPageAdmin.Name = "tabPageAdmin";
            this.tabPageAdmin.Size = new System.Drawing.Size(771, 182);
            this.tabPageAdmin.TabIndex = 4;
            this.tabPageAdmin.Text = "Admin";
            this.tabPageAdmin.UseVisualStyleBackColor = true;
            // 
            // checkBoxAdminRoleEnabled
            // 
            this.checkBoxAdminRoleEnabled.AutoSize = true;
            this.checkBoxAdminRoleEnabled.Location = new System.Drawing.Point(26, 21);
            this.checkBoxAdminRoleEnabled.Name = "checkBoxAdminRoleEnabled";
            this.checkBoxAdminRoleEnabled.Size = new System.Drawing.Size(90, 17);
            this.checkBoxAdminRoleEnabled.TabIndex = 3;
            this.checkBoxAdminRoleEnabled.Text = "Role Enabled";
            this.checkBoxAdminRoleEnabled.UseVisualStyleBackColor = true;
            // 
            // tabPageOther
            // 
            this.tabPageOther.Controls.Add(this.comboBoxAuthorDescriptorType);
            this.tabPageOther.Controls.Add(this.labelAuthorDescriptorType);
            this.tabPageOther.Controls.Add(this.textBoxToneMapName);
            this.tabPageOther.Controls.Add(this.labelToneMapName);
            this.tabPageOther.Controls.Add(this.numericUpDownPriorityHigh);
            this.tabPageOther.Controls.Add(this.labelPriorityHigh);
            this.tabPageOther.Controls.Add(this.numericUpDownPriorityNormal);
            this.tabPageOther.Controls.Add(this.labelPriorityNormal);
            this.tabPageOther.Location = new System.Drawing.Point(4, 22);
            this.tabPageOther.Name = "tabPageOther";
            this.tabPageOther.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageOther.Size = new System.Drawing.Size(771, 182);
            this.tabPageOther.TabIndex = 1;
            this.tabPageOther.Text = "Other";
            this.tabPageOther.UseVisualStyleBackColor = true;
            // 
            // comboBoxAuthorDescriptorType
            // 
            this.comboBoxAuthorDescriptorType.FormattingEnabled = true;
            this.comboBoxAuthorDescriptorType.Location = new System.Drawing.Point(161, 120);
            this.comboBoxAuthorDescriptorType.Name = "comboBoxAuthorDescriptorType";
            this.comboBoxAuthorDescriptorType.Size = new System.Drawing.Size(147, 21);
            this.comboBoxAuthorDescriptorType.TabIndex = 7;
            // 
            // labelAuthorDescriptorType
            // 
            this.labelAuthorDescriptorType.AutoSize = true;
            this.labelAuthorDescriptorType.Location = new System.Drawing.Point(65, 122);
            this.labelAuthorDescriptorType.Name = "labelAuthorDescriptorType";
            this.labelAuthorDescriptorType.Size = new System.Drawing.Size(85, 13);
            this.labelAuthorDescriptorType.TabIndex = 6;
            this.labelAuthorDescriptorType.Text = "Descriptor Type:";
            // 
            // textBoxToneMapName
            // 
            this.textBoxToneMapName.Location = new System.Drawing.Point(161, 94);
            this.textBoxToneMapName.Name = "textBoxToneMapName";
            this.textBoxToneMapName.Size = new System.Drawing.Size(147, 20);
            this.textBoxToneMapName.TabIndex = 5;
            // 
            // labelToneMapName
            // 
            this.labelToneMapName.AutoSize = true;
            this.labelToneMapName.Location = new System.Drawing.Point(65, 97);
            this.labelToneMapName.Name = "labelToneMapName";
            this.labelToneMapName.Size = new System.Drawing.Size(90, 13);
            this.labelToneMapName.TabIndex = 4;
            this.labelToneMapName.Text = "Tone Map Name:";
            // 
            // numericUpDownPriorityHigh
            // 
            this.numericUpDownPriorityHigh.Location = new System.Drawing.Point(161, 68);
            this.numericUpDownPriorityHigh.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.numericUpDownPriorityHigh.Name = "numericUpDownPriorityHigh";
            this.numericUpDownPriorityHigh.Size = new System.Drawing.Size(63, 20);
            this.numericUpDownPriorityHigh.TabIndex = 3;
            // 
            // labelPriorityHigh
            // 
            this.labelPriorityHigh.AutoSize = true;
            this.labelPriorityHigh.Location = new System.Drawing.Point(83, 70);
            this.labelPriorityHigh.Name = "labelPriorityHigh";
            this.labelPriorityHigh.Size = new System.Drawing.Size(72, 13);
            this.labelPriorityHigh.TabIndex = 2;
            this.labelPriorityHigh.Text = "Priority (High):";
            // 
            // numericUpDownPriorityNormal
            // 
            this.numericUpDownPriorityNormal.Location = new System.Drawing.Point(161, 42);
            this.numericUpDownPriorityNormal.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.numericUpDownPriorityNormal.Name = "numericUpDownPriorityNormal";
            this.numericUpDownPriorityNormal.Size = new System.Drawing.Size(63, 20);
            this.numericUpDownPriorityNormal.TabIndex = 1;
            // 
            // labelPriorityNormal
            // 
            this.labelPriorityNormal.AutoSize = true;
            this.labelPriorityNormal.Location = new System.Drawing.Point(72, 44);
            this.labelPriorityNormal.Name = "labelPriorityNormal";
            this.labelPriorityNormal.Size = new System.Drawing.Size(83, 13);
            this.labelPriorityNormal.TabIndex = 0;
            this.labelPriorityNormal.Text = "Priority (Normal):";
            // 
            // FormEditUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(803, 261);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEditUser";
            this.ShowIcon = false;
            this.Text = "Edit User";
            this.Load += new System.EventHandler(this.FormEditUser_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPageId.ResumeLayout(false);
            this.tabPageId.PerformLayout();
            this.tabPageAuthor.ResumeLayout(false);
            this.tabPageAuthor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAuthorFfwdSecs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAuthorRewSecs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAuthorSaveStage)).EndInit();
            this.tabPageTran.ResumeLayout(false);
            this.tabPageTran.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTranSaveStage)).EndInit();
            this.tabPageAdmin.ResumeLayout(false);
            this.tabPageAdmin.PerformLayout();
            this.tabPageOther.ResumeLayout(false);
            this.tabPageOther.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPriorityHigh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPriorityNormal)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageId;
        private System.Windows.Forms.TextBox textBoxLastName;
        private System.Windows.Forms.Label labelLastName;
        private System.Windows.Forms.TextBox textBoxFirstName;
        private System.Windows.Forms.Label labelFirstName;
        private System.Windows.Forms.TextBox textBoxPin;
        private System.Windows.Forms.Label labelPin;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxUserId;
        private System.Windows.Forms.Label labelUserId;
        private System.Windows.Forms.TextBox textBoxUsername;
        private System.Windows.Forms.Label labelUsername;
        private System.Windows.Forms.TabPage tabPageOther;
        private System.Windows.Forms.CheckBox checkBoxEnabled;
        private System.Windows.Forms.TextBox textBoxEmail;
        private System.Windows.Forms.Label labelEmail;
        private System.Windows.Forms.TextBox textBoxFacility;
        private System.Windows.Forms.Label labelFacility;
        private System.Windows.Forms.TextBox textBoxToneMapName;
        private System.Windows.Forms.Label labelToneMapName;
        private System.Windows.Forms.NumericUpDown numericUpDownPriorityHigh;
        private System.Windows.Forms.Label labelPriorityHigh;
        private System.Windows.Forms.NumericUpDown numericUpDownPriorityNormal;
        private System.Windows.Forms.Label labelPriorityNormal;
        private System.Windows.Forms.TabPage tabPageAuthor;
        private System.Windows.Forms.Label labelLanguage;
        private System.Windows.Forms.NumericUpDown numericUpDownAuthorSaveStage;
        private System.Windows.Forms.ComboBox comboBoxAuthorSaveStatus;
        private System.Windows.Forms.Label labelSaveStage;
        private System.Windows.Forms.Label labelSaveStatus;
        private System.Windows.Forms.CheckBox checkBoxAuthorRoleEnabled;
        private System.Windows.Forms.TextBox textBoxAuthorMetadataList;
        private System.Windows.Forms.Label labelAuthorMetadataList;
        private System.Windows.Forms.TextBox textBoxAuthorLanguageCode;
        private System.Windows.Forms.TabPage tabPageTran;
        private System.Windows.Forms.NumericUpDown numericUpDownTranSaveStage;
        private System.Windows.Forms.ComboBox comboBoxTranSaveStatus;
        private System.Windows.Forms.Label labelTranSaveStage;
        private System.Windows.Forms.Label labelTranSaveStatus;
        private System.Windows.Forms.CheckBox checkBoxTranRoleEnabled;
        private System.Windows.Forms.NumericUpDown numericUpDownAuthorFfwdSecs;
        private System.Windows.Forms.Label labelAuthorFfwdSecs;
        private System.Windows.Forms.NumericUpDown numericUpDownAuthorRewSecs;
        private System.Windows.Forms.Label labelAuthorRewSecs;
        private System.Windows.Forms.TextBox textBoxAuthorSaveFolder;
        private System.Windows.Forms.Label labelAuthorSaveFolder;
        private System.Windows.Forms.ComboBox comboBoxAuthorDescriptorType;
        private System.Windows.Forms.Label labelAuthorDescriptorType;
        private System.Windows.Forms.TabPage tabPageAdmin;
        private System.Windows.Forms.CheckBox checkBoxAdminRoleEnabled;
    }
}
