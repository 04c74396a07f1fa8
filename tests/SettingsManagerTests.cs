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

        private static SM.Form1 Open()
        {
            return Ui.Run(() => { SM.Form1 form = new SM.Form1(); form.Show(); return form; });
        }

        // app, user, id, key, type, value, shown value
        private static string[][] Rows(SM.Form1 form)
        {
            return Ui.Run(() => Ui.Find<ListView>(form, "listView1").Items.Cast<ListViewItem>()
                .Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray());
        }

        [Fact]
        public void StartRegistersLogsAndListsSettingsWithPasswordsMasked()
        {
            new _CALBEZA().SetStringSetting(10, "", "LicenseKey", "ABC");
            Db.Execute("insert into tblSettings (appCode,user,key,value,type) values (17,'DEFAULT','Secret','hunter2','Password')");

            SM.Form1 form = Open();
            string[][] rows = Rows(form);
            Ui.Run(() => form.Close());

            Assert.Equal("Settings Manager", Db.Execute("select description from tblAppCodes where appCode=3"));
            Assert.Equal(2L, Db.Execute("select count(*) from tblEvents where appCode=3 and eventCode in (1003,1004)"));
            Assert.Contains(rows, r => r[0] == "CallAssistant" && r[1] == "DEFAULT" && r[3] == "LicenseKey" && r[4] == "String" && r[6] == "ABC");
            Assert.Contains(rows, r => r[0] == "SystemManager" && r[3] == "Secret" && r[5] == "hunter2" && r[6] == "*******");
        }

        [Fact]
        public void NewInsertsTheSettingEnteredInTheDialog()
        {
            SM.Form1 form = Open();
            Ui.Answer("FormEditSetting", dialog =>
            {
                ComboBox apps = Ui.Find<ComboBox>(dialog, "comboBoxApps");
                apps.SelectedIndex = apps.Items.IndexOf("[3] Settings Manager");
                Ui.Find<TextBox>(dialog, "textBoxKey").Text = "MaxRows";
                Ui.Find<ComboBox>(dialog, "comboBoxType").Text = "Integer";
                Ui.Find<TextBox>(dialog, "textBoxValue").Text = "42";
                Ui.Find<Button>(dialog, "buttonOk").PerformClick();
            });
            Ui.Run(() => Ui.Find<Button>(form, "buttonNew").PerformClick());
            string[][] rows = Rows(form);
            Ui.Run(() => form.Close());

            Assert.Equal(42, new _CALBEZA().GetIntSetting(3, "MaxRows"));
            Assert.Contains(rows, r => r[3] == "MaxRows" && r[4] == "Integer" && r[6] == "42");
        }
    }
}
