// Stand-in for ElevateDB's .NET data provider (Elevate.ElevateDB.Data): it hands each statement on to
// SQLite through Mono.Data.Sqlite, in the file named by DATABASE in the connection string plus ".db".
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Elevate.ElevateDB.Data
{
    public class EDBConnection
    {
        internal SqliteConnection Sqlite;
        public EDBConnection() { }
        public EDBConnection(string ConnectionString)
        {
            string database = ConnectionString.Split(';').Select(part => part.Split('=')).First(pair => pair[0] == "DATABASE")[1];
            Sqlite = new SqliteConnection("Data Source=" + database + ".db");
        }
        public ConnectionState State { get { return Sqlite?.State ?? ConnectionState.Closed; } }
        public void Open() { Sqlite.Open(); }
        public void Close() { Sqlite.Close(); }
    }

    public class EDBCommand
    {
        private readonly SqliteCommand Command;
        public EDBCommand(string CMD, EDBConnection Connection)
        {
            // TO and Group name columns here but are SQLite keywords: quote them outside string literals
            CMD = Regex.Replace(CMD, @"'[^']*'|\b(TO|Group)\b", m => m.Groups[1].Success ? "\"" + m.Value + "\"" : m.Value);
            Command = new SqliteCommand(CMD, Connection.Sqlite);
        }
        public int ExecuteNonQuery() { return Command.ExecuteNonQuery(); }
        /// <summary>
        /// The rows are read at once, so no SQLite statement stays open to hold a lock on the file
        /// </summary>
        public DbDataReader ExecuteReader()
        {
            var table = new DataTable();
            using (var reader = Command.ExecuteReader()) { table.Load(reader); }
            return table.CreateDataReader();
        }
    }
}
