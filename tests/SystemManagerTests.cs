/*
 * Drives the user-management window Form1 end to end on its UI thread. Each test seeds users
 * through the stub server client, opens the form, selects a row by user id and presses a named
 * button, then closes the form and checks the list view rows and the stored user record. Dialogs
 * the press will open are answered in advance with Ui.Answer, whose handler reads and fills the
 * dialog's controls before clicking a button. Every list and server check runs after the form has
 * closed, on values captured while it was open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    public class SystemManagerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Db.Create and Stub.Client run again before
        /// every test.
        /// </summary>
        public SystemManagerTests()
        {
            Db.Create();
            Stub.Client();
        }

        /// <summary>
        /// Creates and shows the form inside Ui.Run and returns it, so every later Ui.Run call
        /// works on the same window.
        /// </summary>
        private static Form1 Open()
        {
            return Ui.Run(() => { Form1 form = new Form1(); form.Show(); return form; });
        }

        // id, username, user id, last name, first name
        private static string[][] Rows(Form1 form)
        {
            // Each row becomes the texts of its subitems in column order, so index 2 holds the
            // user id that Press matches on.
            return Ui.Run(() => Ui.Find<ListView>(form, "listViewUsers").Items.Cast<ListViewItem>()
                .Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray());
        }

        private static void Press(Form1 form, string button, string userId = null)
        {
            Ui.Run(() =>
            {
                foreach (ListViewItem item in Ui.Find<ListView>(form, "listViewUsers").Items)
                    item.Selected = item.SubItems[2].Text == userId;
                Ui.Click(form, button);
            });
        }

        [Fact]
        public void StartReadsTheServerSettingAndListsTheUsers()
        {
            Stub.Insert(Stub.NewUser("6001"));
            Form1 form = Open();
            string[][] rows = Rows(form);
            Ui.Run(() => form.Close());

            // App code 17 with key SystemServer holds the default server address once the form has
            // started.
            Assert.Equal("http://localhost:8070", Db.Execute("select value from tblSettings where appCode=17 and key='SystemServer'"));
            Assert.Contains(rows, r => r[1] == "user6001" && r[2] == "6001" && r[3] == "Doe" && r[4] == "Jane");
        }

        [Fact]
        public void NewAddsTheUserEnteredWithTheNewUserDefaults()
        {
            Form1 form = Open();
            string[] defaults = null;
            // Registered before Press, because the click opens the dialog and the handler has to
            // be in place to fill it and press OK.
            Ui.Answer("FormEditUser", dialog =>
            {
                defaults = new[] { dialog.Text, Ui.Find<ComboBox>(dialog, "comboBoxAuthorSaveStatus").Text, Ui.Find<ComboBox>(dialog, "comboBoxTranSaveStatus").Text, Ui.Find<ComboBox>(dialog, "comboBoxAuthorDescriptorType").Text };
                Ui.Find<TextBox>(dialog, "textBoxUsername").Text = "new6002";
                Ui.Find<TextBox>(dialog, "textBoxUserId").Text = "6002";
                Ui.Find<TextBox>(dialog, "textBoxPin").Text = "2468";
                Ui.Find<Button>(dialog, "buttonOk").PerformClick();
            });
            Press(form, "New");
            string[][] rows = Rows(form);
            Ui.Run(() => form.Close());

            // Title and combo texts are captured before any field is typed, so they show the
            // defaults for a new user.
            Assert.Equal(new[] { "Add New User", "Available", "Complete", "_CALBEZA" }, defaults);
            Assert.Contains(rows, r => r[1] == "new6002" && r[2] == "6002");
            _calbezaUser user = new _calbezaUser();
            // Looks the user up on the server by user id "6002" alone, with the first two
            // arguments empty.
            Stub.Client().GetUser("", "", "6002", ref user);
            Assert.Equal(new object[] { "2468", 1, 2, 7, "_CALBEZA" }, new object[] { user.Pin, user.Enabled, user.AuthorSaveStatus, user.TranSaveStatus, user.DescriptorType });
        }

        [Fact]
        public void EditLoadsTheUserAndSavesEveryTab()
        {
            _calbezaUser user = Stub.NewUser("6003");
            user.AuthorSaveFolder = @"c:\saved";
            int id = Stub.Insert(user);
            Form1 form = Open();
            string loaded = null;
            Ui.Answer("FormEditUser", dialog =>
            {
                loaded = dialog.Text + "|" + Ui.Find<TextBox>(dialog, "textBoxPin").Text + "|" + Ui.Find<TextBox>(dialog, "textBoxAuthorSaveFolder").Text;
                Ui.Find<TextBox>(dialog, "textBoxLastName").Text = "Roe";
                Ui.Find<TextBox>(dialog, "textBoxPin").Text = "9999";
                Ui.Find<CheckBox>(dialog, "checkBoxAuthorRoleEnabled").Checked = true;
                Ui.Find<NumericUpDown>(dialog, "numericUpDownPriorityHigh").Value = 12;
                Ui.Find<TextBox>(dialog, "textBoxAuthorSaveFolder").Text = @"d:\dictations";
                Ui.Find<TextBox>(dialog, "textBoxToneMapName").Text = "Left";
                Ui.Find<ComboBox>(dialog, "comboBoxAuthorDescriptorType").SelectedIndex = 2;
                Ui.Find<ComboBox>(dialog, "comboBoxAuthorSaveStatus").SelectedIndex = 9;
                Ui.Find<Button>(dialog, "buttonOk").PerformClick();
            });
            Press(form, "Edit", "6003");
            string[][] rows = Rows(form);
            Ui.Run(() => form.Close());

            // The PIN "1234" comes from Stub.NewUser, and the save folder is the one set before
            // inserting.
            Assert.Equal(@"Edit User|1234|c:\saved", loaded);
            Assert.Contains(rows, r => r[2] == "6003" && r[3] == "Roe");
            Stub.Client().GetUser(id, ref user);
            // Index 2 of the descriptor combo is expected to be stored as "Philips", and index 9
            // of the save-status combo as the Queued status.
            Assert.Equal(new object[] { "9999", 1, 12, @"d:\dictations", "Left", "Philips", (int)_CALBEZA_Statuses.Queued },
                new object[] { user.Pin, user.AuthorRoleEnabled, user.PriorityHigh, user.AuthorSaveFolder, user.ToneMapName, user.DescriptorType, user.AuthorSaveStatus });
        }

        [Fact]
        public void EditLoadsTheUserFromTheServerTheSettingNames()
        {
            // Starts a second SystemServer.exe under mono, with its port put in place of {0} in
            // the URL.
            using (LoopbackServer other = new LoopbackServer("mono", "\"" + System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "SystemServer.exe") + "\" http://localhost:{0}/"))
            {
                // The user gets the id of another user on the default server.
                int id = Stub.Insert(Stub.NewUser("6100"));
                _CALBEZA_System system = Stub.Client();
                system.Server = "http://localhost:" + other.Port;
                // If the fresh server numbers records from 1, the id - 1 filler users make "6101"
                // take the same id. For example, id 3 gives x1 and x2, and then "6101" becomes
                // record 3.
                for (int i = 1; i < id; i++)
                    system.InsertUser(Stub.NewUser("x" + i));
                system.InsertUser(Stub.NewUser("6101", "8642"));
                // Stores the second server's address under the SystemServer setting before the
                // form opens and reads it.
                new _CALBEZA().SetStringSetting(17, "", "SystemServer", system.Server);
                Form1 form = Open();
                string loaded = null;
                Ui.Answer("FormEditUser", dialog =>
                {
                    loaded = Ui.Find<TextBox>(dialog, "textBoxUserId").Text + "|" + Ui.Find<TextBox>(dialog, "textBoxPin").Text;
                    Ui.Find<Button>(dialog, "buttonCancel").PerformClick();
                });
                Press(form, "Edit", "6101");
                Ui.Run(() => form.Close());

                // PIN 8642 shows the record was fetched from the configured server and not from
                // user "6100" on the default one.
                Assert.Equal("6101|8642", loaded);
            }
        }

        [Fact]
        public void DeleteRemovesTheUserAfterYes()
        {
            int id = Stub.Insert(Stub.NewUser("6004"));
            Form1 form = Open();
            Ui.Answer("MessageBoxForm", box => Ui.Click(box, "Yes"));
            Press(form, "Delete", "6004");
            string[][] rows = Rows(form);
            Ui.Run(() => form.Close());

            Assert.DoesNotContain(rows, r => r[2] == "6004");
            _calbezaUser user = new _calbezaUser();
            // Fetching the deleted record id returns Result.Error.
            Assert.Equal(_CALBEZA.Result.Error, Stub.Client().GetUser(id, ref user));
        }

        [Fact]
        public void EditingAUserGoneFromTheServerShowsTheError()
        {
            int id = Stub.Insert(Stub.NewUser("6005"));
            Form1 form = Open();
            // The user is deleted only after the form has listed it, so its row is still there to
            // select.
            Stub.Client().DeleteUser(id);
            string message = null;
            Ui.Answer("MessageBoxForm", box =>
            {
                message = Ui.MessageText(box);
                Ui.Click(box, "OK");
                // Queues a Cancel for the edit dialog, which may still open after the error box is
                // dismissed.
                Ui.Answer("FormEditUser", dialog => Ui.Find<Button>(dialog, "buttonCancel").PerformClick());
            });
            Press(form, "Edit", "6005");
            Ui.Run(() => form.Close());

            Assert.Contains("Error getting record! Record not found!", message);
        }
    }
}
