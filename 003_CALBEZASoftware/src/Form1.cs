/*
 * Lists the users held by the System Manager server and lets them be added, edited or deleted.
 * Form1_Load reads SystemServer via ReadDb, then RefreshList fetches the users and rebuilds the
 * list. New and Edit open FormEditUser modally with the setup object and refresh after it closes.
 * Delete asks for confirmation and removes the user whose Id is stored in the row's Tag. Each
 * server call uses a fresh system object from NewSystem.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace _CALBEZA_Software
{
    /// <summary>
    /// System Manager main window: lists the users on the System Manager server and adds, edits
    /// and deletes them through FormEditUser.
    /// </summary>
    public class Form1 : Form
    {
        private ListView listViewUsers;
        private FlowLayoutPanel panelButtons;
        private Button buttonNew;
        private Button buttonEdit;
        private Button buttonDelete;
        private Label labelStatus;

        private _CALBEZA_SystemManagerSetup _Setup = new _CALBEZA_SystemManagerSetup("");

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            _Setup.ReadDb();
            RefreshList();
        }

        private _CALBEZA_System NewSystem()
        {
            // Server is copied from _Setup on every call, so a changed SystemServer applies to the
            // next operation.
            _CALBEZA_System system = new _CALBEZA_System(0);
            system.Server = _Setup.SystemServer;
            return system;
        }

        private void RefreshList()
        {
            // Cleared before the fetch, so only what GetUsers leaves in users is shown.
            listViewUsers.Items.Clear();
            List<_calbezaUser> users = new List<_calbezaUser>();
            _CALBEZA_System system = NewSystem();
            system.GetUsers("", "", ref users);
            labelStatus.Text = _Setup.SystemServer + ": " + system.LastErrorStr;
            foreach (_calbezaUser user in users)
            {
                ListViewItem item = new ListViewItem(new string[] { user.Id.ToString(), user.Username, user.UserId, user.LastName, user.FirstName });
                // The boxed int Id. Edit and Delete cast it back with (int) rather than parsing
                // column text.
                item.Tag = user.Id;
                listViewUsers.Items.Add(item);
            }
        }

        private void EditUser(bool editing, int id)
        {
            FormEditUser frmEdit = new FormEditUser();
            frmEdit.Editing = editing;
            frmEdit.Id = id;
            frmEdit.SetupInfo = _Setup;
            frmEdit.ShowDialog();
            // Refreshes whatever the dialog returned.
            RefreshList();
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            EditUser(false, 0);
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            // Double-click also lands here; with no row selected it does nothing.
            if (listViewUsers.SelectedItems.Count > 0)
                EditUser(true, (int)listViewUsers.SelectedItems[0].Tag);
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (listViewUsers.SelectedItems.Count == 0)
                return;
            ListViewItem item = listViewUsers.SelectedItems[0];
            // SubItems[1] is the Username column.
            if (MessageBox.Show("Delete user " + item.SubItems[1].Text + "?", "System Manager", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            _CALBEZA_System system = NewSystem();
            system.DeleteUser((int)item.Tag);
            RefreshList();
            // Set after RefreshList, so the delete's outcome replaces the fetch status RefreshList
            // wrote.
            labelStatus.Text = _Setup.SystemServer + ": " + system.LastErrorStr;
        }

        private void InitializeComponent()
        {
            this.listViewUsers = new ListView();
            this.listViewUsers.Name = "listViewUsers";
            this.panelButtons = new FlowLayoutPanel();
            this.panelButtons.Name = "panelButtons";
            this.buttonNew = new Button();
            this.buttonNew.Name = "buttonNew";
            this.buttonEdit = new Button();
            this.buttonEdit.Name = "buttonEdit";
            this.buttonDelete = new Button();
            this.buttonDelete.Name = "buttonDelete";
            this.labelStatus = new Label();
            this.labelStatus.Name = "labelStatus";
            this.listViewUsers.Dock = DockStyle.Fill;
            this.listViewUsers.View = View.Details;
            this.listViewUsers.FullRowSelect = true;
            this.listViewUsers.MultiSelect = false;
            this.listViewUsers.Columns.Add("Id", 50);
            this.listViewUsers.Columns.Add("Username", 150);
            this.listViewUsers.Columns.Add("User ID", 100);
            this.listViewUsers.Columns.Add("Last Name", 120);
            this.listViewUsers.Columns.Add("First Name", 120);
            this.listViewUsers.DoubleClick += new EventHandler(this.buttonEdit_Click);
            this.buttonNew.Text = "New";
            this.buttonNew.Click += new EventHandler(this.buttonNew_Click);
            this.buttonEdit.Text = "Edit";
            this.buttonEdit.Click += new EventHandler(this.buttonEdit_Click);
            this.buttonDelete.Text = "Delete";
            this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Height = 32;
            this.panelButtons.Controls.AddRange(new Control[] { this.buttonNew, this.buttonEdit, this.buttonDelete });
            this.labelStatus.Dock = DockStyle.Bottom;
            this.Controls.Add(this.listViewUsers);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.labelStatus);
            this.ClientSize = new System.Drawing.Size(520, 320);
            this.Text = "CALBEZA Software - System Manager";
            this.Load += new EventHandler(this.Form1_Load);
        }
    }
}
