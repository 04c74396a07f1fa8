using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs all window work on one STA thread, answers modal dialogs, and owns the shared
    /// database under Mono's CommonApplicationData.
    /// </summary>
    public static class Ui
    {
        private static readonly BlockingCollection<Action> _Work = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() => { foreach (Action action in _Work.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _Work.Add(() =>
                {
                    try { result = func(); }
                    catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                error.Throw();
            return result;
        }

        public static void Run(Action action)
        {
            Run<object>(() => { action(); return null; });
        }

        /// <summary>
        /// The next time a form of type T (matched by name, for Mono's own message box) opens on
        /// the window thread, answer it with the given action.
        /// </summary>
        public static void Answer(string typeName, Action<Form> answer)
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
                if (form == null)
                    return;
                Application.Idle -= idle;
                answer(form);
            };
            Application.Idle += idle;
        }

        /// <summary>
        /// The text of Mono's message box, which it draws rather than holding in a control.
        /// </summary>
        public static string MessageText(Form box)
        {
            return (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Clicks the button whose text (without its mnemonic) is the one given.
        /// </summary>
        public static void Click(Control root, string text)
        {
            All(root).OfType<Button>().First(b => b.Text.Replace("&", "") == text).PerformClick();
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }
    }

    public static class Db
    {
        public static readonly string Folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/CALBEZA Software";
        public static readonly string Pathname = Folder + "/CALBEZA.db";
        public static readonly string Ini = Folder + "/CALBEZA.ini";

        /// <summary>
        /// A new, empty database made from the schema that ships with the System Manager.
        /// </summary>
        public static void Create()
        {
            Directory.CreateDirectory(Folder);
            File.Delete(Ini);
            File.Delete(Pathname);
            Execute(File.ReadAllText(Path.Combine(Repo, "003_CALBEZASoftware/CALBEZA.sql")));
        }

        public static object Execute(string sql)
        {
            using (var conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + Pathname + ";Version=3;"))
            {
                conn.Open();
                using (var cmd = new System.Data.SQLite.SQLiteCommand(sql, conn))
                    return cmd.ExecuteScalar();
            }
        }

        public static string Repo
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Directory.Build.props")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                return dir;
            }
        }
    }
}

namespace Tests
{
    /// <summary>
    /// Runs the System Manager and licence server stand-in in this process, on the client's
    /// default ports, unless one already answers there.
    /// </summary>
    public static class Stub
    {
        static Stub()
        {
            System.Threading.Thread thread = new System.Threading.Thread(() => SystemServer.Server.Main(new string[0]));
            thread.IsBackground = true;
            thread.Start();
            System.Threading.Thread.Sleep(500);
        }

        public static _CALBEZA_Software._CALBEZA_System Client()
        {
            return new _CALBEZA_Software._CALBEZA_System(0);
        }

        public static _CALBEZA_Software._calbezaUser NewUser(string userId, string pin = "1234")
        {
            _CALBEZA_Software._calbezaUser user = new _CALBEZA_Software._calbezaUser();
            user.Username = "user" + userId;
            user.UserId = userId;
            user.Pin = pin;
            user.LastName = "Doe";
            user.FirstName = "Jane";
            return user;
        }

        /// <summary>
        /// Inserts the user and returns the id the server gave it.
        /// </summary>
        public static int Insert(_CALBEZA_Software._calbezaUser user)
        {
            var users = new System.Collections.Generic.List<_CALBEZA_Software._calbezaUser>();
            Client().InsertUser(user);
            Client().GetUsers("", "", ref users);
            return users.Last(u => u.UserId == user.UserId).Id;
        }
    }
}

namespace Tests
{
    /// <summary>
    /// A server program started on a free loopback port for the life of a test class, and ended
    /// with it.
    /// </summary>
    public class LoopbackServer : IDisposable
    {
        public readonly int Port = FreePort();
        private readonly System.Diagnostics.Process _Process;

        public LoopbackServer(string program, string arguments)
        {
            var info = new System.Diagnostics.ProcessStartInfo(program, string.Format(arguments, Port));
            info.UseShellExecute = false;
            info.RedirectStandardInput = info.RedirectStandardOutput = info.RedirectStandardError = true;
            _Process = System.Diagnostics.Process.Start(info);
            _Process.BeginOutputReadLine();
            _Process.BeginErrorReadLine();
            for (DateTime end = DateTime.Now.AddSeconds(30); ; Thread.Sleep(200))
            {
                try { new System.Net.Sockets.TcpClient("127.0.0.1", Port).Close(); return; }
                catch (System.Net.Sockets.SocketException) { if (DateTime.Now > end || _Process.HasExited) throw; }
            }
        }

        public static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (!_Process.HasExited)
                _Process.Kill();
        }
    }
}
