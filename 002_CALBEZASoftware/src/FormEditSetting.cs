/*
 * Dialog that edits one setting: the caller fills the public fields, Load copies them into the
 * controls, and OK writes the edited values back into the same fields before closing with
 * DialogResult.OK. The chosen setting type decides which value control is visible, through
 * NewType, which Load and every type change call. With Editing true, the key and app are locked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static _CALBEZA_Software._CALBEZA;

namespace _CALBEZA_Software
{
    public partial class FormEditSetting : Form
    {
        public bool Editing = true;
        public string App = "";
        public string User = "DEFAULT";
        public int AppCode;
        public string Key = "";
        public string Value = "";
        /// <summary>
        /// Choices for Enum settings, listed by Load in the enum box and appended by TypeStr.
        /// </summary>
        public string[] AllowedValues;

        /// <summary>
        /// Entries for the app box, each expected to hold its numeric app code in brackets; Load
        /// matches on it and OK parses it. Must be set before Load runs.
        /// </summary>
        public List<string> AppStringList;

        /// <summary>
        /// E.g. Enum with allowed values Low and High gives "Enum [Low,High]"; any other type, or
        /// Enum without allowed values, gives just the type name.
        /// </summary>
        public string TypeStr
        {
            get
            {
                string str = Type.ToString();
                if (Type == SettingType.Enum)
                {
                    if ((AllowedValues != null) && (AllowedValues.Length > 0))
                    {
                        str += " [";
                        foreach (string al in AllowedValues)
                        {
                            str += al + ",";
                        }
                        str = str.TrimEnd(',');
                        str += "]";
                    }
                }
                return str;
            }
        }

        public SettingType Type = SettingType.String;


        public FormEditSetting()
        {
            InitializeComponent();
        }

        private void FormEditSetting_Load(object sender, EventArgs e)
        {
            int count = 0;
            int appcount = 0;
            foreach (string appstr in AppStringList)
            {
                comboBoxApps.Items.Add(appstr);
                try
                {
                    // If App is not an AppCode name, Parse throws on every pass, appcount never
                    // advances and the first entry is selected.
                    AppCode appCode = (AppCode)Enum.Parse(typeof(AppCode), App);

                    string appidstr = "[" + ((int)appCode) + "]";

                    // E.g. App with code 3 gives "[3]", matched case-insensitively against "Name
                    // [3]"; with several matches the last one wins.
                    if (appstr.ToLower().Contains(appidstr.ToLower()))
                        count = appcount;
                    appcount++;
                    
                }
                catch (Exception)
                {
                    
                }
            }

            if (comboBoxApps.Items.Count > count)
                comboBoxApps.SelectedIndex = count;

            foreach (var v in Enum.GetValues(typeof(SettingType)))
            {
                comboBoxType.Items.Add(v.ToString());
            }

            textBoxUser.Text = User;
            textBoxKey.Text = Key;
            // comboBoxType is a drop-down list, so setting Text selects the matching item, which
            // raises SelectedIndexChanged and so NewType.
            comboBoxType.Text = Type.ToString();
            textBoxValue.Text = Value;

            int i = 0;
            string Typestr = comboBoxType.Text;
            if ((comboBoxType.Text == null) || (comboBoxType.Text.Length == 0))
                Typestr = SettingType.String.ToString();

            SettingType setting = (SettingType)Enum.Parse(typeof(SettingType), Typestr);

            switch (setting)
            {
                case SettingType.Boolean:  
                    // Case-sensitive: only "True" selects True; "true", empty or anything else
                    // selects False.
                    if (Value == "True")
                        comboBoxBoolean.SelectedIndex = 0;
                    else comboBoxBoolean.SelectedIndex = 1;
                    break;

                case SettingType.Enum:
                    if ((AllowedValues != null) && (AllowedValues.Length > 0))
                    {
                        comboBoxEnum.Items.Clear();
                        i = 0; count = 0;
                        foreach (string st in AllowedValues)
                        {
                            comboBoxEnum.Items.Add(st);
                            // Case-insensitive; the last matching allowed value is selected, or
                            // the first entry if none match.
                            if (st.ToLower().Equals(Value.ToLower()))
                                count = i;
                            i++;
                        }
                        if (comboBoxEnum.Items.Count > count)
                            comboBoxEnum.SelectedIndex = count;
                    }
                    else comboBoxEnum.Text = Value;
                    break;

                default:
                    textBoxValue.Text = Value;
                    break;
            }

            if (Editing)
            {
                textBoxKey.ReadOnly = true;
                comboBoxApps.Enabled = false;
            }
            NewType();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Reads the first bracketed part of the app entry, e.g. "Name [3]" gives AppCode 3.
            Match m = Regex.Match(comboBoxApps.Text, @"\[(.*?)\]");

            AppCode = Convert.ToInt32(m.Groups[1].Value);
            User = textBoxUser.Text;
            Key = textBoxKey.Text;

            switch ((SettingType)Enum.Parse(typeof(SettingType), comboBoxType.Text))
            {
                case SettingType.Boolean:
                    Value = comboBoxBoolean.Text; break;
                case SettingType.Enum:
                    Value = comboBoxEnum.Text; break;
                default:
                    Value = textBoxValue.Text; break;
            }

            try
            {
                Type = (SettingType)Enum.Parse(typeof(SettingType), comboBoxType.Text);
            }
            catch (Exception)
            {
                
            }

            // DialogResult lets a ShowDialog caller tell OK from Cancel before reading the updated
            // fields.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
        {
            NewType();
        }

        private void NewType()
        {
            // Hide every value control first, then show one set: Folder gets the text box plus the
            // browse button, Boolean and Enum their combo boxes, and other types the text box.
            buttonBrowse.Visible = false;
            comboBoxBoolean.Visible = false;
            comboBoxEnum.Visible = false;
            textBoxValue.Visible = false;

            switch ((SettingType)Enum.Parse(typeof(SettingType), comboBoxType.Text))
            {
                case SettingType.Folder:
                    buttonBrowse.Visible = true;
                    textBoxValue.Visible = true;
                    break;
                case SettingType.Boolean:
                    comboBoxBoolean.Visible = true;
                    break;
                case SettingType.Enum:
                    comboBoxEnum.Visible = true;
                    break;
                default:
                    textBoxValue.Visible = true;
                    break;
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();

            // Starts the picker at the current value only if that folder exists; Cancel leaves the
            // text unchanged.
            if (System.IO.Directory.Exists(textBoxValue.Text))
            {
                fbd.SelectedPath = textBoxValue.Text;
            }

            if (fbd.ShowDialog() == DialogResult.Cancel)
                return;

            textBoxValue.Text = fbd.SelectedPath;
        }
    }
}
