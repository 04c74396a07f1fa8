/*
 * Provides the settings manager window, which lists, filters, edits, adds and deletes rows of the
 * SQLite table tblSettings. On load it resolves the database path, builds the connection string,
 * reads command-line options and fills the application combo box, either from the _CALBEZA.AppCode
 * enum or from tblAppCodes. Setting the combo's selected index, typing in the user or key box, or
 * pressing F5 all rerun RefreshList, which requeries the table and rebuilds the list view. Edit,
 * New and Discard each open their own connection, change one row, then call RefreshList again so
 * the view matches the table. Each database method needs _ConnectionStr, which is only set in
 * Form1_Load.
 */
using System;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Drawing;

namespace _CALBEZA_Software
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Empty until Form1_Load sets it, so no database method works before the form has loaded.
        /// </summary>
        private string _ConnectionStr;
        /// <summary>
        /// Default location under the shared application-data folder; Form1_Load passes it to
        /// _CALBEZA.GetDatabasePathname and stores the path that call returns.
        /// </summary>
        private string _DatabasePathname = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\CALBEZA Software\\CALBEZA.db";

        /// <summary>
        /// Application whose combo entry is preselected; set by --app or -a, and left at 0 when
        /// neither is given or the number cannot be parsed.
        /// </summary>
        private _CALBEZA.AppCode _DefApp = 0; // The default app.
        private bool _ShowAllApps = false;
        /// <summary>
        /// Mirrors the combo entries except "[*] All", in the same "[code] name" form, and is
        /// handed to the edit dialog as its list of applications.
        /// </summary>
        private List<string> _AppStrList = new List<string>(); // The list of formatted app enum strings.
        /// <summary>
        /// Mask source for Password values; a mask is cut from it, so it can never be longer than
        /// this string.
        /// </summary>
        private const string _PwdChars = "*******************************************************************************";

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The returned path replaces the default one, and the connection string uses that
            // result.
            _DatabasePathname = _CALBEZA.GetDatabasePathname("CALBEZA", _DatabasePathname);
            _ConnectionStr = "Data Source=" + _DatabasePathname + ";Version=3;";

            try
            {
                // A failed registration only shows a warning; loading continues.
                _CALBEZA.RegisterApp(_CALBEZA.AppCode.SettingsManager, "Settings Manager");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Warning!\n\n" + ex, "Settings Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            labelVersion.Text = this.ProductVersion;

            // Paired with the AppStopped entry written in Form1_FormClosing.
            _CALBEZA.Log(_CALBEZA.AppCode.SettingsManager, _CALBEZA.EventCode.AppStarted, "", "");

            // Process command line parameters.
            string[] cl_params = Environment.GetCommandLineArgs();
            if (cl_params.Length > 1)
            {
                // Index 0 is the program path, so options start at index 1.
                for (int i = 1; i < cl_params.Length; i++)
                {
                    if ((cl_params[i].Equals("--app")) || (cl_params[i].Equals("-a")))
                    {
                        try
                        {
                            // If the option is last, cl_params[i + 1] throws and the error is
                            // ignored; a non-numeric value is ignored the same way, leaving
                            // _DefApp unchanged.
                            _DefApp = (_CALBEZA.AppCode)Convert.ToInt32(cl_params[i + 1]);
                        }
                        catch (Exception) { } // Ignore.
                        // Skips the number that follows the option so it is not read as an option
                        // itself.
                        i++;
                    }
                    else if (cl_params[i].Equals("--showallapps"))
                    {
                        _ShowAllApps = true;
                    }
                }
            }

            if (_ShowAllApps)
            {
                // Either fill sets SelectedIndex, which raises SelectedIndexChanged and so loads
                // the list for the first time.
                FillAppComboFromEnum();
            }
            else
            {
                FillAppComboFromDb();
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Written on every close path, including the Exit menu, since that item calls Close.
            _CALBEZA.Log(_CALBEZA.AppCode.SettingsManager, _CALBEZA.EventCode.AppStopped, "", "");
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Fill the drop-down list from the CALBEZA App Enum.
        /// </summary>
        private void FillAppComboFromEnum()
        {
            // combo_count tracks the index the next entry will get; it starts at 1 once "[*] All"
            // is added at index 0.
            int combo_index = 0;
            int combo_count = 0;

            comboBoxApplication.Items.Clear();
            comboBoxApplication.Items.Add("[*] All");
            combo_count++;

            _AppStrList.Clear();

            try
            {
                foreach (_CALBEZA.AppCode item in Enum.GetValues(typeof(_CALBEZA.AppCode)))
                {                    
                    try
                    {
                        try
                        {
                            if (item == _DefApp)
                            {
                                // If no enum member equals _DefApp, combo_index stays 0 and "[*]
                                // All" is selected.
                                combo_index = combo_count;
                            }
                        }
                        catch (Exception) { } // Ignore.
                        combo_count++;

                        // A member with value 5 named Foo becomes "[5] Foo"; RefreshList and
                        // buttonNew_Click both depend on this bracketed form.
                        string s = String.Format("[{0}] {1}", (int)item, item.ToString());
                        comboBoxApplication.Items.Add(s);
                        _AppStrList.Add(s);
                    }
                    catch (Exception) { } // Ignore.
                }
            }
            catch (Exception ex)
            {
                _CALBEZA.Log(_CALBEZA.AppCode.SettingsManager, _CALBEZA.EventCode.Debug, "", "Exception adding applications. <" + ex.Message + ">");
            }

            // The Items.Clear above reset the selection to -1, so this assignment always changes
            // it and raises SelectedIndexChanged.
            comboBoxApplication.SelectedIndex = combo_index;
        }

        /// <summary>
        /// Fill the drop-down list from the application codes stored in the database.
        /// </summary>
        private void FillAppComboFromDb()
        {
            int combo_index = 0;
            int combo_count = 0;

            comboBoxApplication.Items.Clear();
            comboBoxApplication.Items.Add("[*] All");
            combo_count++;

            _AppStrList.Clear();

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(_ConnectionStr))
                {
                    conn.Open();

                    string querystr = @"select * from tblAppCodes";

                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = querystr;
                        // Each row of tblAppCodes must have appCode and description columns.
                        SQLiteDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            try
                            {
                                try
                                {
                                    // Matches the stored code against _DefApp; an unparsable code
                                    // just fails the match and the row is still added.
                                    if (Convert.ToInt32(reader["appCode"]) == (int)_DefApp)
                                    {
                                        combo_index = combo_count;
                                    }
                                }
                                catch (Exception) { } // Ignore.
                                combo_count++;

                                // Builds the same "[code] description" form as the enum version,
                                // but with the stored description text.
                                string s = "[" + Convert.ToString(reader["appCode"]) + "] " + Convert.ToString(reader["description"]);
                                comboBoxApplication.Items.Add(s);
                                _AppStrList.Add(s);
                            }
                            catch (Exception) { } // Ignore. Just skip this record.
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _CALBEZA.Log(_CALBEZA.AppCode.SettingsManager, _CALBEZA.EventCode.Debug, "", "Exception querying for applications. <" + ex.Message + ">");
            }

            // Selects the _DefApp row if one was found, otherwise "[*] All", and so triggers the
            // first RefreshList.
            comboBoxApplication.SelectedIndex = combo_index;
        }

        private void comboBoxApplication_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Refresh the ListView control based on current search criteria.
        /// </summary>
        private void RefreshList()
        {
            listView1.Items.Clear();

            int app_code = -1;
            try
            {
                // Reads the first bracketed part of the combo text: "[12] Foo" gives 12, while
                // "[*] All" gives "*", which fails to convert and leaves app_code at -1, meaning
                // no application filter.
                app_code = Convert.ToInt32(Regex.Match(comboBoxApplication.Text, @"\[(.*?)\]").Groups[1].Value);
            }
            catch (Exception) { } // Ignore. It is okay to fail. This merely indicates no app code specified.

            string s_user = textBoxUser.Text;
            string s_key = textBoxKey.Text;


            string query = "";
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(_ConnectionStr))
                {
                    conn.Open();

                    query = @"select SETTINGS.*, APP.description from tblSettings SETTINGS ";
                    // A LEFT JOIN keeps settings whose appCode has no row in tblAppCodes; their
                    // description is null.
                    query += @"LEFT JOIN tblAppCodes APP ON SETTINGS.appCode = APP.appCode ";
                    // The always-true condition lets every filter below be appended with the same
                    // " AND ..." form.
                    query += @"WHERE 1=1";
                    if (app_code >= 0)
                    {
                        // app_code is an int, so only digits reach the query text.
                        query += String.Format(@" AND SETTINGS.appCode={0}", app_code);
                    }
                    if (s_user.Length > 0)
                    {
                        query += @" AND user LIKE @user";
                    }
                    if (s_key.Length > 0)
                    {
                        query += @" AND key LIKE @key";
                    }
                    query += @" ORDER BY APP.description ASC, SETTINGS.key ASC";

                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = query;
                        if (s_user.Length > 0)
                        {
                            // Wrapping in % makes this a substring match: typing "adm" matches a
                            // user "admin".
                            cmd.Parameters.AddWithValue("@user", "%" + s_user + "%");
                        }
                        if (s_key.Length > 0)
                        {
                            cmd.Parameters.AddWithValue("@key", "%" + s_key + "%");
                        }
                        SQLiteDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            try
                            {
                                // The Application column shows the enum name, not the stored
                                // description; a code with no enum member shows as its number.
                                _CALBEZA.AppCode app = (_CALBEZA.AppCode)Convert.ToInt32(reader["appCode"]);
                                string appStr = app.ToString();

                                string type = Convert.ToString(reader["type"]);
                                string origVal = Convert.ToString(reader["value"]);
                                string displayVal = origVal;
                                
                                // If the type is Password, set up the display value (the value the user will see in the ListView).
                                if (type == "Password")
                                {
                                    // A 6-character password becomes 6 asterisks, so the length is
                                    // visible but not the text.
                                    displayVal = _PwdChars.Substring(0, Math.Min(origVal.Length, _PwdChars.Length));  // Make the value the same length as the user's, but all asterisks.
                                }

                                // Subitem order follows the Columns collection: 0 app, 1 user, 2
                                // id, 3 key, 4 type, 5 real value in the zero-width Hidden Value
                                // column, 6 display value in the Value column. DoEdit and
                                // buttonDiscard_Click read these indexes.
                                ListViewItem item = new ListViewItem(new String[] { appStr, Convert.ToString(reader["user"]), Convert.ToString(reader["id"]), Convert.ToString(reader["key"]), type, origVal, displayVal });
                                listView1.Items.Add(item);
                            }
                            catch (Exception) { } // Ignore. Just skip this record.
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The query text is logged too; it holds only the LIKE placeholders, never the
                // typed user or key text.
                _CALBEZA.Log(_CALBEZA.AppCode.SettingsManager, _CALBEZA.EventCode.Debug, "", "Exception querying for setting records. <" + ex.Message + "> Query: " + query);
            }

            // Columns[Count - 1] is the Value column in collection order; a width of -2 asks
            // WinForms to size it to fit its header and contents.
            listView1.Columns[listView1.Columns.Count - 1].Width = -2; // Elongate the last column.
        }

        private void textBoxUser_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke, so each character typed reruns the query.
            RefreshList();
        }

        private void textBoxKey_TextChanged(object sender, EventArgs e)
        {
            RefreshList();
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            DoEdit();
        }

        /// <summary>
        /// Edit selected setting via a modal dialog box. Based on the user's selection, the setting will either be updated or remain unchanged.
        /// </summary>
        private void DoEdit()
        {
            // Nothing happens without a selection; only the first selected row is edited.
            if (listView1.SelectedItems.Count <= 0)
            {
                return;
            }

            // Retrieve the attribute values from the current selected list item.
            ListViewItem item = listView1.SelectedItems[0];

            FormEditSetting frmEdit = new FormEditSetting();
            frmEdit.AppStringList = _AppStrList;
            frmEdit.App = item.SubItems[0].Text;
            frmEdit.User = item.SubItems[1].Text;
            // The Id comes from the zero-width column; it is the only link back to the database
            // row.
            int id = Convert.ToInt32(item.SubItems[2].Text);
            frmEdit.Key = item.SubItems[3].Text;

            string type = item.SubItems[4].Text;

            // Parse the Type. If the Type is an Enum type, it may have a list of allowed values.
            // e.g. Enum[MyVal1,MyVal2,MyVal3]
            if (type.StartsWith("Enum"))
            {
                try
                {
                    // Pull out the allowed values.
                    int brac_start = type.IndexOf('[');
                    // For "Enum[A,B]" the brackets are at 4 and 8, so Substring(5, 3) yields
                    // "A,B". With no brackets both indexes are -1, Substring throws, and
                    // AllowedValues is not set.
                    int brac_end = type.IndexOf(']');

                    string values = type.Substring(brac_start + 1, brac_end - brac_start - 1);

                    // RemoveEmptyEntries drops blanks, so "A,,B," gives just A and B.
                    frmEdit.AllowedValues = values.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                }
                catch (Exception) { } // Ignore. Not required so do nothing.

                // The allowed values have been taken out, so use the plain Enum type.
                type = _CALBEZA.SettingType.Enum.ToString();
            }

            // Convert the type string to its respective enum value.
            try
            {
                // An unknown type name leaves frmEdit.Type unassigned instead of stopping the
                // edit.
                frmEdit.Type = (_CALBEZA.SettingType)Enum.Parse(typeof(_CALBEZA.SettingType), type);
            }
            catch (Exception) { } // Ignore.

            // If the type is Password, use the real password rather than the masked one.
            if (type == "Password")
            {
                // Index 5 holds the real password; index 6 would give the dialog the asterisk
                // mask.
                frmEdit.Value = item.SubItems[5].Text;
            }
            else
            {
                frmEdit.Value = item.SubItems[6].Text;
            }

            frmEdit.Editing = true;
            if (frmEdit.ShowDialog() == DialogResult.Cancel)
            {
                return; // Canceled, no change.
            }

            // Editing a pre-existing setting.
            int rows_affected = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(_ConnectionStr))
                {
                    conn.Open();

                    // Only value, type and user are written; the app and key of an existing
                    // setting are never changed here.
                    string query = String.Format(@"update tblSettings set value=@value, type=@type, user=@user where Id={0}", id);

                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = query;
                        cmd.Parameters.AddWithValue("@value", frmEdit.Value);
                        // The update stores frmEdit.TypeStr, whereas the insert in buttonNew_Click
                        // stores frmEdit.Type.ToString().
                        cmd.Parameters.AddWithValue("@type", frmEdit.TypeStr);
                        cmd.Parameters.AddWithValue("@user", frmEdit.User);
                        rows_affected = cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                _CALBEZA.Log(_CALBEZA.AppCode.SettingsManager, _CALBEZA.EventCode.Debug, "", "Exception deleting setting record. <" + ex.Message + ">");
            }

            // Zero rows means either an exception or no row with that Id; both give the same
            // failure message.
            if (rows_affected > 0)
            {
                RefreshList();
            }
            else
            {
                MessageBox.Show("Setting failed to update.", "Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            FormEditSetting frmEdit = new FormEditSetting();            
            frmEdit.Editing = false;
            frmEdit.AppStringList = _AppStrList;

            // Takes the text after "] ": "[5] Foo" gives "Foo" and "[*] All" gives "All", which
            // becomes the dialog's starting application.
            string app = comboBoxApplication.Text.Substring(comboBoxApplication.Text.IndexOf(']') + 2);
            frmEdit.App = app;

            if (frmEdit.ShowDialog() == DialogResult.Cancel)
            {
                return; // Canceled, no change.
            }

            // Inserting a new setting.
            int rows_affected = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(_ConnectionStr))
                {
                    conn.Open();

                    // The application code comes from the dialog and is formatted into the SQL
                    // text; the other fields are bound as parameters.
                    string query = String.Format(@"insert into tblSettings (appCode,user,key,value,type) values ({0},@user,@key,@value,@type)"
                        , frmEdit.AppCode);

                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = query;
                        cmd.Parameters.AddWithValue("@user", frmEdit.User);
                        cmd.Parameters.AddWithValue("@key", frmEdit.Key);
                        cmd.Parameters.AddWithValue("@value", frmEdit.Value);
                        cmd.Parameters.AddWithValue("@type", frmEdit.Type.ToString());
                        rows_affected = cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                _CALBEZA.Log(_CALBEZA.AppCode.SettingsManager, _CALBEZA.EventCode.Debug, "", "Exception inserting setting. <" + ex.Message + ">");
            }

            if (rows_affected > 0)
            {
                // The new row only appears if it matches the current application, user and key
                // filters.
                RefreshList();
            }
            else
            {
                MessageBox.Show("Failed to insert new setting.", "Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void buttonDiscard_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listView1.SelectedItems)
            {
                int id = Convert.ToInt32(item.SubItems[2].Text);
                string key = item.SubItems[3].Text;
                // Index 6 is the display value, so a password is shown masked in the confirmation.
                string value = item.SubItems[6].Text;

                // Asks once per setting: No keeps it, Yes deletes it by Id and refreshes, Cancel
                // ends the whole loop at once.
                DialogResult ans = MessageBox.Show("Permanently discard this setting?\n\n" + key + ": " + value, "Discard?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                switch (ans)
                {
                    case DialogResult.No:
                        break;
                    case DialogResult.Yes:
                        int result = DeleteSettingById(id);
                        if (result > 0)
                        {
                            RefreshList();
                        }
                        else
                        {
                            // The result shown is the affected-row count from DeleteSettingById,
                            // so it is 0 both for an error and for a missing row.
                            MessageBox.Show("Unable to discard setting!\n\nError: " + result.ToString(), "Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        break;
                    case DialogResult.Cancel:
                        return;
                }
            }
        }

        /// <summary>
        /// Returns the number of rows deleted, or 0 if nothing matched or the command threw;
        /// callers treat anything above 0 as success.
        /// </summary>
        private int DeleteSettingById(int id)
        {
            int affected = 0;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(_ConnectionStr))
                {
                    conn.Open();

                    // id is an int, so only digits are concatenated into the statement.
                    string query = @"delete from tblSettings where Id=" + id.ToString();

                    using (SQLiteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = query;
                        affected = cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                _CALBEZA.Log(_CALBEZA.AppCode.SettingsManager, _CALBEZA.EventCode.Debug, "", "Exception deleting setting record. <" + ex.Message + ">");
            }

            return affected;
        }

        private void listView1_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.LightGray, e.Bounds);
            // OwnerDraw is on, so the headers are drawn here with a light gray background and blue
            // text.
            e.Graphics.DrawString(e.Header.Text, e.Font, new SolidBrush(Color.Blue), e.Bounds);
        }

        private void listView1_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // Hands item drawing back to the system, so only the headers look custom while rows
            // and subitems draw as usual.
            e.DrawDefault = true;
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            // Same path as the Edit button.
            DoEdit(); // Edit selected item.
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Requeries with the current filters, picking up database changes made outside this
            // form.
            RefreshList();
        }
    }
}
