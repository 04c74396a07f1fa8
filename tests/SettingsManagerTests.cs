/*
 * Drives the Settings Manager window, Form1, from the SettingsManager assembly on the STA thread
 * in Ui, against a database rebuilt for each test. Rows are seeded through _CALBEZA or raw SQL,
 * then the form is opened and read back through listView1. Dialogs are answered through Ui.Answer,
 * which must be queued before the click that opens them. Each test closes the form on the window
 * thread before it asserts on the database, so the form's own writes are finished by then.
 */
extern alias SettingsManager;
using System.Linq;
using System.Windows.Forms;
using _CALBEZA_Software;
using Xunit;
using SM = SettingsManager::_CALBEZA_Software;

namespace Tests
{
    public class SettingsManagerTests
    {
        public SettingsManagerTests()
        {
            Db.Create();
        }

        /// <summary>
        /// The form is built and shown on the window thread because WinForms controls belong to the
        /// thread that creates them.
        /// </summary>
        private static SM.Form1 Open()
        {
            return Ui.Run(() => { SM.Form1 form = new SM.Form1(); form.Show(); return form; });
        }

        // app, user, id, key, type, value, shown value
        private static string[][] Rows(SM.Form1 form)
        {
            // Each item's subitem texts are copied on the window thread, so the test thread never
            // touches a control.
            return Ui.Run(() => Ui.Find<ListView>(form, "listView1").Items.Cast<ListViewItem>()
                .Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray());
        }

        [Fact]
        public void StartRegistersLogsAndListsSettingsWithPasswordsMasked()
        {
            // Setting app code 10 must appear in the grid as CallAssistant, with the empty user
            // shown as DEFAULT.
            new _CALBEZA().SetStringSetting(10, "", "LicenseKey", "ABC");
            Db.Execute("insert into tblSettings (appCode,user,key,value,type) values (17,'DEFAULT','Secret','hunter2','Password')");

            SM.Form1 form = Open();
            string[][] rows = Rows(form);
            Ui.Run(() => form.Close());

            // Opening the form registers app code 3 under this description.
            Assert.Equal("Settings Manager", Db.Execute("select description from tblAppCodes where appCode=3"));
            // Opening also writes two events for app 3, one with each of these codes.
            Assert.Equal(2L, Db.Execute("select count(*) from tblEvents where appCode=3 and eventCode in (1003,1004)"));
            Assert.Contains(rows, r => r[0] == "CallAssistant" && r[1] == "DEFAULT" && r[3] == "LicenseKey" && r[4] == "String" && r[6] == "ABC");
            // The raw value stays in column 5. The shown column masks it, here with seven
            // asterisks for a seven-character value.
            Assert.Contains(rows, r => r[0] == "SystemManager" && r[3] == "Secret" && r[5] == "hunter2" && r[6] == "*******");
        }

        [Fact]
        public void NewInsertsTheSettingEnteredInTheDialog()
        {
            SM.Form1 form = Open();
            // The dialog is modal, so PerformClick blocks the window thread until the dialog
            // closes. The idle handler runs inside the modal loop, fills in the dialog and clicks
            // OK.
            Ui.Answer("FormEditSetting", dialog =>
            {
                ComboBox apps = Ui.Find<ComboBox>(dialog, "comboBoxApps");
                // The app list shows entries as "[code] description", and app 3 is listed because
                // the form registered itself at start.
                apps.SelectedIndex = apps.Items.IndexOf("[3] Settings Manager");
                Ui.Find<TextBox>(dialog, "textBoxKey").Text = "MaxRows";
                Ui.Find<ComboBox>(dialog, "comboBoxType").Text = "Integer";
                Ui.Find<TextBox>(dialog, "textBoxValue").Text = "42";
                Ui.Find<Button>(dialog, "buttonOk").PerformClick();
            });
            Ui.Run(() => Ui.Find<Button>(form, "buttonNew").PerformClick());
            string[][] rows = Rows(form);
            Ui.Run(() => form.Close());

            // The value entered as text is stored so that the int getter reads it back as 42.
            Assert.Equal(42, new _CALBEZA().GetIntSetting(3, "MaxRows"));
            Assert.Contains(rows, r => r[3] == "MaxRows" && r[4] == "Integer" && r[6] == "42");
        }
    
