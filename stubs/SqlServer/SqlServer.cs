// Stands in for Microsoft SQL Server: a small TDS 7.4 server on 127.0.0.1 for Mono's System.Data.SqlClient that runs
// the SQL it receives on SQLite, one file per database (<data folder>/<name>.db). The SQL Server dialect that EF and
// the program send is rewritten where SQLite lacks it. A stored procedure is the SQLite script <proc folder>/<Name>.sql.
// Usage: mono SqlServer.exe [-port 14330] [-data <folder>] [-procs <folder>] [-schema <schema.sql>]
// (each also readable as an appSettings key of SqlServer.exe.config).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    internal static class Program
    {
        internal static string DataFolder;
        internal static string ProcFolder;
        internal static string SchemaScript;

        private static void Main(string[] args)
        {
            int port = int.Parse(Setting(args, "port") ?? "14330");
            DataFolder = Path.GetFullPath(Setting(args, "data") ?? "data");
            ProcFolder = Path.GetFullPath(Setting(args, "procs") ?? DataFolder);
            SchemaScript = Setting(args, "schema") != null ? Path.GetFullPath(Setting(args, "schema")) : null;
            Directory.CreateDirectory(DataFolder);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:{0}, databases in {1}, procedures in {2}", port, DataFolder, ProcFolder);
            while (true)
            {
                Session session = new Session(listener.AcceptTcpClient());
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }

        private static string Setting(string[] args, string name)
        {
            int i = Array.FindIndex(args, a => a.TrimStart('-', '/').Equals(name, StringComparison.OrdinalIgnoreCase));
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : ConfigurationManager.AppSettings[name];
        }
    }

    internal sealed class SqlError : Exception
    {
        internal readonly int Number;

        internal SqlError(int number, string message) : base(message)
        {
            Number = number;
        }
    }

    // A parameter of an RPC call; a table-valued one has Rows (its columns in Info.Columns) instead of a Value.
    internal sealed class Param
    {
        internal string Name;
        internal bool Output;
        internal TypeInfo Info;
        internal object Value;
        internal List<object[]> Rows;
    }

    internal sealed class TypeInfo
    {
        internal byte Type;
        internal int Length;
        internal byte Precision;
        internal byte Scale;
        internal List<TypeInfo> Columns;
        internal bool Default;
    }

    // A MARS (SMP) session of a connection: sequence numbers sent and received, the client's window, the reply packets
    // that wait for it.
    internal sealed class SmpSession
    {
        internal uint Sent;
        internal uint Received;
        internal uint Window = 4;
        internal readonly Queue<byte[]> Waiting = new Queue<byte[]>();
    }

    // A result column as sent: TDS type (INTN, BITN, FLTN, DATETIMN, DECIMALN, GUID, NVARCHAR, BIGVARBINARY) and size.
    internal sealed class Column
    {
        internal string Name;
        internal byte Type;
        internal int Size;
        internal byte Scale;
    }

    internal sealed class TdsReader
    {
        private readonly byte[] _data;
        internal int Pos;

        internal TdsReader(byte[] data)
        {
            _data = data;
        }

        internal bool More { get { return Pos < _data.Length; } }
        internal byte Peek { get { return _data[Pos]; } }
        internal int Remaining { get { return _data.Length - Pos; } }

        internal byte U8()
        {
            return _data[Pos++];
        }

        internal int U16()
        {
            Pos += 2;
            return BitConverter.ToUInt16(_data, Pos - 2);
        }

        internal uint U32()
        {
            Pos += 4;
            return BitConverter.ToUInt32(_data, Pos - 4);
        }

        internal ulong U64()
        {
            Pos += 8;
            return BitConverter.ToUInt64(_data, Pos - 8);
        }

        internal byte[] Bytes(int count)
        {
            byte[] bytes = new byte[count];
            Buffer.BlockCopy(_data, Pos, bytes, 0, count);
            Pos += count;
            return bytes;
        }

        internal string Text(int chars)
        {
            return Encoding.Unicode.GetString(Bytes(chars * 2));
        }

        internal string BVarChar()
        {
            return Text(U8());
        }

        // ALL_HEADERS (transaction descriptor etc.) before a SQL batch, an RPC or a transaction request.
        internal void SkipHeaders()
        {
            Pos += (int)BitConverter.ToUInt32(_data, Pos);
        }
    }

    internal sealed class Session
    {
        private const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, DateTimeN = 0x6F, DecimalN = 0x6A, Guid = 0x24;
        private const byte NVarChar = 0xE7, VarBinary = 0xA5;
        private const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        private const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20, SelectCommand = 0xC1;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1_General_CI_AS
        private static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);
        private static readonly Dictionary<byte, int> FixedLengths = new Dictionary<byte, int>
        {
            { 0x1F, 0 }, { 0x30, 1 }, { 0x32, 1 }, { 0x34, 2 }, { 0x38, 4 }, { 0x3A, 4 }, { 0x3B, 4 }, { 0x3C, 8 },
            { 0x3D, 8 }, { 0x3E, 8 }, { 0x7A, 4 }, { 0x7F, 8 }
        };
        private static long _lastTransaction;
        private static readonly Dictionary<string, int> Drops = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        private readonly TcpClient _client;
        private readonly Stream _stream;
        private MemoryStream _out = new MemoryStream();
        private BinaryWriter _w;
        private int _packetSize = 4096;
        private string _loginDatabase;
        private string _database;
        private string _path;
        private SqliteConnection _db;
        private long _transaction;
        private int _drops;
        private readonly Dictionary<ushort, SmpSession> _smp = new Dictionary<ushort, SmpSession>();
        private ushort _sid;
        private Dictionary<string, string> _columnKinds;

        internal Session(TcpClient client)
        {
            _client = client;
            _stream = client.GetStream();
            _w = new BinaryWriter(_out);
        }

        internal void Run()
        {
            try
            {
                byte type, status;
                byte[] message;
                while ((message = Receive(out type, out status)) != null)
                {
                    if (_path != null && (!File.Exists(_path) || DropCount(_path) != _drops))
                    {
                        if ((status & 0x18) == 0)
                        {
                            break; // the database was dropped: its connections end, as with ROLLBACK IMMEDIATE
                        }
                        _database = null; // a pooled connection taken anew logs in to its database again
                    }
                    try
                    {
                        if ((status & 0x18) != 0)
                        {
                            ResetConnection((status & 0x08) != 0);
                        }
                        Handle(type, new TdsReader(message));
                    }
                    catch (Exception e)
                    {
                        SqlError error = e as SqlError;
                        string text = e is SqliteException ? e.Message.Split('\n').Last().Trim() : e.Message;
                        // SQLite failures, constraint violations included, reach the client as
                        // error 50000 with SQLite's last message line, where SQL Server would send
                        // its own numbers, such as 2627 for a duplicate key or 547 for a
                        // foreign-key conflict.
                        WriteError(error != null ? error.Number : 50000, text);
                        WriteDone(type == 0x03 ? DoneProc : Done, DoneError, 0, 0);
                        Console.Error.WriteLine("{0}: {1}", _database, text);
                    }
                    Send();
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                if (_db != null)
                {
                    _db.Dispose();
                }
                _client.Close();
            }
        }

        private void Handle(byte type, TdsReader r)
        {
            switch (type)
            {
                case 0x12:
                    PreLogin();
                    break;
                case 0x10:
                    Login(r);
                    break;
                case 0x01:
                    r.SkipHeaders();
                    long affected = Execute(r.Text(r.Remaining / 2), new List<Param>(), Done);
                    WriteDone(Done, affected >= 0 ? DoneCount : 0, 0, affected);
                    break;
                case 0x03:
                    Rpc(r);
                    break;
                case 0x0E:
                    TransactionRequest(r);
                    break;
                case 0x06:
                    // An attention only gets its acknowledging DONE. Each request has already run
                    // to its end before the next message is read, so nothing is cancelled as it
                    // would be on SQL Server.
                    WriteDone(Done, DoneAttention, 0, 0);
                    break;
                default:
                    // Other requests, bulk load (0x07) among them, end in an error here, where SQL
                    // Server would carry them out.
                    throw new SqlError(50000, "Unsupported TDS message type 0x" + type.ToString("X2") + ".");
            }
        }

        #region Packets and tokens

        private byte[] Receive(out byte type, out byte status)
        {
            MemoryStream message = new MemoryStream();
            byte[] packet;
            type = status = 0;
            do
            {
                if ((packet = ReadPacket()) == null)
                {
                    return null;
                }
                type = packet[0];
                status |= packet[1];
                message.Write(packet, 8, packet.Length - 8);
            }
            while ((packet[1] & 0x01) == 0);
            return message.ToArray();
        }

        // One TDS packet. With MARS each comes in an SMP DATA packet of its session (SMID 0x53); SYN, ACK and FIN
        // are handled here: the client's window (the sequence numbers it can take) lets the waiting replies go out.
        private byte[] ReadPacket()
        {
            while (true)
            {
                byte[] header = new byte[8];
                if (!ReadFully(header))
                {
                    return null;
                }
                if (header[0] != 0x53)
                {
                    byte[] tds = new byte[(header[2] << 8) | header[3]];
                    Buffer.BlockCopy(header, 0, tds, 0, 8);
                    return ReadFully(tds, 8) ? tds : null;
                }
                byte[] smp = new byte[16];
                Buffer.BlockCopy(header, 0, smp, 0, 8);
                if (!ReadFully(smp, 8))
                {
                    return null;
                }
                ushort sid = BitConverter.ToUInt16(smp, 2);
                SmpSession session;
                if (!_smp.TryGetValue(sid, out session))
                {
                    _smp[sid] = session = new SmpSession();
                }
                if (smp[1] == 0x04) // FIN
                {
                    _smp.Remove(sid);
                    continue;
                }
                session.Window = BitConverter.ToUInt32(smp, 12);
                Flush(sid, session);
                if (smp[1] != 0x08) // SYN, ACK
                {
                    continue;
                }
                byte[] packet = new byte[BitConverter.ToUInt32(smp, 4) - 16];
                if (!ReadFully(packet))
                {
                    return null;
                }
                session.Received = BitConverter.ToUInt32(smp, 8);
                _sid = sid;
                if ((packet[1] & 0x01) == 0)
                {
                    _stream.Write(SmpHeader(0x02, sid, session.Sent - 1, 0, session), 0, 16); // ACK: more of the message may come
                }
                return packet;
            }
        }

        private static byte[] SmpHeader(byte flags, ushort sid, uint sequence, int length, SmpSession session)
        {
            byte[] header = new byte[16];
            header[0] = 0x53;
            header[1] = flags;
            BitConverter.GetBytes(sid).CopyTo(header, 2);
            BitConverter.GetBytes((uint)(16 + length)).CopyTo(header, 4);
            BitConverter.GetBytes(sequence).CopyTo(header, 8);
            BitConverter.GetBytes(session.Received + 1000).CopyTo(header, 12); // the window given to the client
            return header;
        }

        // Sends the session's waiting reply packets that the client's window allows.
        private void Flush(ushort sid, SmpSession session)
        {
            while (session.Waiting.Count > 0 && BitConverter.ToUInt32(session.Waiting.Peek(), 8) < session.Window)
            {
                byte[] packet = session.Waiting.Dequeue();
                _stream.Write(packet, 0, packet.Length);
            }
        }

        private bool ReadFully(byte[] buffer, int read = 0)
        {
            for (int n; read < buffer.Length; read += n)
            {
                if ((n = _stream.Read(buffer, read, buffer.Length - read)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        // The reply, as tabular result packets.
        private void Send()
        {
            byte[] data = _out.ToArray();
            _out = new MemoryStream();
            _w = new BinaryWriter(_out);
            int offset = 0;
            byte packetId = 1;
            SmpSession session;
            bool mars = _smp.TryGetValue(_sid, out session);
            do
            {
                int count = Math.Min(_packetSize - 8, data.Length - offset);
                byte[] packet = new byte[count + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(offset + count == data.Length ? 1 : 0);
                packet[2] = (byte)((count + 8) >> 8);
                packet[3] = (byte)(count + 8);
                packet[5] = 51;
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, count);
                if (mars)
                {
                    session.Waiting.Enqueue(SmpHeader(0x08, _sid, session.Sent++, packet.Length, session).Concat(packet).ToArray());
                }
                else
                {
                    _stream.Write(packet, 0, packet.Length);
                }
                offset += count;
            }
            while (offset < data.Length);
            if (mars)
            {
                Flush(_sid, session);
            }
        }

        private void WriteText(string text)
        {
            _w.Write(Encoding.Unicode.GetBytes(text));
        }

        private void WriteBVarChar(string text)
        {
            _w.Write((byte)text.Length);
            WriteText(text);
        }

        // A token with a USHORT length before its body.
        private void WriteToken(byte token, Action body)
        {
            BinaryWriter outer = _w;
            MemoryStream buffer = new MemoryStream();
            _w = new BinaryWriter(buffer);
            body();
            _w = outer;
            _w.Write(token);
            _w.Write((ushort)buffer.Length);
            _w.Write(buffer.ToArray());
        }

        private void WriteDone(byte token, int status, int command, long count)
        {
            _w.Write(token);
            _w.Write((ushort)status);
            _w.Write((ushort)command);
            _w.Write(Math.Max(count, 0));
        }

        private void WriteError(int number, string message)
        {
            WriteToken(0xAA, () =>
            {
                _w.Write(number);
                _w.Write((byte)1);
                _w.Write((byte)16);
                _w.Write((ushort)message.Length);
                WriteText(message);
                WriteBVarChar("SqlServer");
                WriteBVarChar("");
                _w.Write(1);
            });
        }

        private void WriteEnvChange(byte type, string newValue, string oldValue)
        {
            WriteToken(0xE3, () =>
            {
                _w.Write(type);
                WriteBVarChar(newValue);
                WriteBVarChar(oldValue);
            });
        }

        private void WriteEnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            WriteToken(0xE3, () =>
            {
                _w.Write(type);
                _w.Write((byte)newValue.Length);
                _w.Write(newValue);
                _w.Write((byte)oldValue.Length);
                _w.Write(oldValue);
            });
        }

        #endregion

        #region Login and databases

        private void PreLogin()
        {
            // VERSION 11.0.2100, ENCRYPTION NOT_SUP, INSTOPT, MARS on
            byte[][] options = { new byte[] { 11, 0, 0x08, 0x34, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[] { 1 } };
            byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                _w.Write(tokens[i]);
                _w.Write((byte)(offset >> 8));
                _w.Write((byte)offset);
                _w.Write((byte)0);
                _w.Write((byte)options[i].Length);
                offset += options[i].Length;
            }
            _w.Write((byte)0xFF);
            foreach (byte[] option in options)
            {
                _w.Write(option);
            }
        }

        private void Login(TdsReader r)
        {
            // The login's user name and password are never read, so any credentials are accepted,
            // whereas SQL Server authenticates them.
            r.Pos = 8;
            uint packetSize = r.U32();
            _packetSize = packetSize >= 512 && packetSize <= 32767 ? (int)packetSize : 4096;
            r.Pos = 68;
            int offset = r.U16(), length = r.U16();
            r.Pos = offset;
            string database = r.Text(length);
            _loginDatabase = database.Length > 0 ? database : "master";
            try
            {
                OpenDatabase(_loginDatabase);
            }
            catch (SqlError e)
            {
                throw new SqlError(4060, "Cannot open database \"" + _loginDatabase + "\" requested by the login. The login failed. " + e.Message);
            }
            WriteEnvChange(7, Collation, new byte[0]);
            WriteToken(0xAD, () =>
            {
                _w.Write((byte)1);
                _w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                WriteBVarChar("Microsoft SQL Server");
                _w.Write(new byte[] { 11, 0, 0x08, 0x34 });
            });
            WriteEnvChange(4, _packetSize.ToString(CultureInfo.InvariantCulture), "4096");
            WriteDone(Done, 0, 0, 0);
        }

        /// <summary>
        /// A reset only rolls back an open transaction, when the flag asks for it, and returns to
        /// the login database. While the session stays on that database, its SQLite temporary
        /// tables survive, which SQL Server's connection reset would drop.
        /// </summary>
        private void ResetConnection(bool resetTransaction)
        {
            if (resetTransaction && _transaction != 0)
            {
                EndTransaction("ROLLBACK");
                _transaction = 0;
            }
            if (!Same(_database, _loginDatabase))
            {
                OpenDatabase(_loginDatabase);
            }
        }

        private static bool Same(string a, string b)
        {
            return a != null && b != null && string.Equals(a.TrimStart('@'), b.TrimStart('@'), StringComparison.OrdinalIgnoreCase);
        }

        private static string DatabasePath(string name)
        {
            // Names are limited to letters, digits, '_', '-' and spaces; any other name, even one
            // SQL Server accepts in brackets, is reported as not existing.
            if (!Regex.IsMatch(name, @"^[\w\- ]+$"))
            {
                throw new SqlError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            }
            string path = Directory.GetFiles(Program.DataFolder, "*.db").FirstOrDefault(f => Same(Path.GetFileNameWithoutExtension(f), name));
            return path ?? Path.Combine(Program.DataFolder, name + ".db");
        }

        private static SqliteConnection Connect(string path)
        {
            SqliteConnection db = new SqliteConnection("Data Source=" + path);
            db.Open();
            // SQLite locks the whole file for a write, so sessions writing to the same database
            // take turns and wait up to 30 seconds, where SQL Server would lock only rows or
            // pages. Foreign keys, which are off by default in SQLite, are enforced as in SQL
            // Server.
            NonQuery(db, "PRAGMA busy_timeout = 30000; PRAGMA foreign_keys = ON");
            return db;
        }

        private void OpenDatabase(string name)
        {
            string path = DatabasePath(name);
            // master needs no file: connecting to it creates an empty master.db, which holds none
            // of SQL Server's system tables.
            if (!File.Exists(path) && !Same(name, "master"))
            {
                throw new SqlError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            }
            SqliteConnection db = Connect(path);
            // This sys schema has only the databases table, with just four columns and size as the
            // file's length in bytes, so queries on other SQL Server catalog views fail here.
            NonQuery(db, "ATTACH ':memory:' AS sys; CREATE TABLE sys.databases (name nvarchar(128), database_id int, create_date datetime, size bigint)");
            if (_db != null)
            {
                _db.Dispose();
            }
            _db = db;
            _path = path;
            _drops = DropCount(path);
            _columnKinds = null;
            _transaction = 0;
            WriteEnvChange(1, Path.GetFileNameWithoutExtension(path), _database ?? "master");
            _database = Path.GetFileNameWithoutExtension(path);
        }

        private void CreateDatabase(string name)
        {
            string path = DatabasePath(name);
            if (File.Exists(path))
            {
                throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
            }
            try
            {
                using (SqliteConnection db = Connect(path))
                {
                    // A new database gets the tables of the -schema script, if one is set, or none
                    // at all, where SQL Server would copy the model database; CREATE DATABASE
                    // options on the same line are ignored.
                    if (Program.SchemaScript != null)
                    {
                        NonQuery(db, File.ReadAllText(Program.SchemaScript));
                    }
                }
            }
            catch
            {
                File.Delete(path);
                throw;
            }
        }

        private void DropDatabase(string name)
        {
            string path = DatabasePath(name);
            if (!File.Exists(path))
            {
                throw new SqlError(3701, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
            }
            // Only this session's own database counts as in use. Other sessions on it do not block
            // the drop, as they would on SQL Server, and instead end at their next message.
            if (Same(name, _database) || Same(name, "master"))
            {
                throw new SqlError(3702, "Cannot drop database \"" + name + "\" because it is currently in use.");
            }
            File.Delete(path);
            lock (Drops)
            {
                Drops[path] = DropCount(path) + 1;
            }
        }

        private static int DropCount(string path)
        {
            int count;
            lock (Drops)
            {
                return Drops.TryGetValue(path, out count) ? count : 0;
            }
        }

        private static void BackupDatabase(string name, string file)
        {
            string path = DatabasePath(name);
            if (!File.Exists(path))
            {
                throw new SqlError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            }
            file = Path.GetFullPath(file.Replace('\\', Path.DirectorySeparatorChar));
            // An existing file is replaced, whereas SQL Server appends a new backup set by
            // default. What is written is a SQLite copy of the database, not a backup that SQL
            // Server's RESTORE can read.
            File.Delete(file);
            using (SqliteConnection db = Connect(path))
            {
                NonQuery(db, "VACUUM INTO @0", file);
            }
        }

        // sys.databases is a table of the attached in-memory database "sys", filled from the data folder when queried.
        private void RefreshDatabases()
        {
            NonQuery(_db, "DELETE FROM sys.databases");
            int id = 5;
            foreach (string file in Directory.GetFiles(Program.DataFolder, "*.db").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                // Ids follow name order at each refresh, so adding or dropping a database can
                // renumber others, unlike SQL Server's fixed ids. Ids 2 to 4, which SQL Server
                // gives tempdb, model and msdb, are never used.
                NonQuery(_db, "INSERT INTO sys.databases VALUES (@0, @1, @2, @3)", name, Same(name, "master") ? 1 : id++,
                    File.GetCreationTime(file), new FileInfo(file).Length);
            }
        }

        private static void NonQuery(SqliteConnection db, string sql, params object[] values)
        {
            using (SqliteCommand command = new SqliteCommand(sql, db))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.Add(new SqliteParameter("@" + i, values[i] ?? DBNull.Value));
                }
                command.ExecuteNonQuery();
            }
        }

        #endregion

        #region Transactions

        private void TransactionRequest(TdsReader r)
        {
            r.SkipHeaders();
            int request = r.U16();
            switch (request)
            {
                // The isolation level is read and dropped: every transaction gets SQLite's file
                // locking, whatever level was asked for.
                case 5: // begin: isolation level, name
                    r.U8();
                    r.Bytes(r.U8());
                    BeginTransaction();
                    break;
                case 7: // commit / rollback: name, flags (0x01: begin a new transaction)
                case 8:
                    string name = Encoding.Unicode.GetString(r.Bytes(r.U8()));
                    bool beginAgain = r.More && (r.U8() & 0x01) != 0;
                    if (request == 8 && name.Length > 0)
                    {
                        NonQuery(_db, "ROLLBACK TO \"" + name.Replace("\"", "") + "\"");
                        break;
                    }
                    if (_transaction != 0)
                    {
                        EndTransaction(request == 7 ? "COMMIT" : "ROLLBACK");
                        WriteEnvChange(request == 7 ? (byte)9 : (byte)10, new byte[0], BitConverter.GetBytes(_transaction));
                        _transaction = 0;
                    }
                    if (beginAgain)
                    {
                        BeginTransaction();
                    }
                    break;
                case 9: // save
                    NonQuery(_db, "SAVEPOINT \"" + Encoding.Unicode.GetString(r.Bytes(r.U8())).Replace("\"", "") + "\"");
                    break;
                default:
                    throw new SqlError(8501, "Distributed transactions are not supported.");
            }
            WriteDone(Done, 0, 0, 0);
        }

        private void EndTransaction(string statement)
        {
            try
            {
                NonQuery(_db, statement);
            }
            catch (SqliteException) when (statement == "ROLLBACK")
            {
                // SQLite has already rolled it back (after an error)
            }
        }

        private void BeginTransaction()
        {
            NonQuery(_db, "BEGIN");
            _transaction = Interlocked.Increment(ref _lastTransaction);
            WriteEnvChange(8, BitConverter.GetBytes(_transaction), new byte[0]);
        }

        #endregion

        #region RPC: sp_executesql and stored procedures

        private void Rpc(TdsReader r)
        {
            r.SkipHeaders();
            while (r.More)
            {
                int nameLength = r.U16();
                // Of the procedures called by number, only 10 (sp_executesql) is known.
                // sp_prepare, sp_prepexec and the others end in error 2812, because the
                // placeholder name fails RunProcedure's name check.
                string name = nameLength != 0xFFFF ? r.Text(nameLength) : r.U16() == 10 ? "sp_executesql" : "unsupported procedure id";
                r.U16(); // option flags
                List<Param> parameters = new List<Param>();
                while (r.More && r.Peek != 0x80 && r.Peek != 0xFE && r.Peek != 0xFF)
                {
                    parameters.Add(ReadParam(r));
                }
                if (r.More)
                {
                    r.U8(); // the separator of batched RPCs
                }
                Call(Regex.Replace(name.Replace("[", "").Replace("]", ""), @"^dbo\.", "", RegexOptions.IgnoreCase), parameters);
            }
        }

        private void Call(string name, List<Param> parameters)
        {
            long affected;
            if (Same(name, "sp_executesql"))
            {
                // The second parameter, the declaration list, is skipped: values bind by name with
                // their decoded .NET types and are not converted to the declared SQL types as SQL
                // Server would do.
                affected = Execute((string)parameters[0].Value, parameters.Skip(2).ToList(), DoneInProc);
            }
            else if (Same(name, "sp_databases"))
            {
                affected = Execute("sp_databases", parameters, DoneInProc);
            }
            else
            {
                affected = RunProcedure(name, parameters);
            }
            _w.Write((byte)0x79); // RETURNSTATUS
            // The return status is always 0, since a procedure script here has no way to return
            // one.
            _w.Write(0);
            for (int i = 0; i < parameters.Count; i++)
            {
                if (parameters[i].Output)
                {
                    Param p = parameters[i];
                    Column column = ColumnFor(p.Name, TypeName(p.Info), new List<object> { p.Value });
                    object value = Typed(column, p.Value);
                    _w.Write((byte)0xAC); // RETURNVALUE
                    _w.Write((ushort)i);
                    WriteBVarChar(p.Name);
                    _w.Write((byte)1);
                    _w.Write(0);
                    _w.Write((ushort)1);
                    WriteTypeInfo(column);
                    WriteValue(column, value);
                }
            }
            WriteDone(DoneProc, affected >= 0 ? DoneCount : 0, 0, affected);
        }

        // Runs <proc folder>/<name>.sql. A table-valued parameter @X is the temporary table X, whose columns are those of
        // the script's own "CREATE TEMP TABLE X (...)" (run first, then filled) or else Column1..n. A result set whose
        // columns are all named like output parameters sets those parameters instead of being sent.
        private long RunProcedure(string name, List<Param> parameters)
        {
            string file = Path.Combine(Program.ProcFolder, name + ".sql");
            if (!Regex.IsMatch(name, @"^\w+$") || !File.Exists(file))
            {
                throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            }
            string script = File.ReadAllText(file);
            List<string> tables = new List<string>();
            try
            {
                foreach (Param p in parameters.Where(p => p.Rows != null))
                {
                    string table = p.Name.TrimStart('@');
                    Match declared = Regex.Match(script, @"CREATE\s+TEMP(?:ORARY)?\s+TABLE\s+(?:temp\.)?\[?" + Regex.Escape(table) + @"\]?\s*\(([^;]*)\)\s*;?", RegexOptions.IgnoreCase);
                    string columns = declared.Success ? declared.Groups[1].Value
                        : string.Join(", ", p.Info.Columns.Select((c, i) => "Column" + (i + 1) + " " + TypeName(c)));
                    script = declared.Success ? script.Remove(declared.Index, declared.Length) : script;
                    NonQuery(_db, "CREATE TEMP TABLE \"" + table + "\" (" + columns + ")");
                    tables.Add(table);
                    int count = p.Info.Columns.Count(c => !c.Default);
                    using (SqliteCommand insert = new SqliteCommand("INSERT INTO temp.\"" + table + "\" VALUES (" +
                        string.Join(", ", Enumerable.Range(0, count).Select(i => "@" + i)) + ")", _db))
                    {
                        foreach (object[] row in p.Rows)
                        {
                            insert.Parameters.Clear();
                            for (int i = 0; i < count; i++)
                            {
                                insert.Parameters.Add(new SqliteParameter("@" + i, row[i] ?? DBNull.Value));
                            }
                            insert.ExecuteNonQuery();
                        }
                    }
                }
                return Execute(script, parameters.Where(p => p.Rows == null).ToList(), DoneInProc);
            }
            finally
            {
                foreach (string table in tables)
                {
                    NonQuery(_db, "DROP TABLE IF EXISTS temp.\"" + table + "\"");
                }
            }
        }

        private Param ReadParam(TdsReader r)
        {
            Param p = new Param { Name = r.BVarChar() };
            p.Output = (r.U8() & 0x01) != 0;
            p.Info = ReadTypeInfo(r);
            if (p.Info.Type == 0xF3)
            {
                p.Rows = new List<object[]>();
                while (r.U8() == 0x01) // TVP_ROW_TOKEN ... TVP_END_TOKEN
                {
                    p.Rows.Add(p.Info.Columns.Where(c => !c.Default).Select(c => ReadValue(r, c)).ToArray());
                }
            }
            else
            {
                p.Value = ReadValue(r, p.Info);
            }
            return p;
        }

        private static TypeInfo ReadTypeInfo(TdsReader r)
        {
            TypeInfo t = new TypeInfo { Type = r.U8() };
            int length;
            if (FixedLengths.TryGetValue(t.Type, out length))
            {
                t.Length = length;
                return t;
            }
            switch (t.Type)
            {
                case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
                    t.Length = r.U8();
                    break;
                case 0x37: case 0x3F: case 0x6A: case 0x6C:
                    t.Length = r.U8();
                    t.Precision = r.U8();
                    t.Scale = r.U8();
                    break;
                case 0x28:
                    break;
                case 0x29: case 0x2A: case 0x2B:
                    t.Scale = r.U8();
                    break;
                case 0xA5: case 0xAD:
                    t.Length = r.U16();
                    break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    t.Length = r.U16();
                    r.Bytes(5);
                    break;
                case 0x22:
                    t.Length = (int)r.U32();
                    break;
                case 0x23: case 0x63:
                    t.Length = (int)r.U32();
                    r.Bytes(5);
                    break;
                case 0xF3: // TVP: type name, column metadata, optional order tokens, end token
                    r.BVarChar();
                    r.BVarChar();
                    r.BVarChar();
                    int count = r.U16();
                    t.Columns = new List<TypeInfo>();
                    for (int i = 0; count != 0xFFFF && i < count; i++)
                    {
                        r.U32();
                        bool isDefault = (r.U16() & 0x0200) != 0;
                        TypeInfo column = ReadTypeInfo(r);
                        column.Default = isDefault;
                        r.BVarChar();
                        t.Columns.Add(column);
                    }
                    for (byte token = r.U8(); token != 0x00; token = r.U8())
                    {
                        r.Bytes(r.U16() * (token == 0x10 ? 3 : 2));
                    }
                    break;
                default:
                    // Types not listed, such as xml, sql_variant and CLR user types, end the
                    // request with an error.
                    throw new SqlError(50000, "Unsupported parameter type 0x" + t.Type.ToString("X2") + ".");
            }
            return t;
        }

        private static object ReadValue(TdsReader r, TypeInfo t)
        {
            byte[] b;
            int length;
            if (FixedLengths.TryGetValue(t.Type, out length))
            {
                b = r.Bytes(length);
            }
            else if (t.Type == 0xA5 || t.Type == 0xAD || t.Type == 0xA7 || t.Type == 0xAF || t.Type == 0xE7 || t.Type == 0xEF)
            {
                b = t.Length == 0xFFFF ? ReadPlp(r) : (length = r.U16()) == 0xFFFF ? null : r.Bytes(length);
            }
            else if (t.Type == 0x22 || t.Type == 0x23 || t.Type == 0x63)
            {
                uint longLength = r.U32();
                b = longLength == uint.MaxValue ? null : r.Bytes((int)longLength);
            }
            else
            {
                b = (length = r.U8()) == 0 ? null : r.Bytes(length);
            }
            return b == null || t.Type == 0x1F ? null : Decode(t, b);
        }

        private static byte[] ReadPlp(TdsReader r)
        {
            if (r.U64() == ulong.MaxValue)
            {
                return null;
            }
            MemoryStream data = new MemoryStream();
            for (uint chunk = r.U32(); chunk != 0; chunk = r.U32())
            {
                data.Write(r.Bytes((int)chunk), 0, (int)chunk);
            }
            return data.ToArray();
        }

        private static object Decode(TypeInfo t, byte[] b)
        {
            switch (t.Type)
            {
                case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
                    return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
                case 0x32: case 0x68:
                    return b[0] != 0;
                case 0x3B: case 0x3E: case 0x6D:
                    return b.Length == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                case 0x3A: case 0x3D: case 0x6F:
                    return b.Length == 4 ? Epoch1900.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
                        : Epoch1900.AddDays(BitConverter.ToInt32(b, 0)).AddTicks(BitConverter.ToUInt32(b, 4) * 100000L / 3);
                case 0x3C: case 0x7A: case 0x6E:
                    return b.Length == 4 ? BitConverter.ToInt32(b, 0) / 10000m : (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
                case 0x37: case 0x3F: case 0x6A: case 0x6C:
                    byte[] digits = new byte[16];
                    Buffer.BlockCopy(b, 1, digits, 0, b.Length - 1);
                    return new decimal(BitConverter.ToInt32(digits, 0), BitConverter.ToInt32(digits, 4), BitConverter.ToInt32(digits, 8), b[0] == 0, t.Scale);
                case 0x24:
                    return new System.Guid(b);
                case 0x28: case 0x29: case 0x2A: case 0x2B:
                    return DecodeDateTime2(t, b);
                case 0xE7: case 0xEF: case 0x63:
                    return Encoding.Unicode.GetString(b);
                case 0xA7: case 0xAF: case 0x23:
                    // Non-Unicode text is always read as code page 1252, and the collation sent
                    // with its type is skipped, where SQL Server would use that collation's code
                    // page.
                    return Encoding.GetEncoding(1252).GetString(b);
                default:
                    return b;
            }
        }

        // date (3 bytes of days since 0001-01-01), time (units of 10^-scale s), datetime2, datetimeoffset (UTC + minutes)
        private static object DecodeDateTime2(TypeInfo t, byte[] b)
        {
            int timeLength = t.Type == 0x28 ? 0 : b.Length - (t.Type == 0x29 ? 0 : 3) - (t.Type == 0x2B ? 2 : 0);
            long units = 0;
            for (int i = timeLength - 1; i >= 0; i--)
            {
                units = (units << 8) | b[i];
            }
            TimeSpan time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - t.Scale));
            if (t.Type == 0x29)
            {
                return time;
            }
            DateTime value = new DateTime(1, 1, 1).AddDays(b[timeLength] | (b[timeLength + 1] << 8) | (b[timeLength + 2] << 16)) + time;
            // The offset is folded into a plain DateTime, so the value loses its time zone.
            return t.Type == 0x2B ? value.AddMinutes(BitConverter.ToInt16(b, timeLength + 3)) : value;
        }

        private static string TypeName(TypeInfo t)
        {
            switch (t.Type)
            {
                case 0x30: return "tinyint";
                case 0x34: return "smallint";
                case 0x38: return "int";
                case 0x7F: return "bigint";
                case 0x26: return t.Length == 1 ? "tinyint" : t.Length == 2 ? "smallint" : t.Length == 4 ? "int" : "bigint";
                case 0x32: case 0x68: return "bit";
                case 0x3B: case 0x3E: case 0x6D: return "float";
                // Output parameters of type date, datetime2 and datetimeoffset go back as the
                // older datetime, and time (0x29) goes back as nvarchar, not in the type the
                // client sent.
                case 0x3A: case 0x3D: case 0x6F: case 0x28: case 0x2A: case 0x2B: return "datetime";
                case 0x37: case 0x3F: case 0x6A: case 0x6C: return "decimal(" + t.Precision + "," + t.Scale + ")";
                case 0x3C: case 0x7A: case 0x6E: return "decimal(19,4)";
                case 0x24: return "uniqueidentifier";
                case 0x22: case 0xA5: case 0xAD: return "varbinary";
                default: return "nvarchar";
            }
        }

        #endregion

        #region SQL

        /// <summary>
        /// These statements are recognised only at the start of a batch, one after another. Later
        /// in a batch they reach SQLite, which does not know them, while SQL Server runs them
        /// anywhere. The rest of their line, up to a ';', is skipped unread, BACKUP's WITH options
        /// included.
        /// </summary>
        private static readonly Regex AdminStatement = new Regex(
            @"^(?:\s|;|--[^\n]*\n)*(?:(?<verb>USE|CREATE\s+DATABASE|DROP\s+DATABASE)\s+(?<db>\[[^\]]+\]|N?'[^']*'|[@\w\-]+)" +
            @"|(?<verb>BACKUP\s+DATABASE)\s+(?<db>\[[^\]]+\]|N?'[^']*'|[@\w\-]+)\s+TO\s+DISK\s*=\s*(?<file>N?'[^']*'|@\w+)" +
            @"|(?<verb>(?:EXEC(?:UTE)?\s+)?(?:\[?dbo\]?\.)?\[?sp_databases\]?))[^;\r\n]*",
            RegexOptions.IgnoreCase);

        // SQL Server forms that SQLite lacks, in the order they are rewritten.
        private static readonly KeyValuePair<Regex, string>[] Rewrites =
        {
            Rewrite(@"(?<![\w'])N'", "'"),
            Rewrite(@"\[dbo\]\.|\bdbo\.", ""),
            Rewrite(@"\[?master\]?\.\.?(?=\[?sys)", ""),
            Rewrite(@"\bsysdatabases\b", "sys.databases"),
            Rewrite(@"\binsert\s+(?=\[)", "insert into "),
            Rewrite(@"\bdelete\s+(?=\[)", "delete from "),
            Rewrite(@"@@ROWCOUNT\b", "changes()"),
            Rewrite(@"\bscope_identity\s*\(\s*\)|@@IDENTITY\b", "last_insert_rowid()"),
            Rewrite(@"\b(getdate|sysdatetime)\s*\(\s*\)", "datetime('now', 'localtime')"),
            Rewrite(@"\bcount_big\s*\(", "count("),
            Rewrite(@"\bLEN\s*\(", "length("),
            Rewrite(@"\bCHARINDEX\s*\(\s*([^,()]+?)\s*,\s*([^,()]+?)\s*\)", "instr($2, $1)"),
            Rewrite(@"\(\s*max\s*\)", ""),
            Rewrite(@"\bCAST\s*\((?<e>(?:[^()]|(?<d>\()|(?<-d>\)))*?)(?(d)(?!))\s+AS\s+(?:small)?datetime2?\s*(?:\(\s*\d+\s*\))?\s*\)", "(${e})"),
            Rewrite(@"\bconvert\s*\(\s*(?:small)?datetime2?\s*,\s*('[^']*')\s*,\s*\d+\s*\)", "$1"),
            Rewrite(@"\bDB_ID\s*\(\s*('[^']*'|@\w+)\s*\)", "(SELECT database_id FROM sys.databases WHERE name = $1)")
        };

        private static readonly Regex Top = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*\(?\s*(\d+|@\w+)\s*\)?", RegexOptions.IgnoreCase);
        private static readonly Regex CastAlias = new Regex(@"\bAS\s+(\w+)\s*(?:\([\d\s,]*\))?\s*\)\s*(?:END\s*)?\)?\s*AS\s+\[?(\w+)\]?", RegexOptions.IgnoreCase);
        private static readonly Regex PassOn = new Regex(@"\]\.\[(\w+)\]\s+AS\s+\[(\w+)\]", RegexOptions.IgnoreCase);
        private static readonly Regex IsoDate = new Regex(@"^\d{4}-\d{2}-\d{2}(?:[ T]\d{2}:\d{2}(?::\d{2}(?:\.\d+)?)?)?$");

        private static KeyValuePair<Regex, string> Rewrite(string pattern, string replacement)
        {
            return new KeyValuePair<Regex, string>(new Regex(pattern, RegexOptions.IgnoreCase), replacement);
        }

        internal static string ToSqlite(string sql)
        {
            foreach (KeyValuePair<Regex, string> rewrite in Rewrites)
            {
                sql = rewrite.Key.Replace(sql, rewrite.Value);
            }
            // EF's insert/update is followed, on a new line and without ';', by the select of generated values
            if (Regex.IsMatch(sql, @"^\s*(insert|update) ") && sql.IndexOf(';') < 0)
            {
                sql = Regex.Replace(sql, @"\r?\nselect ", ";\nselect ");
            }
            // SELECT TOP (n) ... -> SELECT ... LIMIT n, at the end of that select (its closing parenthesis or ';')
            for (Match m = Top.Match(sql); m.Success; m = Top.Match(sql))
            {
                int end = m.Index + m.Length, depth = 0;
                for (; end < sql.Length; end++)
                {
                    char c = sql[end];
                    if (c == '\'')
                    {
                        end = sql.IndexOf('\'', end + 1) < 0 ? sql.Length - 1 : sql.IndexOf('\'', end + 1);
                    }
                    else if (c == '(')
                    {
                        depth++;
                    }
                    else if ((c == ')' && depth-- == 0) || (c == ';' && depth == 0))
                    {
                        break;
                    }
                }
                sql = sql.Substring(0, m.Index) + "SELECT" + m.Groups[1].Value + " " + sql.Substring(m.Index + m.Length, end - m.Index - m.Length)
                    + " LIMIT " + m.Groups[2].Value + sql.Substring(end);
            }
            return sql;
        }

        // Runs a batch: the administration statements at its start here, the rest on SQLite. Returns the rows affected.
        private long Execute(string sql, List<Param> parameters, byte doneToken)
        {
            for (Match m = AdminStatement.Match(sql); m.Success; m = AdminStatement.Match(sql))
            {
                string verb = m.Groups["verb"].Value.ToUpperInvariant(), name = Unquote(m.Groups["db"].Value, parameters);
                sql = sql.Substring(m.Length);
                if (verb.StartsWith("USE"))
                {
                    OpenDatabase(name);
                }
                else if (verb.StartsWith("CREATE"))
                {
                    CreateDatabase(name);
                }
                else if (verb.StartsWith("DROP"))
                {
                    DropDatabase(name);
                }
                else if (verb.StartsWith("BACKUP"))
                {
                    BackupDatabase(name, Unquote(m.Groups["file"].Value, parameters));
                }
                else
                {
                    Execute("SELECT name AS DATABASE_NAME, CAST(size / 1024 AS int) AS DATABASE_SIZE, CAST(NULL AS varchar) AS REMARKS FROM sys.databases", new List<Param>(), doneToken);
                }
            }
            if (sql.Trim().Trim(';').Trim().Length == 0)
            {
                return -1;
            }
            sql = ToSqlite(sql);
            if (sql.IndexOf("sys.databases", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                RefreshDatabases();
            }
            // A CAST types a result column where the outermost select list casts it, or passes on under its own name a
            // column that a nested select casts (the nearest counts); nested selects may use its name for other columns.
            int[] depths = Depths(sql);
            List<Match> outer = PassOn.Matches(sql).Cast<Match>().Where(m => depths[m.Index] == 0).ToList();
            HashSet<string> passed = new HashSet<string>(outer.Where(m => Same(m.Groups[1].Value, m.Groups[2].Value))
                .Select(m => m.Groups[1].Value), StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> casts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, int> castDepths = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in CastAlias.Matches(sql))
            {
                string alias = m.Groups[2].Value;
                int depth = depths[m.Index + m.Length - 1], known;
                if ((depth == 0 || passed.Contains(alias)) && (!castDepths.TryGetValue(alias, out known) || depth < known))
                {
                    casts[alias] = m.Groups[1].Value;
                    castDepths[alias] = depth;
                }
            }
            // SQLite declares no type for the columns of a UNION: an outer column named after a table column gets its type
            // (EF numbers a repeated name: IsCompatible1)
            string kind;
            foreach (Match m in outer.Where(m => !casts.ContainsKey(m.Groups[2].Value)))
            {
                if (ColumnKinds().TryGetValue(m.Groups[1].Value, out kind) || ColumnKinds().TryGetValue(m.Groups[1].Value.TrimEnd("0123456789".ToCharArray()), out kind))
                {
                    casts[m.Groups[2].Value] = kind;
                }
            }
            using (SqliteCommand command = new SqliteCommand(sql, _db))
            {
                foreach (Param p in parameters)
                {
                    command.Parameters.Add(new SqliteParameter(p.Name, p.Value ?? DBNull.Value));
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount > 0)
                        {
                            WriteResult(reader, casts, parameters, doneToken);
                        }
                    }
                    while (reader.NextResult());
                    return reader.RecordsAffected;
                }
            }
        }

        // The kind of each column name that has one kind in every table of the database, SQLite's sqlite_sequence aside.
        private Dictionary<string, string> ColumnKinds()
        {
            if (_columnKinds == null)
            {
                _columnKinds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                HashSet<string> mixed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                using (SqliteCommand command = new SqliteCommand("SELECT p.name, p.type FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%'", _db))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string name = reader.GetString(0), kind = Kind(reader.GetString(1)) ?? "", known;
                        if (_columnKinds.TryGetValue(name, out known) && known != kind)
                        {
                            mixed.Add(name);
                        }
                        _columnKinds[name] = kind;
                    }
                }
                foreach (string name in mixed.Concat(_columnKinds.Where(k => k.Value == "").Select(k => k.Key)).ToList())
                {
                    _columnKinds.Remove(name);
                }
            }
            return _columnKinds;
        }

        // The parenthesis depth of each character of the SQL, quoted text aside.
        private static int[] Depths(string sql)
        {
            int[] depths = new int[sql.Length];
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < sql.Length; i++)
            {
                quoted ^= sql[i] == '\'';
                depth += quoted ? 0 : sql[i] == '(' ? 1 : sql[i] == ')' ? -1 : 0;
                depths[i] = depth;
            }
            return depths;
        }

        private static string Unquote(string text, List<Param> parameters)
        {
            Param p = text.StartsWith("@") ? parameters.FirstOrDefault(x => Same(x.Name, text)) : null;
            return p != null ? Convert.ToString(p.Value, CultureInfo.InvariantCulture) : Regex.Replace(text, @"^N?'|'$|^\[|\]$", "");
        }

        private void WriteResult(SqliteDataReader reader, Dictionary<string, string> casts, List<Param> parameters, byte doneToken)
        {
            int count = reader.FieldCount;
            string[] names = Enumerable.Range(0, count).Select(reader.GetName).ToArray();
            string[] declared = Enumerable.Range(0, count).Select(reader.GetDataTypeName).ToArray();
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[count];
                reader.GetValues(row);
                rows.Add(row);
            }
            List<Param> outputs = parameters.Where(p => p.Output).ToList();
            if (outputs.Count > 0 && names.All(n => outputs.Any(p => Same(p.Name, n))))
            {
                foreach (Param p in outputs)
                {
                    int i = Array.FindIndex(names, n => Same(p.Name, n));
                    p.Value = i >= 0 && rows.Count > 0 && !(rows[0][i] is DBNull) ? rows[0][i] : i >= 0 ? null : p.Value;
                }
                return;
            }
            Column[] columns = new Column[count];
            for (int i = 0; i < count; i++)
            {
                string cast;
                casts.TryGetValue(names[i], out cast);
                columns[i] = ColumnFor(names[i], string.IsNullOrEmpty(declared[i]) ? cast : declared[i], rows.Select(row => row[i]).ToList());
                rows.ForEach(row => row[i] = Typed(columns[i], row[i]));
            }
            _w.Write((byte)0x81); // COLMETADATA
            _w.Write((ushort)count);
            foreach (Column column in columns)
            {
                _w.Write(0);
                _w.Write((ushort)0x0009); // nullable, updatable unknown
                WriteTypeInfo(column);
                WriteBVarChar(column.Name);
            }
            foreach (object[] row in rows)
            {
                _w.Write((byte)0xD1); // ROW
                for (int i = 0; i < count; i++)
                {
                    WriteValue(columns[i], row[i]);
                }
            }
            WriteDone(doneToken, DoneMore | DoneCount, SelectCommand, rows.Count);
        }

        #endregion

        #region Result columns

        // The column type from the SQLite declared type (or the type a CAST gives it), else from its values.
        private static Column ColumnFor(string name, string declared, List<object> values)
        {
            values = values.Select(v => v is DBNull ? null : v).ToList();
            string type = Kind(declared) ?? Kind(ValueTypeName(values.FirstOrDefault(v => v != null), values));
            Column column = new Column { Name = name, Size = 4 };
            switch (type)
            {
                case "bigint": column.Type = IntN; column.Size = 8; break;
                case "smallint": column.Type = IntN; column.Size = 2; break;
                case "tinyint": column.Type = IntN; column.Size = 1; break;
                case "int": column.Type = IntN; break;
                case "bit": column.Type = BitN; column.Size = 1; break;
                // Every date or time column goes out as the 8-byte datetime, so times round to
                // 1/300 second and time-only values gain a date, whatever type SQL Server would
                // send.
                case "datetime": column.Type = DateTimeN; column.Size = 8; break;
                case "float": column.Type = FltN; column.Size = 8; break;
                case "uniqueidentifier": column.Type = Guid; column.Size = 16; break;
                case "decimal":
                    Match scale = Regex.Match(declared ?? "", @",\s*(\d+)");
                    column.Type = DecimalN;
                    column.Scale = (byte)(scale.Success ? int.Parse(scale.Groups[1].Value)
                        : values.Where(v => v != null).Select(v => (decimal.GetBits(Convert.ToDecimal(v, CultureInfo.InvariantCulture))[3] >> 16) & 0xFF).DefaultIfEmpty(0).Max());
                    break;
                case "varbinary":
                    column.Type = VarBinary;
                    column.Size = values.Any(v => v is byte[] && ((byte[])v).Length > 8000) ? 0xFFFF : 8000;
                    break;
                default:
                    column.Type = NVarChar;
                    // Declared lengths are not passed on: text columns, varchar and char included,
                    // go out as nvarchar(4000), or as nvarchar(max) when a value is longer than
                    // 4000 characters.
                    column.Size = values.Any(v => v != null && Convert.ToString(v, CultureInfo.InvariantCulture).Length > 4000) ? 0xFFFF : 8000;
                    break;
            }
            return column;
        }

        // The kinds of column sent, by a word that the SQLite declared type (or a CAST) contains, the first match counting.
        private static readonly string[] Kinds = ("bigint bigint,smallint smallint,tinyint tinyint,int int,bit bit,bool bit,binary varbinary," +
            "blob varbinary,image varbinary,rowversion varbinary,timestamp varbinary,date datetime,time datetime,float float,real float," +
            "double float,dec decimal,numeric decimal,money decimal,uniqueidentifier uniqueidentifier,guid uniqueidentifier," +
            "char nvarchar,text nvarchar,clob nvarchar,xml nvarchar,sysname nvarchar").Split(',');

        private static string Kind(string type)
        {
            string kind = Kinds.FirstOrDefault(k => (type ?? "").ToLowerInvariant().Contains(k.Split(' ')[0]));
            return kind != null ? kind.Split(' ')[1] : null;
        }

        private static string ValueTypeName(object first, List<object> values)
        {
            if (first is long)
            {
                return values.All(v => v == null || ((long)v >= int.MinValue && (long)v <= int.MaxValue)) ? "int" : "bigint";
            }
            if (first is string)
            {
                return values.All(v => v == null || IsoDate.IsMatch((string)v)) ? "datetime" : "nvarchar";
            }
            return first is int ? "int" : first is short ? "smallint" : first is byte ? "tinyint" : first is bool ? "bit"
                : first is double || first is float ? "float" : first is decimal ? "decimal" : first is DateTime ? "datetime"
                : first is System.Guid ? "uniqueidentifier" : first is byte[] ? "varbinary" : "nvarchar";
        }

        private static object Typed(Column column, object value)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }
            CultureInfo invariant = CultureInfo.InvariantCulture;
            switch (column.Type)
            {
                case IntN:
                    return column.Size == 8 ? Convert.ToInt64(value, invariant) : column.Size == 4 ? Convert.ToInt32(value, invariant)
                        : column.Size == 2 ? Convert.ToInt16(value, invariant) : (object)Convert.ToByte(value, invariant);
                case BitN:
                    return value is string ? (string)value == "1" || ((string)value).Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToBoolean(value, invariant);
                case FltN:
                    return Convert.ToDouble(value, invariant);
                case DateTimeN:
                    return value is string ? DateTime.Parse((string)value, invariant) : Convert.ToDateTime(value, invariant);
                case DecimalN:
                    return Convert.ToDecimal(value, invariant);
                case Guid:
                    return value is System.Guid ? value : value is byte[] ? new System.Guid((byte[])value) : new System.Guid(value.ToString());
                case VarBinary:
                    return value as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(value, invariant));
                default:
                    return value is byte[] ? Encoding.UTF8.GetString((byte[])value) : Convert.ToString(value, invariant);
            }
        }

        private void WriteTypeInfo(Column column)
        {
            _w.Write(column.Type);
            switch (column.Type)
            {
                case DecimalN:
                    // Decimal columns always declare precision 38 with 17-byte values, whatever
                    // precision was declared for them.
                    _w.Write(new byte[] { 17, 38, column.Scale });
                    break;
                case NVarChar:
                    _w.Write((ushort)column.Size);
                    _w.Write(Collation);
                    break;
                case VarBinary:
                    _w.Write((ushort)column.Size);
                    break;
                default:
                    _w.Write((byte)column.Size);
                    break;
            }
        }

        private void WriteValue(Column column, object value)
        {
            if (column.Type == NVarChar || column.Type == VarBinary)
            {
                byte[] bytes = value == null ? null : value as byte[] ?? Encoding.Unicode.GetBytes((string)value);
                if (column.Size != 0xFFFF)
                {
                    _w.Write((ushort)(bytes == null ? 0xFFFF : bytes.Length));
                    _w.Write(bytes ?? new byte[0]);
                }
                else if (bytes == null)
                {
                    _w.Write(ulong.MaxValue);
                }
                else
                {
                    _w.Write((ulong)bytes.Length); // PLP: total length, one chunk, terminator
                    if (bytes.Length > 0)
                    {
                        _w.Write(bytes.Length);
                        _w.Write(bytes);
                    }
                    _w.Write(0);
                }
                return;
            }
            if (value == null)
            {
                _w.Write((byte)0);
                return;
            }
            _w.Write(column.Type == DecimalN ? (byte)17 : (byte)column.Size);
            switch (column.Type)
            {
                case IntN:
                    if (column.Size == 8) _w.Write((long)value);
                    else if (column.Size == 4) _w.Write((int)value);
                    else if (column.Size == 2) _w.Write((short)value);
                    else _w.Write((byte)value);
                    break;
                case BitN:
                    _w.Write((bool)value ? (byte)1 : (byte)0);
                    break;
                case FltN:
                    _w.Write((double)value);
                    break;
                case DateTimeN:
                    DateTime time = (DateTime)value;
                    _w.Write((time.Date - Epoch1900).Days);
                    _w.Write((uint)Math.Round(time.TimeOfDay.Ticks * 3 / 100000.0));
                    break;
                case DecimalN:
                    decimal number = Math.Round((decimal)value, column.Scale);
                    decimal scaled = Math.Abs(number);
                    for (int i = 0; i < column.Scale; i++)
                    {
                        scaled *= 10;
                    }
                    int[] bits = decimal.GetBits(decimal.Truncate(scaled));
                    _w.Write(number >= 0 ? (byte)1 : (byte)0);
                    _w.Write(bits[0]);
                    _w.Write(bits[1]);
                    _w.Write(bits[2]);
                    _w.Write(0);
                    break;
                case Guid:
                    _w.Write(((System.Guid)value).ToByteArray());
                    break;
            }
        }

        #endregion
    }
}
