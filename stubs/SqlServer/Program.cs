// Stand-in for Microsoft SQL Server. It speaks the part of TDS (7.4) that Mono's
// System.Data.SqlClient uses, on 127.0.0.1, and hands every request to PostgreSQL:
// stored procedure RPCs call the PostgreSQL function of that name with the values in order,
// sp_executesql and SQL batches run their text with the @name parameters, transaction manager
// requests map to a PostgreSQL transaction on the client's own connection.
// Usage: SqlServer [port]   (else env NGBOOK_TDS_PORT, default 14330)
// PostgreSQL connection string: env NGBOOK_PG.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;

static class Program
{
    static void Main(string[] args)
    {
        string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("NGBOOK_TDS_PORT");
        int port = string.IsNullOrEmpty(portText) ? 14330 : int.Parse(portText);
        string pg = Environment.GetEnvironmentVariable("NGBOOK_PG")
            ?? "Host=127.0.0.1;Port=5432;Database=ngbook;Username=ngbook;Password=ngbook";
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new Session(client, pg).Run()) { IsBackground = true }.Start();
        }
    }
}

enum T { TinyInt, SmallInt, Int, BigInt, Bit, DateTime, NVarChar }

record Proc(bool Void, string[] Names, string[] Types);

/// <summary>One TDS client connection with its own PostgreSQL connection.</summary>
sealed class Session
{
    const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
    const int MORE = 0x01, ERROR = 0x02, COUNT = 0x10, ATTN = 0x20;
    static readonly ConcurrentDictionary<string, Proc> Procs = new();

    readonly TcpClient client;
    readonly NetworkStream net;
    readonly string pgConnectionString;
    NpgsqlConnection db;
    NpgsqlTransaction tx;
    long txId;
    int packetSize = 4096;

    public Session(TcpClient client, string pg)
    {
        this.client = client;
        net = client.GetStream();
        pgConnectionString = pg;
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                byte[] head = new byte[8];
                byte type = 0, status = 0;
                var body = new MemoryStream();
                for (bool first = true; ; first = false)
                {
                    if (!ReadExact(head)) return;
                    if (first) { type = head[0]; status = head[1]; }
                    byte[] part = new byte[((head[2] << 8) | head[3]) - 8];
                    if (!ReadExact(part)) return;
                    body.Write(part);
                    if ((head[1] & 0x01) != 0) break;
                }
                Handle(type, status, new Reader(body.ToArray()));
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally
        {
            try { tx?.Dispose(); db?.Dispose(); } catch { }
            client.Dispose();
        }
    }

    bool ReadExact(byte[] buffer)
    {
        for (int n = 0; n < buffer.Length;)
        {
            int r = net.Read(buffer, n, buffer.Length - n);
            if (r <= 0) return false;
            n += r;
        }
        return true;
    }

