// Stand-in for the SqliteForUnity3D plug-in: its connections are Microsoft.Data.Sqlite ones; opening creates the file.
using System;
using Microsoft.Data.Sqlite;

namespace SqliteForUnity3D
{
    public interface ISQLiteConnection : IDisposable
    {
        SqliteConnection Connection { get; }
    }

    public class ConnectionFactory
    {
        public ISQLiteConnection Create(string databasePath)
        {
            var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = databasePath }.ToString());
            connection.Open();
            return new SQLiteConnection(connection);
        }

        class SQLiteConnection : ISQLiteConnection
        {
            public SQLiteConnection(SqliteConnection connection) { Connection = connection; }
            public SqliteConnection Connection { get; private set; }
            public void Dispose() { Connection.Dispose(); }
        }
    }
}
