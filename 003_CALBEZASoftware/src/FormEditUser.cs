/*
 * Edits one user record in a dialog, or creates a new one. The caller sets Editing, Id and
 * optionally SetupInfo and User before showing it; on load the form either reads the record by Id
 * or seeds defaults, fills the lists, then copies User into the controls. OK copies the controls
 * back into User and calls UpdateUser or InsertUser, closing with DialogResult.OK only when that
 * call succeeds. A failed save shows the error and leaves the dialog open with the entries intact.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace _CALBEZA_Software
{
    public partial class FormEditUser : Form
    {
        /// <summary>
        /// Chooses between reading and updating record Id (true) and inserting a new record
        /// (false); it must be set before the form loads.
        /// </summary>
        public Boolean Editing;
        /// <summary>
        /// Created on load if null; after a DialogResult.OK it holds the values that were saved.
        /// </summary>
        public _calbezaUser User;
        public _CALBEZA_SystemManagerSetup SetupInfo;
        /// <summary>
        /// Key passed to GetUser when editing and written into User.Id on every save, including
        /// inserts.
        /// </summary>
        public int Id;

        public FormEditUser()
        {
            InitializeComponent();
        }

        private void FormEditUser_Load(object sender, EventArgs e)
        {
            if (User == null)
            {
                User = new _calbezaUser();
            }
            if (Editing)
            {
                _CALBEZA_System system = new _CALBEZA_System(0);
                // The record is read from the server that OK saves to.
                if (SetupInfo != null)
                {
                    system.Server = SetupInfo.SystemServer;
                }
                // On failure the form still opens and shows whatever User holds, but OK is off so
                // that it cannot overwrite the stored record.
                if (system.GetUser(Id, ref User) != _CALBEZA.Result.OK)
                {
                    MessageBox.Show("Error getting record! " + system.LastErrorStr, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    buttonOk.Enabled = false;
                }
                this.Text = "Edit User";
            }
            else
            {
                // A new user starts enabled, with both save stages at 0.
                User.Enabled = 1;
                User.DescriptorType = _CALBEZA_DescriptorTypes._CALBEZA.ToString();
                User.TranSaveStage = 0;
                // Status defaults are positions in the _CALBEZA_Statuses list, since Populate
                // uses them as SelectedIndex.
                User.TranSaveStatus = (int)_CALBEZA_Statuses.Complete;
                User.AuthorSaveStage = 0;
                User.AuthorSaveStatus = (int)_CALBEZA_Statuses.Available;
                this.Text = "Add New User";
            }

            // The lists must be filled before Populate, because Populate selects entries by
            // position and a position past the end of an empty list cannot be selected.
            FillComboBoxes();
            Populate();
        }
        /// <summary>
        /// Entries are enum names in Enum.GetValues order, which sorts them by numeric value.
        /// </summary>
        private void FillComboBoxes()
        {
            comboBoxAuthorDescriptorType.Items.Clear();
            foreach (var item in Enum.GetValues(typeof(_CALBEZA_DescriptorTypes)))
            {
                comboBoxAuthorDescriptorType.Items.Add(item.ToString());
            }
            comboBoxAuthorSaveStatus.Items.Clear();

            foreach (var item in Enum.GetValues(typeof(_CALBEZA_Statuses)))
            {
                comboBoxAuthorSaveStatus.Items.Add(item.ToString());
                comboBoxTranSaveStatus.Items.Add(item.ToString());
            }
        }
        /// <summary>
        /// Maps integer flags to checkboxes as "greater than 0" is checked, so any positive value
        /// shows as on.
        /// </summary>
        private void Populate()
        {
            checkBoxEnabled.Checked = User.Enabled > 0;
            textBoxUsername.Text = User.Username;
            textBoxUserId.Text = User.UserId;
            textBoxFirstName.Text = User.FirstName;
            textBoxLastName.Text = User.LastName;
            textBoxPassword.Text = User.Password;
            textBoxPin.Text = User.Pin;
            textBoxEmail.Text = User.Email;

            checkBoxAuthorRoleEnabled.Checked = User.AuthorRoleEnabled > 0;
            textBoxAuthorLanguageCode.Text = User.LanguageCode;
            textBoxAuthorMetadataList.Text = User.MetadataList;
            textBoxAuthorSaveFolder.Text = User.AuthorSaveFolder;
            numericUpDownAuthorRewSecs.Value = User.RewSecs;
            numericUpDownAuthorFfwdSecs.Value = User.FfwdSecs;

            textBoxFacility.Text = User.FacilityCode;
            // These two controls accept only 0 to 16, and setting Value outside a control's
            // Minimum and Maximum throws.
            numericUpDownPriorityHigh.Value = User.PriorityHigh;
            numericUpDownPriorityNormal.Value = User.PriorityNormal;


            numericUpDownAuthorSaveStage.Value = User.AuthorSaveStage;
            checkBoxTranRoleEnabled.Checked = User.TranRoleEnabled > 0;
            numericUpDownTranSaveStage.Value = User.TranSaveStage;

            checkBoxAdminRoleEnabled.Checked = User.AdminRoleEnabled > 0;

            textBoxToneMapName.Text = User.ToneMapName;
            // A stored status that is not a valid list position raises
            // ArgumentOutOfRangeException; the catch leaves the list with no selection instead of
            // failing the load.
            try
            {
                comboBoxTranSaveStatus.SelectedIndex = User.TranSaveStatus;
            }
            catch (Exception)
            {
            }
            try
            {
                comboBoxAuthorSaveStatus.SelectedIndex = User.AuthorSaveStatus;
            }
            catch (Exception)
            {
            }
            try
            {
                // The parsed enum value is used as the list position, which lines up only while
                // the enum values run 0, 1, 2 with no gaps. An unknown name or a null makes
                // Enum.Parse throw, and the list is left unselected.
                comboBoxAuthorDescriptorType.SelectedIndex = (int)Enum.Parse(typeof(_CALBEZA_DescriptorTypes), User.DescriptorType);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes nothing and leaves User as the form loaded it.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Checkboxes are stored back as 1 or 0.
            User.Enabled = checkBoxEnabled.Checked ? 1 : 0;
            User.Id = Id;
            User.Username = textBoxUsername.Text;
            User.UserId = textBoxUserId.Text;
            User.FirstName = textBoxFirstName.Text;
            User.LastName = textBoxLastName.Text;
            User.Password = textBoxPassword.Text;
            User.Pin = textBoxPin.Text;
            User.Email = textBoxEmail.Text;

            User.AuthorRoleEnabled = checkBoxAuthorRoleEnabled.Checked ? 1 : 0;
            User.LanguageCode = textBoxAuthorLanguageCode.Text;
            User.MetadataList = textBoxAuthorMetadataList.Text;
            User.AuthorSaveFolder = textBoxAuthorSaveFolder.Text;
            // Each control allows no decimal places, so the cast keeps the whole number shown.
            User.RewSecs = (int)numericUpDownAuthorRewSecs.Value;
            User.FfwdSecs = (int)numericUpDownAuthorFfwdSecs.Value;

            User.FacilityCode = textBoxFacility.Text;
            User.PriorityHigh = (int)numericUpDownPriorityHigh.Value;
            User.PriorityNormal = (int)numericUpDownPriorityNormal.Value;

            User.AuthorSaveStage = (int)numericUpDownAuthorSaveStage.Value;
            User.TranRoleEnabled = checkBoxTranRoleEnabled.Checked ? 1 : 0;
            User.TranSaveStage = (int)numericUpDownTranSaveStage.Value;

            User.AdminRoleEnabled = checkBoxAdminRoleEnabled.Checked ? 1 : 0;

            User.ToneMapName = textBoxToneMapName.Text;

            // An empty selection is saved as -1.
            User.TranSaveStatus = comboBoxTranSaveStatus.SelectedIndex;
            User.AuthorSaveStatus = comboBoxAuthorSaveStatus.SelectedIndex;
            // The name is stored, not the position, matching the Enum.Parse in Populate.
            User.DescriptorType = comboBoxAuthorDescriptorType.Text;


            _CALBEZA_System system = new _CALBEZA_System(0);
            if (SetupInfo != null)
            {
                system.Server = SetupInfo.SystemServer;
            }
            if (Editing)
            {
                if (system.UpdateUser(User) != _CALBEZA.Result.OK)
                {
                    MessageBox.Show("Error updating record! " + system.LastErrorStr, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Returning here keeps the dialog open so the user can correct the values and
                    // press OK again.
                    return;
                }
            }
            else
            {
                if (system.InsertUser(User) != _CALBEZA.Result.OK)
                {
                    MessageBox.Show("Error inserting record! " + system.LastErrorStr, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        
    }
}