    void Send(Tds o)
    {
        byte[] data = o.S.ToArray();
        int max = packetSize - 8, id = 1, pos = 0;
        do
        {
            int n = Math.Min(max, data.Length - pos);
            bool last = pos + n >= data.Length;
            var packet = new byte[n + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(last ? 1 : 0);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            packet[6] = (byte)id++;
            Array.Copy(data, pos, packet, 8, n);
            net.Write(packet);
            pos += n;
        } while (pos < data.Length);
    }

    void Handle(byte type, byte status, Reader r)
    {
        var o = new Tds();
        switch (type)
        {
            case 0x12: PreLogin(o); break;
            case 0x10: Login(r, o); break;
            // An attention is only acknowledged: requests run one at a time on this thread, so
            // nothing is still running to cancel, unlike SQL Server, which stops the current
            // request.
            case 0x06: o.Done(DONE, ATTN, 0); break;
            case 0x01: case 0x03: case 0x0E:
                if ((status & 0x08) != 0)   // pooled connection reset: end whatever is open
                {
                    // Only the open transaction is ended here; unlike SQL Server's reset, the
                    // PostgreSQL session keeps its settings and temporary tables across pooled
                    // reuse.
                    if (tx != null) { tx.Rollback(); tx.Dispose(); tx = null; }
                    o.Env(0x12, new byte[0], new byte[0]);
                }
                r.Pos = r.I32();            // skip ALL_HEADERS
                if (type == 0x01) Batch(r, o);
                else if (type == 0x03) Rpc(r, o);
                else TransactionRequest(r, o);
                break;
            // Other message types, such as bulk load, get error 50000 here, where SQL Server would
            // carry them out.
            default: o.Error(50000, 16, $"TDS packet type 0x{type:X2} is not supported"); o.Done(DONE, ERROR, 0); break;
        }
        Send(o);
    }

    static readonly byte[] Version = { 15, 0, 0x07, 0xD0 };

    void PreLogin(Tds o)
    {
        // options: VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS; then their data
        byte[][] data = { Version.Concat(new byte[2]).ToArray(), new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        int offset = data.Length * 5 + 1;
        for (int i = 0; i < data.Length; i++)
        {
            o.U8(i); o.U8(offset >> 8); o.U8(offset); o.U8(data[i].Length >> 8); o.U8(data[i].Length);
            offset += data[i].Length;
        }
        o.U8(0xFF);
        foreach (var d in data) o.Raw(d);
    }

    void Login(Reader r, Tds o)
    {
        // The login's user name and password are never read, so any credentials are accepted; the
        // database it names is only echoed back, and the connection string decides the PostgreSQL
        // database.
        int requested = BitConverter.ToInt32(r.Data, 8);
        if (requested >= 512 && requested <= 32767) packetSize = requested;
        int dbOffset = BitConverter.ToUInt16(r.Data, 68), dbChars = BitConverter.ToUInt16(r.Data, 70);
        string database = dbChars > 0 ? Encoding.Unicode.GetString(r.Data, dbOffset, dbChars * 2) : "ngbook";
        try
        {
            db = new NpgsqlConnection(pgConnectionString);
            db.Open();
        }
        catch (Exception e)
        {
            o.Error(4060, 20, "Cannot open the PostgreSQL database: " + e.Message);
            o.Done(DONE, ERROR, 0);
            return;
        }
        o.Env(0x01, database, "master");
        o.Env(0x07, Tds.Collation, new byte[0]);
        var ack = new Tds();
        ack.U8(1);                                  // interface: SQL
        ack.Raw(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
        ack.BStr("Microsoft SQL Server");
        ack.Raw(Version);
        o.Token(0xAD, ack);
        o.Env(0x04, packetSize.ToString(), "4096");
        o.Done(DONE, 0, 0);
    }

    void TransactionRequest(Reader r, Tds o)
    {
        // Only begin, commit and rollback are served; save points and the other transaction
        // manager requests that SQL Server accepts end in an error here.
        int request = r.U16();
        try
        {
            if (request == 5)   // begin, with isolation level
            {
                if (tx != null) throw new InvalidOperationException("A transaction is already open on this connection.");
                int level = r.U8();
                tx = db.BeginTransaction(level switch
                {
                    1 => System.Data.IsolationLevel.ReadUncommitted,
                    3 => System.Data.IsolationLevel.RepeatableRead,
                    4 => System.Data.IsolationLevel.Serializable,
                    5 => System.Data.IsolationLevel.Snapshot,
                    _ => System.Data.IsolationLevel.ReadCommitted,
                });
                o.Env(0x08, BitConverter.GetBytes(++txId), new byte[0]);
            }
            else if (request == 7 || request == 8)   // commit / rollback
            {
                var open = tx;
                tx = null;
                o.Env(request == 7 ? 0x09 : 0x0A, new byte[0], BitConverter.GetBytes(txId));
                if (open != null)
                {
                    using (open) { if (request == 7) open.Commit(); else open.Rollback(); }
                }
            }
            else throw new NotSupportedException($"Transaction manager request {request} is not supported.");
            o.Done(DONE, 0, 0);
        }
        catch (Exception e)
        {
            ErrorDone(o, e, DONE);
        }
    }

    void Batch(Reader r, Tds o)
    {
        string sql = Encoding.Unicode.GetString(r.Data, r.Pos, r.Data.Length - r.Pos);
        Guarded(o, DONE, () =>
        {
            Execute(o, sql, new List<(string, object)>(), DONE);
            o.Done(DONE, 0, 0);
        });
    }

    void Rpc(Reader r, Tds o)
    {
        string name;
        int nameLength = r.U16();
        if (nameLength == 0xFFFF) name = r.U16() == 10 ? "sp_executesql" : "";
        else name = r.Str(nameLength * 2);
        name = name.Split('.').Last().Trim('[', ']');
        r.U16();   // option flags
        var values = new List<(string Name, object Value)>();
        Guarded(o, DONEPROC, () =>
        {
            while (r.Pos < r.Data.Length && r.Data[r.Pos] != 0x80 && r.Data[r.Pos] < 0xFE)
            {
                string paramName = r.Str(r.U8() * 2);
                // Status flags are skipped, so output parameters act as plain inputs and no value
                // is sent back for them, as SQL Server would.
                r.U8();   // status flags
                values.Add((paramName, r.Value()));
            }
            // The second sp_executesql value, the parameter declaration, is ignored; the rest are
            // bound to PostgreSQL by name as given.
            if (name == "sp_executesql")
                Execute(o, (string)values[0].Value, values.Skip(2).ToList(), DONEINPROC);
            else if (name == "sp_procedure_params_100_managed")
                ProcedureParams(o, (string)values.First(v => v.Name == "@procedure_name").Value);
            else
                CallProcedure(o, name, values.Select(v => v.Value).ToList());
            // The return status is always 0, unlike SQL Server, which reports the procedure's
            // RETURN value.
            o.U8(0x79); o.U32(0);   // RETURNSTATUS 0
            o.Done(DONEPROC, 0, 0);
        });
    }

    /// <summary>Runs the work; a failure discards what it wrote and answers an ERROR token instead.
    /// Inside a transaction the work runs under a savepoint, so a failed statement leaves the
    /// transaction usable, as on SQL Server.</summary>
    void Guarded(Tds o, byte doneToken, Action work)
    {
        long start = o.S.Length;
        if (tx != null) tx.Save("tds_statement");
        try
        {
            work();
            if (tx != null) tx.Release("tds_statement");
        }
        catch (Exception e)
        {
            if (tx != null) try { tx.Rollback("tds_statement"); } catch { }
            o.S.SetLength(start);
            ErrorDone(o, e, doneToken);
        }
    }

    void ErrorDone(Tds o, Exception e, byte doneToken)
    {
        var pe = e as PostgresException;
        // Only unique and foreign key violations get SQL Server's numbers 2627 and 547; every
        // other failure is reported as 50000.
        int number = pe?.SqlState switch { "23505" => 2627, "23503" => 547, _ => 50000 };
        if (pe == null) Console.Error.WriteLine(e);
        o.Error(number, number == 2627 ? 14 : 16, pe?.MessageText ?? e.Message);
        o.Done(doneToken, ERROR, 0);
    }

    /// <summary>Runs SQL text with @name parameters and writes every result set.</summary>
    void Execute(Tds o, string sql, List<(string Name, object Value)> parameters, byte doneToken)
    {
        using var cmd = new NpgsqlCommand(sql, db, tx);
        foreach (var p in parameters) cmd.Parameters.AddWithValue(p.Name.TrimStart('@'), p.Value ?? DBNull.Value);
        using var reader = cmd.ExecuteReader();
        do WriteResult(o, reader, doneToken); while (reader.NextResult());
    }

    void WriteResult(Tds o, NpgsqlDataReader reader, byte doneToken)
    {
        long rows = 0;
        if (reader.FieldCount > 0)
        {
            var cols = new List<(string, T)>();
            for (int i = 0; i < reader.FieldCount; i++) cols.Add((reader.GetName(i), TypeOf(reader.GetFieldType(i))));
            o.Columns(cols);
            var values = new object[reader.FieldCount];
            while (reader.Read())
            {
                reader.GetValues(values);
                o.Row(cols.Select(c => c.Item2).ToList(), values);
                rows++;
            }
        }
        else rows = Math.Max(reader.RecordsAffected, 0);
        o.Done(doneToken, MORE | COUNT, rows);
    }

    /// <summary>
    /// Columns of other types, such as decimal, double or Guid, go out as nvarchar(max) text, where
    /// SQL Server sends their own types.
    /// </summary>
    static T TypeOf(Type t) =>
        t == typeof(int) ? T.Int : t == typeof(short) || t == typeof(byte) ? T.TinyInt : t == typeof(long) ? T.BigInt
        : t == typeof(bool) ? T.Bit : t == typeof(DateTime) ? T.DateTime : T.NVarChar;

    Proc FindProc(string name)
    {
        if (Procs.TryGetValue(name, out var found)) return found;
        // Lookup is by name in the public schema only, and the first match is cached for all
        // sessions until the process ends, so a later change to a function's arguments is not
        // seen.
        using var cmd = new NpgsqlCommand(
            @"SELECT p.prorettype = 'void'::regtype, coalesce(p.proargnames[1:p.pronargs], '{}'),
                     array(SELECT format_type(t, NULL) FROM unnest(p.proargtypes::oid[]) WITH ORDINALITY u(t, n) ORDER BY n)
              FROM pg_proc p WHERE p.proname = @name AND p.pronamespace = 'public'::regnamespace", db, tx);
        cmd.Parameters.AddWithValue("name", name);
        using var reader = cmd.ExecuteReader();
        if (!reader.Read()) return null;
        var proc = new Proc(reader.GetBoolean(0), (string[])reader.GetValue(1), (string[])reader.GetValue(2));
        return Procs[name] = proc;
    }

    void CallProcedure(Tds o, string name, List<object> values)
    {
        Proc proc = FindProc(name) ?? throw new InvalidOperationException($"Could not find stored procedure '{name}'.");
        // Arguments go by position and the client's parameter names are dropped, where SQL Server
        // binds named RPC parameters by name.
        var args = values.Select((v, i) => i < proc.Types.Length ? $"@p{i}::{proc.Types[i]}" : $"@p{i}");
        string call = "\"" + name.Replace("\"", "\"\"") + "\"(" + string.Join(", ", args) + ")";
        using var cmd = new NpgsqlCommand((proc.Void ? "SELECT " : "SELECT * FROM ") + call, db, tx);
        for (int i = 0; i < values.Count; i++) cmd.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
        if (proc.Void) { cmd.ExecuteNonQuery(); return; }
        using var reader = cmd.ExecuteReader();
        WriteResult(o, reader, DONEINPROC);
    }

    /// <summary>What SqlCommandBuilder.DeriveParameters reads: @RETURN_VALUE, then each parameter.</summary>
    void ProcedureParams(Tds o, string name)
    {
        var cols = new List<(string, T)>
        {
            ("PARAMETER_NAME", T.NVarChar), ("PARAMETER_TYPE", T.SmallInt), ("MANAGED_DATA_TYPE", T.SmallInt),
            ("CHARACTER_MAXIMUM_LENGTH", T.Int), ("NUMERIC_PRECISION", T.SmallInt), ("NUMERIC_SCALE", T.SmallInt),
            ("TYPE_CATALOG_NAME", T.NVarChar), ("TYPE_SCHEMA_NAME", T.NVarChar), ("TYPE_NAME", T.NVarChar),
            ("XML_CATALOGNAME", T.NVarChar), ("XML_SCHEMANAME", T.NVarChar), ("XML_SCHEMACOLLECTIONNAME", T.NVarChar),
            ("SS_DATETIME_PRECISION", T.Int),
        };
        var types = cols.Select(c => c.Item2).ToList();
        o.Columns(cols);
        Proc proc = FindProc(name);
        int rows = 0;
        if (proc != null)
        {
            o.Row(types, new object[] { "@RETURN_VALUE", (short)4, (short)8, null, null, null, null, null, "int", null, null, null, null });
            // Every argument is described as an input parameter; none is ever reported as output.
            for (int i = 0; i < proc.Types.Length; i++)
            {
                string pgType = proc.Types[i];
                short managed = pgType switch
                {
                    "integer" => 8, "smallint" => 20, "bigint" => 0, "boolean" => 2,
                    "timestamp without time zone" or "timestamp with time zone" or "date" => 4,
                    _ => 12,
                };
                string paramName = i < proc.Names.Length && proc.Names[i] != "" ? proc.Names[i] : "p" + (i + 1);
                o.Row(types, new object[] { "@" + paramName, (short)1, managed, managed == 12 ? 0 : null, null, null,
                    null, null, pgType, null, null, null, null });
            }
            rows = proc.Types.Length + 1;
        }
        o.Done(DONEINPROC, MORE | COUNT, rows);
    }
}

/// <summary>Reads a client message: little-endian numbers and the parameter values of RPCs.</summary>
sealed class Reader
{
    public readonly byte[] Data;
    public int Pos;
    public Reader(byte[] data) { Data = data; }

    public int U8() => Data[Pos++];
    public int U16() { int v = BitConverter.ToUInt16(Data, Pos); Pos += 2; return v; }
    public int I32() { int v = BitConverter.ToInt32(Data, Pos); Pos += 4; return v; }
    public long I64() { long v = BitConverter.ToInt64(Data, Pos); Pos += 8; return v; }
    public byte[] Bytes(int n) { var b = new byte[n]; Array.Copy(Data, Pos, b, 0, n); Pos += n; return b; }
    public string Str(int bytes) { string s = Encoding.Unicode.GetString(Data, Pos, bytes); Pos += bytes; return s; }

    /// <summary>TYPE_INFO followed by the value, for the types SqlClient sends; null for NULL.</summary>
    public object Value()
    {
        int type = U8();
        switch (type)
        {
            case 0x30: return (byte)U8();
            case 0x34: return (short)U16();
            case 0x38: return I32();
            case 0x7F: return I64();
            case 0x32: return U8() != 0;
            case 0x3D: return DateTimeValue(8);
            case 0x26: case 0x68: case 0x6F:   // INTN, BITN, DATETIMN
                U8();
                int length = U8();
                if (length == 0) return null;
                if (type == 0x68) return U8() != 0;
                if (type == 0x6F) return DateTimeValue(length);
                return length switch { 1 => (byte)U8(), 2 => (short)U16(), 4 => I32(), _ => I64() };
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:   // NVARCHAR, NCHAR, VARCHAR, CHAR
            {
                int max = U16();
                Pos += 5;   // collation
                byte[] bytes;
                if (max == 0xFFFF) bytes = Plp();
                else { int n = U16(); bytes = n == 0xFFFF ? null : Bytes(n); }
                return bytes == null ? null : Text(type, bytes);
            }
            case 0x63: case 0x23:   // NTEXT, TEXT
            {
                I32(); Pos += 5;
                int n = I32();
                return n < 0 ? null : Text(type, Bytes(n));
            }
            // Decimal, float, uniqueidentifier, binary and the newer date types are refused here,
            // though SQL Server accepts them.
            default: throw new NotSupportedException($"TDS parameter type 0x{type:X2} is not supported");
        }
    }

    static string Text(int type, byte[] bytes) =>
        type == 0xE7 || type == 0xEF || type == 0x63 ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);

    byte[] Plp()
    {
        if (I64() == -1) return null;
        var ms = new MemoryStream();
        for (int n; (n = I32()) > 0;) ms.Write(Bytes(n));
        return ms.ToArray();
    }

    object DateTimeValue(int length)
    {
        if (length == 4) return Tds.Epoch.AddDays(U16()).AddMinutes(U16());
        int days = I32();
        long ticks = (uint)I32();
        return Tds.Epoch.AddDays(days).AddTicks((ticks * 100000 + 1) / 3);
    }
}

/// <summary>Builds a server response: tokens in little-endian order.</summary>
sealed class Tds
{
    public static readonly DateTime Epoch = new DateTime(1900, 1, 1);
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // Latin1_General, CI_AS
    public readonly MemoryStream S = new();

    public void U8(int v) => S.WriteByte((byte)v);
    public void U16(int v) { U8(v); U8(v >> 8); }
    public void U32(long v) { U16((int)v); U16((int)(v >> 16)); }
    public void U64(long v) { U32(v); U32(v >> 32); }
    public void Raw(byte[] b) => S.Write(b);
    public void BStr(string s) { U8(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
    public void UsStr(string s) { U16(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

    public void Token(int token, Tds body) { U8(token); U16((int)body.S.Length); Raw(body.S.ToArray()); }

    public void Env(int type, string now, string before)
    {
        var b = new Tds(); b.U8(type); b.BStr(now); b.BStr(before); Token(0xE3, b);
    }

    public void Env(int type, byte[] now, byte[] before)
    {
        var b = new Tds(); b.U8(type); b.U8(now.Length); b.Raw(now); b.U8(before.Length); b.Raw(before); Token(0xE3, b);
    }

    public void Done(int token, int status, long rows) { U8(token); U16(status); U16(0); U64(rows); }

    public void Error(int number, int severity, string message)
    {
        if (message.Length > 4000) message = message.Substring(0, 4000);
        var b = new Tds();
        b.U32(number); b.U8(1); b.U8(severity); b.UsStr(message); b.BStr("NGBOOK"); b.BStr(""); b.U32(1);
        Token(0xAA, b);
    }

    public void Columns(List<(string Name, T Type)> cols)
    {
        U8(0x81); U16(cols.Count);
        foreach (var (name, type) in cols)
        {
            U32(0); U16(0x0001);   // user type; flags: nullable
            switch (type)
            {
                case T.Bit: U8(0x68); U8(1); break;
                case T.DateTime: U8(0x6F); U8(8); break;
                case T.NVarChar: U8(0xE7); U16(0xFFFF); Raw(Collation); break;   // nvarchar(max)
                default: U8(0x26); U8(Size(type)); break;
            }
            BStr(name);
        }
    }

    static int Size(T type) => type switch { T.TinyInt => 1, T.SmallInt => 2, T.Int => 4, _ => 8 };

    public void Row(List<T> types, object[] values)
    {
        U8(0xD1);
        for (int i = 0; i < types.Count; i++)
        {
            object v = values[i] is DBNull ? null : values[i];
            switch (types[i])
            {
                case T.NVarChar:
                    if (v == null) { U64(-1); break; }
                    byte[] text = Encoding.Unicode.GetBytes(v as string ?? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                    U64(text.Length);
                    if (text.Length > 0) { U32(text.Length); Raw(text); }
                    U32(0);
                    break;
                case T.Bit:
                    if (v == null) U8(0); else { U8(1); U8((bool)v ? 1 : 0); }
                    break;
                case T.DateTime:
                    if (v == null) { U8(0); break; }
                    DateTime d = (DateTime)v;
                    if (d.Kind == DateTimeKind.Utc) d = d.ToLocalTime();   // timestamptz
                    int days = (d.Date - Epoch).Days;
                    long ticks = (d.TimeOfDay.Ticks * 3 + 50000) / 100000;
                    if (ticks >= 300L * 86400) { days++; ticks = 0; }
                    U8(8); U32(days); U32(ticks);
                    break;
                default:
                    if (v == null) { U8(0); break; }
                    int size = Size(types[i]);
                    long n = Convert.ToInt64(v);
                    U8(size);
                    for (int b = 0; b < size; b++) U8((int)(n >> (8 * b)));
                    break;
            }
        }
    }
}
