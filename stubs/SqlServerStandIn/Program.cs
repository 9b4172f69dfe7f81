// Stand-in for the clinic's fitting database on SQL Server, which cannot be had here. It speaks as
// much TDS 7.4 as the managed System.Data.SqlClient uses, on 127.0.0.1 only: PRELOGIN (no
// encryption), LOGIN7 (any login is accepted), SQL batches, RPC sp_executesql with int, float and
// nvarchar parameters, and attention. Result sets go back with int, bigint, float, datetime and
// nvarchar columns, and a failed statement as an ERROR token. Each statement runs on SQLite, on a
// database built at start from a script; the T-SQL that SQLite lacks (Convert, DateDiff with day,
// the dbo. prefix and the database's function ab_GetDataValue) is mapped here.
//
// Usage: SqlServerStandIn <port> <script.sql>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    internal static class Program
    {
        private const byte PacketSqlBatch = 0x01, PacketRpc = 0x03, PacketReply = 0x04,
            PacketAttention = 0x06, PacketLogin7 = 0x10, PacketPreLogin = 0x12;
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        /// <summary>
        /// Every reply is cut into packets of this size, and login reports it as both new and old
        /// value whatever the client asked for, while SQL Server grants the packet size the client
        /// requests.
        /// </summary>
        private const int PacketSize = 4096;
        // The collation that the server reports and puts on nvarchar columns: Latin1_General, code page 1252.
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        /// <summary>
        /// All connections share this one in-memory database, and Execute locks it, so statements
        /// run one at a time, unlike SQL Server, which keeps sessions apart.
        /// </summary>
        private static SqliteConnection database;

        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: SqlServerStandIn <port> <script.sql>");
                return 2;
            }
            database = new SqliteConnection("Data Source=:memory:");
            database.Open();
            database.CreateFunction("Convert", (string type, object value) => ConvertValue(type, value));
            database.CreateFunction("DateDiff", (string part, string start, string end) => DateDiff(part, start, end));
            database.CreateFunction("ab_GetDataValue", (long position, string values) => GetDataValue(position, values));
            using (SqliteCommand command = database.CreateCommand())
            {
                command.CommandText = File.ReadAllText(args[1]);
                command.ExecuteNonQuery();
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0], CultureInfo.InvariantCulture));
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        switch (type)
                        {
                            case PacketPreLogin: Send(stream, PreLoginReply()); break;
                            case PacketLogin7: Send(stream, LoginReply()); break;
                            case PacketSqlBatch: Send(stream, Execute(Encoding.Unicode.GetString(message, HeadersLength(message), message.Length - HeadersLength(message)), new Dictionary<string, object>())); break;
                            case PacketRpc: Send(stream, ExecuteRpc(message)); break;
                            case PacketAttention: Send(stream, Done(DoneAttention, 0)); break;
                            // Any other packet type closes the connection, while SQL Server also
                            // answers others, such as transaction manager requests.
                            default: return;
                        }
                    }
                }
                catch (Exception)
                {
                    // The client went away, or sent what this stand-in does not read: it is dropped.
                }
            }
        }

        /// <summary>
        /// Reads the packets of one message up to the one marked end of message; null at end of stream.
        /// </summary>
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            type = 0;
            byte[] header = new byte[8];
            do
            {
                if (!ReadExactly(stream, header, 8))
                { return null; }
                type = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(stream, body, body.Length))
                { return null; }
                message.Write(body, 0, body.Length);
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private static bool ReadExactly(Stream stream, byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read == 0)
                { return false; }
                done += read;
            }
            return true;
        }

        private static void Send(Stream stream, byte[] message)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, message.Length - offset);
                bool last = offset + length == message.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = PacketReply;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = packetId++;
                Array.Copy(message, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            }
            while (offset < message.Length);
        }

        private static byte[] PreLoginReply()
        {
            // Options VERSION, ENCRYPT (2: not supported, so no TLS starts), INSTOPT and MARS (off).
            byte[][] values = { new byte[] { 12, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] tokens = { 0, 1, 2, 4 };
            MemoryStream reply = new MemoryStream();
            int offset = tokens.Length * 5 + 1;
            for (int index = 0; index < tokens.Length; index++)
            {
                reply.WriteByte(tokens[index]);
                reply.Write(new[] { (byte)(offset >> 8), (byte)offset, (byte)0, (byte)values[index].Length }, 0, 4);
                offset += values[index].Length;
            }
            reply.WriteByte(0xFF);
            foreach (byte[] value in values)
            { reply.Write(value, 0, value.Length); }
            return reply.ToArray();
        }

        private static byte[] LoginReply()
        {
            TokenWriter reply = new TokenWriter();
            // The database and language are always master and us_english, whatever the login asked
            // for, while SQL Server switches to the database named at login.
            reply.EnvChange(1, BVarChar("master"), BVarChar("master"));
            reply.EnvChange(2, BVarChar("us_english"), BVarChar(""));
            reply.EnvChange(7, new[] { (byte)Collation.Length }.Concat(Collation).ToArray(), new byte[] { 0 });
            reply.EnvChange(4, BVarChar(PacketSize.ToString(CultureInfo.InvariantCulture)), BVarChar(PacketSize.ToString(CultureInfo.InvariantCulture)));
            // LOGINACK: interface T-SQL, TDS 7.4, program name and version.
            byte[] name = BVarChar("SqlServerStandIn");
            reply.Token(0xAD);
            reply.UInt16((ushort)(1 + 4 + name.Length + 4));
            // The acknowledged TDS version is always 7.4 here, not taken from the client's LOGIN7
            // as SQL Server does.
            reply.Bytes(new byte[] { 1, 0x74, 0x00, 0x00, 0x04 });
            reply.Bytes(name);
            reply.Bytes(new byte[] { 12, 0, 0, 0 });
            reply.Bytes(Done(0, 0));
            return reply.ToArray();
        }

        private static byte[] Done(ushort status, long count, byte token = 0xFD)
        {
            TokenWriter done = new TokenWriter();
            done.Token(token);
            done.UInt16(status);
            done.UInt16(0);
            done.Int64(count);
            return done.ToArray();
        }

        /// <summary>
        /// The length of the ALL_HEADERS block that starts a batch or an RPC request.
        /// </summary>
        private static int HeadersLength(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        /// <summary>
        /// Runs sp_executesql: its first parameter is the statement, the second declares the
        /// parameters whose values follow.
        /// </summary>
        private static byte[] ExecuteRpc(byte[] message)
        {
            int position = HeadersLength(message);
            ushort nameLength = BitConverter.ToUInt16(message, position);
            position += 2;
            if (nameLength == 0xFFFF)
            {
                ushort procedure = BitConverter.ToUInt16(message, position);
                position += 2;
                // Any other procedure, by number or by name, gives an error, where SQL Server
                // would run it.
                if (procedure != 10)
                { return Error("Only sp_executesql is supported, not procedure " + procedure + "."); }
            }
            else
            {
                string name = Encoding.Unicode.GetString(message, position, nameLength * 2);
                position += nameLength * 2;
                if (!name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                { return Error("Only sp_executesql is supported, not " + name + "."); }
            }
            position += 2; // option flags

            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            while (position < message.Length)
            {
                int length = message[position++];
                string name = Encoding.Unicode.GetString(message, position, length * 2);
                // The status flags are skipped, so output parameters never get a value back,
                // unlike SQL Server.
                position += length * 2 + 1; // and the status flags
                parameters.Add(new KeyValuePair<string, object>(name, ReadValue(message, ref position)));
            }
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> parameter in parameters.Skip(2))
            { values[parameter.Key] = parameter.Value; }
            // The reply ends with DONE only, without the RETURNSTATUS and DONEPROC tokens that SQL
            // Server sends after an RPC.
            return Execute((string)parameters[0].Value, values);
        }

        /// <summary>
        /// Reads a parameter's TYPE_INFO and value.
        /// </summary>
        private static object ReadValue(byte[] message, ref int position)
        {
            byte type = message[position++];
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6D: // FLTN
                    {
                        position++; // the maximum length
                        int length = message[position++];
                        int start = position;
                        position += length;
                        if (length == 0)
                        { return null; }
                        if (type == 0x6D)
                        { return length == 4 ? BitConverter.ToSingle(message, start) : BitConverter.ToDouble(message, start); }
                        return length == 1 ? message[start] : length == 2 ? BitConverter.ToInt16(message, start) :
                            length == 4 ? BitConverter.ToInt32(message, start) : BitConverter.ToInt64(message, start);
                    }
                case 0xE7: // NVARCHAR
                    {
                        ushort maximum = BitConverter.ToUInt16(message, position);
                        position += 2 + Collation.Length;
                        if (maximum != 0xFFFF)
                        {
                            ushort length = BitConverter.ToUInt16(message, position);
                            position += 2;
                            if (length == 0xFFFF)
                            { return null; }
                            position += length;
                            return Encoding.Unicode.GetString(message, position - length, length);
                        }
                        // nvarchar(max) comes in chunks.
                        long total = BitConverter.ToInt64(message, position);
                        position += 8;
                        if (total == -1)
                        { return null; }
                        MemoryStream text = new MemoryStream();
                        int chunk;
                        while ((chunk = BitConverter.ToInt32(message, position)) != 0)
                        {
                            text.Write(message, position + 4, chunk);
                            position += 4 + chunk;
                        }
                        position += 4;
                        return Encoding.Unicode.GetString(text.ToArray());
                    }
                default:
                    // Serve catches this and drops the connection, while SQL Server takes many
                    // more parameter types.
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
        }

        /// <summary>
        /// Runs T-SQL on SQLite and returns its result sets, or the error that SQLite gives.
        /// </summary>
        private static byte[] Execute(string sql, Dictionary<string, object> parameters)
        {
            sql = Regex.Replace(sql, @"\bdbo\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\b(Convert|DateDiff)\s*\(\s*(\w+)\s*,", "$1('$2',", RegexOptions.IgnoreCase);
            TokenWriter reply = new TokenWriter();
            try
            {
                lock (database)
                {
                    using (SqliteCommand command = database.CreateCommand())
                    {
                        command.CommandText = sql;
                        foreach (KeyValuePair<string, object> parameter in parameters)
                        { command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value); }
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            do
                            {
                                if (reader.FieldCount > 0)
                                { WriteResultSet(reader, reply); }
                            }
                            while (reader.NextResult());
                            // One DONE ends the whole batch, while SQL Server sends one for each
                            // statement.
                            reply.Bytes(Done(DoneCount, Math.Max(reader.RecordsAffected, 0)));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return Error(ex.Message);
            }
            return reply.ToArray();
        }

        private static void WriteResultSet(SqliteDataReader reader, TokenWriter reply)
        {
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            // A column's type is its declared one, else that of its values.
            char[] types = new char[reader.FieldCount];
            for (int column = 0; column < types.Length; column++)
            {
                // Types are guessed from SQLite's declared type and the values, so a column can
                // come back as int, bigint, float or nvarchar unlike its declared SQL Server type,
                // and an untyped all-NULL column is nvarchar.
                string declared = reader.GetDataTypeName(column).ToUpperInvariant();
                IEnumerable<object> values = rows.Select(row => row[column]).Where(value => !(value is DBNull));
                if (declared.Contains("DATE") || declared.Contains("TIME"))
                { types[column] = 'd'; }
                else if (declared.Contains("CHAR") || declared.Contains("TEXT") || values.Any(value => value is string || value is byte[]))
                { types[column] = 's'; }
                else if (declared.Contains("FLOAT") || declared.Contains("REAL") || values.Any(value => value is double))
                { types[column] = 'f'; }
                else if (!values.Any() && declared.Length == 0)
                { types[column] = 's'; }
                else
                { types[column] = values.All(value => (long)value >= int.MinValue && (long)value <= int.MaxValue) ? 'i' : 'l'; }
            }

            reply.Token(0x81);
            reply.UInt16((ushort)types.Length);
            for (int column = 0; column < types.Length; column++)
            {
                reply.Bytes(new byte[] { 0, 0, 0, 0, 0x01, 0x00 }); // user type, flags: nullable
                switch (types[column])
                {
                    case 'i': reply.Bytes(new byte[] { 0x26, 4 }); break;
                    case 'l': reply.Bytes(new byte[] { 0x26, 8 }); break;
                    case 'f': reply.Bytes(new byte[] { 0x6D, 8 }); break;
                    case 'd': reply.Bytes(new byte[] { 0x6F, 8 }); break;
                    default:
                        reply.Token(0xE7);
                        reply.UInt16(8000);
                        reply.Bytes(Collation);
                        break;
                }
                reply.Bytes(BVarChar(reader.GetName(column)));
            }
            foreach (object[] row in rows)
            {
                reply.Token(0xD1);
                for (int column = 0; column < types.Length; column++)
                {
                    object value = row[column];
                    if (value is DBNull)
                    {
                        if (types[column] == 's')
                        { reply.UInt16(0xFFFF); }
                        else
                        { reply.Token(0); }
                        continue;
                    }
                    switch (types[column])
                    {
                        case 'i': reply.Token(4); reply.Bytes(BitConverter.GetBytes((int)(long)value)); break;
                        case 'l': reply.Token(8); reply.Int64((long)value); break;
                        case 'f': reply.Token(8); reply.Bytes(BitConverter.GetBytes(Convert.ToDouble(value, CultureInfo.InvariantCulture))); break;
                        case 'd':
                            {
                                DateTime date = DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                                DateTime epoch = new DateTime(1900, 1, 1);
                                reply.Token(8);
                                reply.Bytes(BitConverter.GetBytes((int)(date.Date - epoch).TotalDays));
                                reply.Bytes(BitConverter.GetBytes((int)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3)));
                                break;
                            }
                        default:
                            {
                                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                                reply.UInt16((ushort)text.Length);
                                reply.Bytes(text);
                                break;
                            }
                    }
                }
            }
            reply.Bytes(Done(DoneCount | DoneMore, rows.Count));
        }

        private static byte[] Error(string text)
        {
            byte[] message = Encoding.Unicode.GetBytes(text);
            byte[] server = BVarChar("SqlServerStandIn");
            TokenWriter reply = new TokenWriter();
            reply.Token(0xAA);
            reply.UInt16((ushort)(4 + 1 + 1 + 2 + message.Length + server.Length + 1 + 4));
            reply.Bytes(BitConverter.GetBytes(50000));
            reply.Bytes(new byte[] { 1, 16 }); // state, class
            reply.UInt16((ushort)text.Length);
            reply.Bytes(message);
            reply.Bytes(server);
            reply.Token(0); // no procedure
            reply.Bytes(BitConverter.GetBytes(1)); // line
            reply.Bytes(Done(DoneError, 0));
            return reply.ToArray();
        }

        private static byte[] BVarChar(string text)
        {
            return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
        }

        /// <summary>
        /// T-SQL's Convert(type, value) for the types the queries name.
        /// </summary>
        private static object ConvertValue(string type, object value)
        {
            if (value == null || value is DBNull)
            { return null; }
            switch (type.ToLowerInvariant())
            {
                case "float":
                case "real":
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case "int":
                case "bigint":
                    return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                case "varchar":
                case "nvarchar":
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                default:
                    // SQL Server's Convert takes many more types, and int here gives a 64-bit
                    // value.
                    throw new NotSupportedException("Convert to " + type + " is not supported.");
            }
        }

        /// <summary>
        /// T-SQL's DateDiff(day, start, end): the day boundaries between the two dates.
        /// </summary>
        private static object DateDiff(string part, string start, string end)
        {
            // SQL Server's DATEDIFF also takes other dateparts.
            if (!part.Equals("day", StringComparison.OrdinalIgnoreCase))
            { throw new NotSupportedException("DateDiff by " + part + " is not supported."); }
            if (start == null || end == null)
            { return null; }
            return (long)(DateTime.Parse(end, CultureInfo.InvariantCulture).Date - DateTime.Parse(start, CultureInfo.InvariantCulture).Date).TotalDays;
        }

        /// <summary>
        /// The database's ab_GetDataValue(n, values): the n-th of the comma-separated values,
        /// counting from 1, or NULL past the end.
        /// </summary>
        private static string GetDataValue(long position, string values)
        {
            string[] parts = values == null ? new string[0] : values.Split(',');
            return position >= 1 && position <= parts.Length ? parts[position - 1].Trim() : null;
        }

        /// <summary>
        /// Collects a reply's tokens, little-endian as TDS wants them.
        /// </summary>
        private sealed class TokenWriter
        {
            private readonly MemoryStream mStream = new MemoryStream();

            public void Token(byte value) { mStream.WriteByte(value); }
            public void Bytes(byte[] value) { mStream.Write(value, 0, value.Length); }
            public void UInt16(ushort value) { Bytes(BitConverter.GetBytes(value)); }
            public void Int64(long value) { Bytes(BitConverter.GetBytes(value)); }
            public byte[] ToArray() { return mStream.ToArray(); }

            public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
            {
                Token(0xE3);
                UInt16((ushort)(1 + newValue.Length + oldValue.Length));
                Token(type);
                Bytes(newValue);
                Bytes(oldValue);
            }
        }
    }
}