        [Fact]
        public void FiltersByApplicationUserAndKey()
        {
            _CALBEZA calbeza = new _CALBEZA();
            // App 10 is registered so that the application combo lists it with this description.
            calbeza.RegisterApp(_CALBEZA.AppCode.CallAssistant, "Call Assistant");
            calbeza.SetStringSetting(10, "", "PromptFolder", "p");
            calbeza.SetStringSetting(10, "jane", "PromptFolder", "q");
            calbeza.SetStringSetting(17, "", "SystemServer", "s");

            SM.Form1 form = Open();
            ComboBox apps = Ui.Run(() => Ui.Find<ComboBox>(form, "comboBoxApplication"));
            Ui.Run(() => apps.SelectedIndex = apps.Items.IndexOf("[10] Call Assistant"));
            // Choosing an app shows both its DEFAULT and its per-user rows.
            Assert.Equal(new[] { "DEFAULT", "jane" }, Rows(form).Select(r => r[1]).OrderBy(u => u).ToArray());
            // The user filter matches part of a name and ignores case, so "JAN" finds jane.
            Ui.Run(() => Ui.Find<TextBox>(form, "textBoxUser").Text = "JAN");
            Assert.Equal("q", Rows(form).Single()[6]);
            // Index 0 drops the app filter. The key filter "server" then matches SystemServer in
            // app 17 without regard to case.
            Ui.Run(() => { apps.SelectedIndex = 0; Ui.Find<TextBox>(form, "textBoxUser").Text = ""; Ui.Find<TextBox>(form, "textBoxKey").Text = "server"; });
            Assert.Equal("SystemServer", Rows(form).Single()[3]);

            // --showallapps lists the AppCode enum; --app N preselects N.
            Ui.Run(() =>
            {
                // The private field and method are reached by reflection to mimic the command-line
                // options in the comment above.
                typeof(SM.Form1).GetField("_DefApp", Flags).SetValue(form, _CALBEZA.AppCode.MediaPlayer);
                typeof(SM.Form1).GetMethod("FillAppComboFromEnum", Flags).Invoke(form, null);
            });
            // Filling from the enum replaces the registered apps with 20 entries.
            Assert.Equal(20, Ui.Run(() => apps.Items.Count));
            Assert.Equal("[18] MediaPlayer", Ui.Run(() => apps.Text));
            Ui.Run(() => form.Close());
        }

        [Fact]
        public void EditShowsTheTypesOwnListAndUpdatesTheRow()
        {
            // The allowed values of an Enum type are listed in its brackets.
            Db.Execute("insert into tblSettings (appCode,user,key,value,type) values (10,'DEFAULT','Level','High','Enum [Low,High]')");
            Db.Execute("insert into tblSettings (appCode,user,key,value,type) values (10,'DEFAULT','Hide','True','Boolean')");
            // An Enum with an empty list, used to check that editing leaves the value unchanged.
            Db.Execute("insert into tblSettings (appCode,user,key,value,type) values (10,'DEFAULT','Mode','Mid','Enum []')");
            SM.Form1 form = Open();

            string[] shown = null;
            EditRow(form, "Level", dialog =>
            {
                ComboBox values = Ui.Find<ComboBox>(dialog, "comboBoxEnum");
                // Records whether the enum combo replaced the text box, plus its current text and
                // its items.
                shown = new[] { values.Visible.ToString(), Ui.Find<TextBox>(dialog, "textBoxValue").Visible.ToString(), values.Text, string.Join(",", values.Items.Cast<string>()) };
                // Picks Low, which is saved when EditRow clicks OK.
                values.SelectedIndex = 0;
            });
            Assert.Equal(new[] { "True", "False", "High", "Low,High" }, shown);
            EditRow(form, "Hide", dialog =>
            {
                ComboBox values = Ui.Find<ComboBox>(dialog, "comboBoxBoolean");
                shown = new[] { values.Visible.ToString(), values.Text };
                // Index 1 of the Boolean combo stores False.
                values.SelectedIndex = 1;
            });
            Assert.Equal(new[] { "True", "True" }, shown);
            // an empty list leaves the value as it is
            EditRow(form, "Mode", dialog => shown = new[] { Ui.Find<ComboBox>(dialog, "comboBoxEnum").Text });
            Assert.Equal(new[] { "Mid" }, shown);
            string[][] rows = Rows(form);
            Ui.Run(() => form.Close());

            Assert.Contains(rows, r => r[3] == "Level" && r[4] == "Enum [Low,High]" && r[6] == "Low");
            Assert.Contains(rows, r => r[3] == "Hide" && r[4] == "Boolean" && r[6] == "False");
            Assert.Contains(rows, r => r[3] == "Mode" && r[6] == "Mid");
        }

        [Fact]
        public void DiscardDeletesTheSelectedRowAfterYes()
        {
            new _CALBEZA().SetStringSetting(10, "", "Gone", "x");
            new _CALBEZA().SetStringSetting(10, "", "Kept", "y");
            SM.Form1 form = Open();
            Select(form, "Gone");
            Ui.Answer("MessageBoxForm", box => Ui.Click(box, "Yes"));
            Ui.Run(() => Ui.Find<Button>(form, "buttonDiscard").PerformClick());
            string[][] rows = Rows(form);
            Ui.Run(() => form.Close());

            // Only the selected row is deleted, both from the grid and from the table.
            Assert.Equal(new[] { "Kept" }, rows.Select(r => r[3]).ToArray());
            Assert.Equal(1L, Db.Execute("select count(*) from tblSettings"));
        }

        /// <summary>
        /// Reaches private instance members of Form1.
        /// </summary>
        private const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

        /// <summary>
        /// Selects only the rows whose key column, subitem 3, equals the key, and clears the
        /// selection on all the others.
        /// </summary>
        private static void Select(SM.Form1 form, string key)
        {
            Ui.Run(() =>
            {
                foreach (ListViewItem item in Ui.Find<ListView>(form, "listView1").Items)
                    item.Selected = item.SubItems[3].Text == key;
            });
        }

        /// <summary>
        /// Queues the dialog answer before clicking Edit, because the click blocks until the modal
        /// dialog closes. change runs first, then OK saves.
        /// </summary>
        private static void EditRow(SM.Form1 form, string key, System.Action<Form> change)
        {
            Select(form, key);
            Ui.Answer("FormEditSetting", dialog =>
            {
                change(dialog);
                Ui.Find<Button>(dialog, "buttonOk").PerformClick();
            });
            Ui.Run(() => Ui.Find<Button>(form, "buttonEdit").PerformClick());
        }
    }
}
