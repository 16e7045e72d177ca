// Stand-in for the SQLiteKit asset's SQLiteDB / SQLiteQuery (asset not available): the database file is opened and read
// through Microsoft.Data.Sqlite. As SQLiteKit does (sqlite3_column_*), a NULL column reads as 0 / 0.0 / null, and the
// getters convert between column types the way SQLite does.
using System;
using Microsoft.Data.Sqlite;

public class SQLiteDB
{
    internal SqliteConnection connection;

    public void Open(string filename)
    {
        Close();
        SqliteConnectionStringBuilder b = new SqliteConnectionStringBuilder { DataSource = filename, Pooling = false };
        connection = new SqliteConnection(b.ToString());
        connection.Open();
    }

    public void Close()
    {
        if (connection == null) return;
        connection.Dispose();
        connection = null;
    }
}

public class SQLiteQuery
{
    SqliteCommand command;
    SqliteDataReader reader;

    public SQLiteQuery(SQLiteDB db, string query)
    {
        if (db == null || db.connection == null) throw new InvalidOperationException("SQLiteQuery: the database is not open");
        command = db.connection.CreateCommand();
        command.CommandText = query;
    }

    // Moves to the next row; false when there is none.
    public bool Step()
    {
        if (command == null) throw new InvalidOperationException("SQLiteQuery: released");
        if (reader == null) reader = command.ExecuteReader();
        return reader.Read();
    }

    public int GetInteger(string field)
    {
        int i = Column(field);
        return reader.IsDBNull(i) ? 0 : (int)reader.GetInt64(i);
    }

    public double GetDouble(string field)
    {
        int i = Column(field);
        return reader.IsDBNull(i) ? 0.0 : reader.GetDouble(i);
    }

    public string GetString(string field)
    {
        int i = Column(field);
        return reader.IsDBNull(i) ? null : reader.GetString(i);
    }

    public void Release()
    {
        if (reader != null) { reader.Dispose(); reader = null; }
        if (command != null) { command.Dispose(); command = null; }
    }

    int Column(string field)
    {
        if (reader == null) throw new InvalidOperationException("SQLiteQuery: Step() first");
        return reader.GetOrdinal(field);
    }
}
