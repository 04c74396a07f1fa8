// Stand-in for the System.Data.SQLite provider: only the members the suite calls, handed on to
// Mono.Data.Sqlite (Debian's libmono-sqlite4.0-cil), which uses the system's libsqlite3.
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    /// <summary>
    /// The constructor swaps every backslash in the whole connection string, not just in the path,
    /// for '/'. System.Data.SQLite itself leaves the string unchanged.
    /// </summary>
    public class SQLiteConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        // The suite builds its Data Source from Windows paths; '/' names the same file here.
        public SQLiteConnection(string connectionString) { Inner = new SqliteConnection(connectionString.Replace('\\', '/')); }
        public void Open() { Inner.Open(); }
        public SQLiteCommand CreateCommand() { return new SQLiteCommand(null, this); }
        public void Dispose() { Inner.Dispose(); }
    }

    public class SQLiteCommand : IDisposable
    {
        private readonly SqliteCommand _Inner;

        public SQLiteCommand(string commandText, SQLiteConnection connection)
        {
            _Inner = new SqliteCommand(commandText, connection.Inner);
            Parameters = new SQLiteParameterCollection(_Inner.Parameters);
        }
        public string CommandText { get { return _Inner.CommandText; } set { _Inner.CommandText = value; } }
        public CommandType CommandType { get { return _Inner.CommandType; } set { _Inner.CommandType = value; } }
        public int CommandTimeout { get { return _Inner.CommandTimeout; } set { _Inner.CommandTimeout = value; } }
        public SQLiteParameterCollection Parameters { get; private set; }
        public object ExecuteScalar() { return _Inner.ExecuteScalar(); }
        public SQLiteDataReader ExecuteReader() { return new SQLiteDataReader(_Inner.ExecuteReader()); }
        public int ExecuteNonQuery() { return _Inner.ExecuteNonQuery(); }
        public void Dispose() { _Inner.Dispose(); }
    }

    public class SQLiteParameterCollection
    {
        private readonly SqliteParameterCollection _Inner;

        internal SQLiteParameterCollection(SqliteParameterCollection inner) { _Inner = inner; }
        /// <summary>
        /// This stub returns nothing, whereas System.Data.SQLite returns the added SQLiteParameter.
        /// </summary>
        public void AddWithValue(string parameterName, object value) { _Inner.AddWithValue(parameterName, value); }
    }

    public class SQLiteDataReader : IDisposable
    {
        private readonly SqliteDataReader _Inner;

        internal SQLiteDataReader(SqliteDataReader inner) { _Inner = inner; }
        public bool Read() { return _Inner.Read(); }
        public object this[string name] { get { return _Inner[name]; } }
        public void Dispose() { _Inner.Dispose(); }
    }
}
