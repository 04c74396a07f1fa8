/*
 * Tests the settings, logging, app registration, tag substitution and file helpers of _CALBEZA
 * against a database that the constructor rebuilds before every test. Each test calls the API,
 * then reads tblSettings, tblEvents or tblAppCodes directly through Db.Execute to check the rows
 * that were written. A single _CALBEZA instance is created after Db.Create, so it sees the new
 * empty database and a missing ini file.
 */
using System;
using System.IO;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    public class SettingsApiTests
    {
        private readonly _CALBEZA _Calbeza;

        public SettingsApiTests()
        {
            // The database and ini must be recreated before the _CALBEZA instance is built,
            // because test 128 shows that the constructor reads the ini to choose
            // DatabasePathname.
            Db.Create();
            _Calbeza = new _CALBEZA();
        }

        [Fact]
        public void GetSettingReadsTheUserThenDefaultThenAddsTheDefaultForTheUser()
        {
            // An empty user writes the shared row, which is stored under DEFAULT (see the Size
            // test). jane also gets her own row for the same key.
            _Calbeza.SetStringSetting(10, "", "Folder", "shared");
            _Calbeza.SetStringSetting(10, "jane", "Folder", "own");

            Assert.Equal("own", _Calbeza.GetStringSetting(10, "Folder", "jane"));
            // joe has no row of his own, so the lookup falls back to the DEFAULT value.
            Assert.Equal("shared", _Calbeza.GetStringSetting(10, "Folder", "joe"));
            // Passing false as the last argument returns the default without storing it. The count
            // on the next line proves that nothing was written.
            Assert.Equal("d", _Calbeza.GetStringSetting(10, "Missing", "joe", "d", false));
            Assert.Equal(0L, Db.Execute("select count(*) from tblSettings where key='Missing'"));
            // Without that flag the default is written back under the asking user, here joe, with
            // type String.
            Assert.Equal("d", _Calbeza.GetStringSetting(10, "Missing", "joe", "d"));
            Assert.Equal("joe", Db.Execute("select user from tblSettings where key='Missing'"));
            Assert.Equal("String", Db.Execute("select type from tblSettings where key='Missing'"));
        }

        [Fact]
        public void TypedGettersParseTheStoredText()
        {
            // A missing int setting returns its default and stores it as the text "5".
            Assert.Equal(5, _Calbeza.GetIntSetting(3, "Count", "", 5));
            Assert.Equal("5", Db.Execute("select value from tblSettings where key='Count'"));
            _Calbeza.SetStringSetting(3, "", "Count", "abc");
            // Text that is not a number reads as 0, not as the default 5, because a row now
            // exists.
            Assert.Equal(0, _Calbeza.GetIntSetting(3, "Count", "", 5));

            Assert.True(_Calbeza.GetBoolSetting(3, "Flag", "", true));
            Assert.Equal("Boolean", Db.Execute("select type from tblSettings where key='Flag'"));
            // Each of these texts counts as true.
            foreach (string text in new[] { "yes", "1", "T" })
            {
                _Calbeza.SetStringSetting(3, "", "Flag", text);
                Assert.True(_Calbeza.GetBoolSetting(3, "Flag"));
            }
            foreach (string text in new[] { "no", "0", "" })
            {
                _Calbeza.SetStringSetting(3, "", "Flag", text);
                // The default of true is ignored here because a row exists. Its text, including
                // the empty string, reads as false.
                Assert.False(_Calbeza.GetBoolSetting(3, "Flag", "", true));
            }
        }

        [Fact]
        public void SetSettingUpdatesOneRowAndItsType()
        {
            Assert.Equal(_CALBEZA.Result.OK, _Calbeza.SetIntSetting(3, "", "Size", 1));
            // Writing a bool to the same key as the int replaces that row and its type instead of
            // adding a second row.
            Assert.Equal(_CALBEZA.Result.OK, _Calbeza.SetBoolSetting(3, "", "Size", true));
            Assert.Equal(1L, Db.Execute("select count(*) from tblSettings where key='Size' and user='DEFAULT'"));
            Assert.Equal("Boolean", Db.Execute("select type from tblSettings where key='Size'"));
            // The stored bool text is "True", which is what the string getter returns.
            Assert.Equal("True", _Calbeza.GetStringSetting(3, "Size"));
        }

        [Fact]
        public void DeleteSettingMatchesExactlyOrAsALikePattern()
        {
            foreach (string key in new[] { "max_size", "MaxXSize", "maxsize", "Other" })
                _Calbeza.SetStringSetting(3, "", key, "v");
            _Calbeza.SetStringSetting(4, "", "maxsize", "v");

            // A key with no wildcard removes only app 3's maxsize. That leaves 4 of the 5 rows,
            // including app 4's copy.
            Assert.Equal(_CALBEZA.Result.OK, _Calbeza.DeleteSetting(3, "", "maxsize"));
            Assert.Equal(4L, Db.Execute("select count(*) from tblSettings"));
            // As a LIKE pattern, _ matches one character and ASCII case is ignored. So both
            // max_size and MaxXSize go, and app 3 keeps only Other.
            Assert.Equal(_CALBEZA.Result.OK, _Calbeza.DeleteSetting(3, "", "max_size"));
            Assert.Equal("Other", Db.Execute("select group_concat(key) from tblSettings where appCode=3"));
            // Deleting a key that matches no row still reports OK.
            Assert.Equal(_CALBEZA.Result.OK, _Calbeza.DeleteSetting(3, "", "Nothing"));
        }

        [Fact]
        public void LogWritesAnEventRowAndReportsFailure()
        {
            Assert.Equal(0, _Calbeza.Log(_CALBEZA.AppCode.SystemManager, _CALBEZA.EventCode.Save, "", "saved"));
            // With an empty user, the row records Environment.UserName and the machine name. The
            // enums are stored as the numbers 1014 and 17.
            Assert.Equal("1014|17|" + Environment.UserName + "|" + Environment.MachineName + "|saved",
                Db.Execute("select eventCode||'|'||appCode||'|'||user||'|'||machineName||'|'||note from tblEvents"));

            Db.Execute("drop table tblEvents");
            // Once the table is gone, Log returns -1 and puts the database error text in
            // LastErrorStr.
            Assert.Equal(-1, _Calbeza.Log(1, 1, "u", "n"));
            Assert.Contains("tblEvents", _Calbeza.LastErrorStr);
        }

        [Fact]
        public void RegisterAppKeepsTheFirstDescriptionAndNeedsTheDatabase()
        {
            Assert.Equal(_CALBEZA.Result.OK, _Calbeza.RegisterApp(_CALBEZA.AppCode.MediaPlayer, "Player"));
            // Registering the same code again reports OK but keeps the first description.
            // group_concat shows that only one row exists.
            Assert.Equal(_CALBEZA.Result.OK, _Calbeza.RegisterApp(_CALBEZA.AppCode.MediaPlayer, "Other"));
            Assert.Equal("Player", Db.Execute("select group_concat(description) from tblAppCodes where appCode=18"));

            _Calbeza.DatabasePathname = Db.Folder + "/none.db";
            // A database path that does not exist is reported rather than created; the next line
            // checks that no file appeared.
            Assert.Equal(_CALBEZA.Result.SourceFileNotFound, _Calbeza.RegisterApp(_CALBEZA.AppCode.MediaPlayer, "Player"));
            Assert.False(File.Exists(Db.Folder + "/none.db"));
        }

        [Fact]
        public void DoSubstitutionsFillsTheTags()
        {
            _Calbeza.AppLogin = "jane";
            // <fn> gives the name without extension and <fe> the extension with its dot.
            // <applogin> and <yyyymmdd> are filled in, and an unknown tag such as <foo> comes back
            // in braces.
            Assert.Equal("note.wav|jane|" + DateTime.Now.ToString("yyyyMMdd") + "|{foo}", _Calbeza.DoSubstitutions("<fn><fe>|<applogin>|<yyyymmdd>|<foo>", @"c:\x\note.wav"));
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/a", _Calbeza.DoSubstitutions("<programdata>/a"));

            string[] upper = _Calbeza.DoSubstitutions("<GUID>|<GUID>").Split('|');
            string[] lower = _Calbeza.DoSubstitutions("<guid>|<guid>").Split('|');
            // Each upper-case <GUID> gets a new value.
            Assert.NotEqual(upper[0], upper[1]);
            // A lower-case <guid> repeats one value within a call.
            Assert.Equal(lower[0], lower[1]);
            // Guid.Parse throws if the substituted text is not a GUID.
            Guid.Parse(upper[0]);
        }

        [Fact]
        public void GetDatabasePathnameTakesAnExistingFileNamedInTheIni()
        {
            string other = Db.Folder + "/other.db";
            File.WriteAllText(other, "");
            try
            {
                // There is no ini yet, so the default is returned.
                Assert.Equal("def", _Calbeza.GetDatabasePathname("CALBEZA", "def"));
                // The ini value uses the <programdata> tag and CRLF line ends, and it names a file
                // that exists.
                File.WriteAllText(Db.Ini, "[CALBEZA]\r\nDatabase=<programdata>/CALBEZA Software/other.db\r\n");
                Assert.Equal(other, _Calbeza.GetDatabasePathname("CALBEZA", "def"));
                // A new instance picks up the same path from the ini in its constructor.
                Assert.Equal(other, new _CALBEZA().DatabasePathname);
                File.WriteAllText(Db.Ini, "[CALBEZA]\nDatabase=" + Db.Folder + "/missing.db\n");
                // A path named in the ini is used only if the file exists. Here it is missing, and
                // lines end with LF.
                Assert.Equal("def", _Calbeza.GetDatabasePathname("CALBEZA", "def"));
                // A section that the ini lacks also falls back to the default.
                Assert.Equal("def", _Calbeza.GetDatabasePathname("Archive", "def"));
            }
            finally
            {
                File.Delete(Db.Ini);
                File.Delete(other);
            }
        }

        [Fact]
        public void MoveFileToFolderReplacesOrKeepsAnExistingFile()
        {
            string from = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string to = Directory.CreateDirectory(Path.Combine(from, "to")).FullName;
            File.WriteAllText(from + "/a.wav", "new");
            File.WriteAllText(to + "/a.wav", "old");
            string destination = "", result = "";

            // Without overwrite, an existing destination stops the move and leaves both files as
            // they were.
            Assert.Equal(_CALBEZA.Result.DestinationFileAlreadyExists, _Calbeza.MoveFileToFolder(from + "/a.wav", to, false, ref destination, ref result));
            Assert.Equal("old", File.ReadAllText(to + "/a.wav"));
            Assert.True(File.Exists(from + "/a.wav"));
            Assert.Equal(_CALBEZA.Result.OK, _Calbeza.MoveFileToFolder(from + "/a.wav", to, true, ref destination, ref result));
            // The destination path comes back through the ref argument.
            Assert.Equal("new", File.ReadAllText(destination));
            Assert.False(File.Exists(from + "/a.wav"));
            // The source was already moved, so a second move ends in Exception.
            Assert.Equal(_CALBEZA.Result.Exception, _Calbeza.MoveFileToFolder(from + "/a.wav", to, true, ref destination, ref result));
            Directory.Delete(from, true);
        }

        [Fact]
        public void FileOldEnoughNeedsEveryTimeBeforeTheCutOff()
        {
            string file = Path.GetTempFileName();
            FileInfo info = new FileInfo(file);
            // A file that was just created is not old enough.
            Assert.False(_CALBEZA.FileOldEnough(info, 60));
            File.SetCreationTime(file, DateTime.Now.AddMinutes(-5));
            File.SetLastAccessTime(file, DateTime.Now.AddMinutes(-5));
            File.SetLastWriteTime(file, DateTime.Now.AddMinutes(-5));
            // Once creation, access and write times all sit five minutes back, the file passes the
            // 60 cut-off.
            Assert.True(_CALBEZA.FileOldEnough(new FileInfo(file), 60));
            // One recent time is enough to fail the check again.
            File.SetLastWriteTime(file, DateTime.Now);
            Assert.False(_CALBEZA.FileOldEnough(new FileInfo(file), 60));
            File.Delete(file);
        }
    }
}
