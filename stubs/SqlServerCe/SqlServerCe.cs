// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which cannot be had here. It holds only
// the members the add-in calls and hands the work on to SQLite through Debian's Mono.Data.Sqlite:
// an .sdf file here is an SQLite database.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeException : DbException
    {
        public SqlCeException(string message, Exception inner = null) : base(message, inner) { }

        // Every SQLite error reaches the caller as SqlCeException, the only type the add-in catches.
        internal static T Wrap<T>(Func<T> call)
        {
            try { return call(); }
            catch (SqliteException ex) { throw new SqlCeException(ex.Message, ex); }
        }
    }

    public sealed class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;
        private readonly string path;

        // "Data Source=<path>;Password=;...": backslashes in the path stand for folders.
        public SqlCeConnection(string connectionString)
        {
            foreach (string part in connectionString.Split(';'))
            {
                if (part.Trim().StartsWith("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    path = part.Substring(part.IndexOf('=') + 1).Trim().Replace('\\', '/');
                }
            }
            // Write-ahead logging lets one connection write while another holds a read transaction
            // open, as SQL Server Compact allows. Mono.Data.Sqlite sets the mode at each open.
            Inner = new SqliteConnection("Data Source=" + path + ";Journal Mode=WAL");
        }

        public void Open()
        {
            // SQL Server Compact refuses a missing file, where SQLite would create it.
            if (!File.Exists(path))
            {
                throw new SqlCeException("No database file at " + path);
            }
            SqlCeException.Wrap(() => { Inner.Open(); return 0; });
        }

        // A deferred transaction takes no write lock until it writes, so other connections may
        // write meanwhile, as under SQL Server Compact; Mono.Data.Sqlite's default is immediate.
        public SqlCeTransaction BeginTransaction()
        {
            return new SqlCeTransaction(SqlCeException.Wrap(() => Inner.BeginTransaction(true)));
        }

        public void Close() { Inner.Close(); }

        public void Dispose() { Inner.Dispose(); }
    }

    public sealed class SqlCeTransaction
    {
        private readonly SqliteTransaction inner;

        internal SqlCeTransaction(SqliteTransaction transaction) { inner = transaction; }

        public void Commit() { SqlCeException.Wrap(() => { inner.Commit(); return 0; }); }

        public void Rollback() { SqlCeException.Wrap(() => { inner.Rollback(); return 0; }); }
    }

    public sealed class SqlCeParameter
    {
        internal readonly string Name;
        internal readonly object Value;

        public SqlCeParameter(string parameterName, object value)
        {
            Name = parameterName;
            Value = value;
        }
    }

    public sealed class SqlCeCommand : IDisposable
    {
        private readonly string commandText;
        private readonly SqlCeConnection connection;

        public List<SqlCeParameter> Parameters { get; } = new List<SqlCeParameter>();

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            // SQL Server Compact's N'...' literals are plain '...' literals in SQLite.
            this.commandText = Regex.Replace(commandText, @"(?<![\w'])N'", "'");
            this.connection = connection;
        }

        // A new SQLite command for each run: disposing it finalizes its statement, which would
        // otherwise keep the database locked after the connection is closed.
        internal SqliteCommand Prepared()
        {
            SqliteCommand cmd = new SqliteCommand(commandText, connection.Inner);
            foreach (SqlCeParameter parm in Parameters)
            {
                cmd.Parameters.Add(new SqliteParameter(parm.Name, parm.Value ?? DBNull.Value));
            }
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            return SqlCeException.Wrap(() =>
            {
                using (SqliteCommand cmd = Prepared())
                {
                    return cmd.ExecuteNonQuery();
                }
            });
        }

        public object ExecuteScalar()
        {
            object value = SqlCeException.Wrap(() =>
            {
                using (SqliteCommand cmd = Prepared())
                {
                    return cmd.ExecuteScalar();
                }
            });
            // SQL Server Compact gives int for COUNT, MAX and int columns, where SQLite gives long.
            if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
            {
                return (int)(long)value;
            }
            return value;
        }

        public void Dispose() { }
    }

    public sealed class SqlCeDataAdapter
    {
        internal readonly SqliteDataAdapter Inner = new SqliteDataAdapter();

        public SqlCeCommand SelectCommand { get; }

        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection connection)
            : this(new SqlCeCommand(selectCommandText, connection)) { }

        public SqlCeDataAdapter(SqlCeCommand selectCommand) { SelectCommand = selectCommand; }

        public int Fill(DataSet dataSet, string srcTable)
        {
            DataTable table = dataSet.Tables[srcTable] ?? dataSet.Tables.Add(srcTable);
            return SqlCeException.Wrap(() =>
            {
                using (SqliteCommand cmd = SelectCommand.Prepared())
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (!table.Columns.Contains(reader.GetName(i)))
                        {
                            table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                        }
                    }
                    int count = 0;
                    for (; reader.Read(); count++)
                    {
                        DataRow row = table.NewRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row[reader.GetName(i)] = ReadValue(reader, i);
                        }
                        table.Rows.Add(row);
                    }
                    table.AcceptChanges();
                    return count;
                }
            });
        }

        private static object ReadValue(SqliteDataReader reader, int i)
        {
            try
            {
                return reader.GetValue(i);
            }
            catch (FormatException)
            {
                // A datetime column can hold culture-formatted text (a DateTime's ToString()), which
                // SQL Server Compact stores as a date; Mono.Data.Sqlite only parses ISO 8601.
                return DateTime.Parse(reader.GetString(i), CultureInfo.CurrentCulture);
            }
        }

        // Writes the table's changed rows with the commands a SqlCeCommandBuilder made.
        public int Update(DataSet dataSet, string srcTable)
        {
            using (Inner.SelectCommand = SelectCommand.Prepared())
            {
                return SqlCeException.Wrap(() => Inner.Update(dataSet, srcTable));
            }
        }
    }

    public sealed class SqlCeCommandBuilder
    {
        // The builder hooks itself to the adapter and makes the INSERT, UPDATE and DELETE it needs.
        public SqlCeCommandBuilder(SqlCeDataAdapter adapter)
        {
            new SqliteCommandBuilder(adapter.Inner);
        }
    }
}
