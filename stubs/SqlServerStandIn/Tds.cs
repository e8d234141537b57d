// Stand-in for SQL Server for this project's local runs/tests: the TDS 7.4 side (packets, login, batches,
// sp_executesql RPCs, transaction requests, result and error tokens) as Mono's System.Data.SqlClient uses it.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>Builds the token stream of one reply.</summary>
sealed class TdsWriter
{
	/// <summary>
	/// Every text column and the collation change at login carry this one fixed collation, while
	/// SQL Server reports the collation of each column and database.
	/// </summary>
	static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
	readonly MemoryStream ms = new();
	int lastDone = -1;
	public bool HasError;

	public void B(byte b) => ms.WriteByte(b);
	public void Bytes(ReadOnlySpan<byte> b) => ms.Write(b);
	public void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
	public void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); Bytes(s); }
	public void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); Bytes(s); }
	void BVarChar(string s) { B((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
	void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

	/// <summary>Writes a token with a 2-byte length filled in afterwards.</summary>
	void Sized(byte token, Action body)
	{
		B(token);
		var at = (int)ms.Position;
		U16(0);
		body();
		var len = (int)ms.Position - at - 2;
		var buf = ms.GetBuffer();
		buf[at] = (byte)len;
		buf[at + 1] = (byte)(len >> 8);
	}

	public void EnvDatabase(string now, string old) => Sized(0xE3, () => { B(1); BVarChar(now); BVarChar(old); });
	public void EnvCollation() => Sized(0xE3, () => { B(7); B(5); Bytes(Collation); B(0); });
	public void EnvTransaction(byte type, long now, long old) => Sized(0xE3, () =>
	{
		B(type);
		if (now != 0) { B(8); I64(now); } else B(0);
		if (old != 0) { B(8); I64(old); } else B(0);
	});

	/// <summary>
	/// The login acknowledgement always reports the same fixed TDS and server version, unlike SQL
	/// Server, which sends its own build and the TDS version agreed with the client.
	/// </summary>
	public void LoginAck() => Sized(0xAD, () => { B(1); Bytes(new byte[] { 0x74, 0, 0, 4 }); BVarChar("Microsoft SQL Server"); Bytes(new byte[] { 15, 0, 0x07, 0xD0 }); });

	public void Message(bool error, int number, byte cls, string text, int line = 1)
	{
		HasError |= error;
		// Every info or error message names the server as standin, gives no procedure name and
		// state 1, whatever raised it.
		Sized(error ? (byte)0xAA : (byte)0xAB, () => { I32(number); B(1); B(cls); UsVarChar(text); BVarChar("standin"); BVarChar(""); I32(line); });
	}

	/// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF); the MORE bit is set here and cleared on the last one.</summary>
	public void Done(byte token, ushort command, long? count, bool error = false, bool attention = false)
	{
		lastDone = (int)ms.Position;
		B(token);
		U16(0x01 | (count.HasValue ? 0x10 : 0) | (error ? 0x02 : 0) | (attention ? 0x20 : 0));
		U16(command);
		I64(count ?? 0);
	}

	public void ClearMoreOnLast()
	{
		if (lastDone >= 0)
			ms.GetBuffer()[lastDone + 1] &= 0xFE;
	}

	public byte[] ToArray() => ms.ToArray();

	public void ColMetadata(IList<(string Name, SqlType Type)> cols)
	{
		B(0x81);
		U16(cols.Count);
		foreach (var (name, t) in cols)
		{
			// Every column is sent with user type 0 and the same flags, nullable among them,
			// whatever the real column allows.
			I32(0);
			U16(0x0001 | 0x0008);
			TypeInfo(t);
			BVarChar(name ?? "");
		}
	}

	void TypeInfo(SqlType t)
	{
		switch (t.Kind)
		{
			case TK.Int: B(0x26); B(4); break;
			case TK.BigInt: B(0x26); B(8); break;
			case TK.SmallInt: B(0x26); B(2); break;
			case TK.TinyInt: B(0x26); B(1); break;
			case TK.Bit: B(0x68); B(1); break;
			case TK.Float: B(0x6D); B(8); break;
			case TK.Decimal: B(0x6A); B(DecimalLength(t.Precision)); B(t.Precision); B(t.Scale); break;
			case TK.Guid: B(0x24); B(16); break;
			// Date columns always declare scale 7, where SQL Server declares the column's own
			// scale.
			case TK.DateTime2: B(0x2A); B(7); break;
			case TK.DateTimeOffset: B(0x2B); B(7); break;
			case TK.NVarChar: B(0xE7); U16(IsMax(t) ? 0xFFFF : t.Length * 2); Bytes(Collation); break;
			default: B(0xA5); U16(IsMax(t) ? 0xFFFF : t.Length); break;
		}
	}

	static bool IsMax(SqlType t) => t.Length < 0 || t.Length * (t.Kind == TK.NVarChar ? 2 : 1) > 8000;
	static byte DecimalLength(byte precision) => precision <= 9 ? (byte)5 : precision <= 19 ? (byte)9 : precision <= 28 ? (byte)13 : (byte)17;

	public void Row(IList<(string Name, SqlType Type)> cols, object[] values)
	{
		B(0xD1);
		for (var i = 0; i < cols.Count; i++)
			Value(cols[i].Type, values[i]);
	}

	void Value(SqlType t, object v)
	{
		if (v == null)
		{
			if (t.Kind is TK.NVarChar or TK.VarBinary)
			{
				if (IsMax(t)) I64(-1); else U16(0xFFFF);
			}
			else B(0);
			return;
		}
		switch (t.Kind)
		{
			case TK.Int: B(4); I32((int)v); break;
			case TK.BigInt: B(8); I64((long)v); break;
			case TK.SmallInt: B(2); U16((short)v); break;
			case TK.TinyInt: B(1); B((byte)v); break;
			case TK.Bit: B(1); B((bool)v ? (byte)1 : (byte)0); break;
			case TK.Float: B(8); I64(BitConverter.DoubleToInt64Bits((double)v)); break;
			case TK.Guid: B(16); Bytes(((Guid)v).ToByteArray()); break;
			case TK.DateTime2: B(8); DateTime2((DateTime)v); break;
			case TK.DateTimeOffset:
				var o = (DateTimeOffset)v;
				B(10); DateTime2(o.UtcDateTime); U16((short)o.Offset.TotalMinutes);
				break;
			case TK.Decimal:
				var d = (decimal)v;
				var len = DecimalLength(t.Precision);
				var bits = decimal.GetBits(d);
				var mantissa = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
				var scale = (bits[3] >> 16) & 0xFF;
				mantissa = scale <= t.Scale ? mantissa * BigInteger.Pow(10, t.Scale - scale) : mantissa / BigInteger.Pow(10, scale - t.Scale);
				var mag = new byte[len - 1];
				mantissa.TryWriteBytes(mag, out _, isUnsigned: true);
				B(len); B(d < 0 ? (byte)0 : (byte)1); Bytes(mag);
				break;
			default:
				var data = v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
				if (!IsMax(t)) { U16(data.Length); Bytes(data); break; }
				I64(data.Length);
				if (data.Length > 0) { I32(data.Length); Bytes(data); }
				I32(0);
				break;
		}
	}

	void DateTime2(DateTime t)
	{
		var time = t.TimeOfDay.Ticks;
		var days = (int)(t.Date.Ticks / TimeSpan.TicksPerDay);
		for (var i = 0; i < 5; i++) B((byte)(time >> (8 * i)));
		for (var i = 0; i < 3; i++) B((byte)(days >> (8 * i)));
	}
}

/// <summary>Reads the payload of one client message.</summary>
sealed class TdsReader(byte[] data, int pos = 0)
{
	public int Pos = pos;
	public bool End => Pos >= data.Length;
	public byte B() => data[Pos++];
	public byte Peek() => data[Pos];
	public ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(Pos)); Pos += 2; return v; }
	public int I32() { var v = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(Pos)); Pos += 4; return v; }
	public long I64() { var v = BinaryPrimitives.ReadInt64LittleEndian(data.AsSpan(Pos)); Pos += 8; return v; }
	public byte[] Bytes(int n) { var b = data.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
	public string Chars(int n) { var s = Encoding.Unicode.GetString(data, Pos, n * 2); Pos += n * 2; return s; }
	public string Rest() => Encoding.Unicode.GetString(data, Pos, data.Length - Pos);

	/// <summary>Skips ALL_HEADERS (the client's transaction descriptor; the session keeps its own).</summary>
	public void SkipHeaders() => Pos += BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(Pos));

	/// <summary>One RPC parameter: name, declared type and CLR value.</summary>
	public (string Name, SqlType Type, object Value) Param()
	{
		var name = Chars(B()).TrimStart('@');
		B();
		var type = B();
		switch (type)
		{
			case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
			{
				var max = B();
				var len = B();
				if (len == 0)
					return (name, FixedType(type, max), null);
				var r = new TdsReader(Bytes(len));
				object v = type switch
				{
					0x26 => len switch { 1 => (object)(long)r.B(), 2 => (long)(short)r.U16(), 4 => (long)r.I32(), _ => r.I64() },
					0x68 => r.B() != 0,
					0x6D => len == 4 ? BitConverter.Int32BitsToSingle(r.I32()) : BitConverter.Int64BitsToDouble(r.I64()),
					0x6E => len == 4 ? r.I32() / 10000m : ((long)r.I32() << 32 | (uint)r.I32()) / 10000m,
					0x6F => len == 4 ? new DateTime(1900, 1, 1).AddDays(r.U16()).AddMinutes(r.U16())
						: new DateTime(1900, 1, 1).AddDays(r.I32()).AddTicks(r.I32() * 100000L / 3),
					_ => new Guid(r.Bytes(16))
				};
				return (name, FixedType(type, len), v);
			}
			case 0x6A: case 0x6C:
			{
				B();
				var p = B();
				var s = B();
				var t = new SqlType(TK.Decimal, "decimal", 0, p, s);
				var len = B();
				if (len == 0)
					return (name, t, null);
				var sign = B();
				var mag = new BigInteger(Bytes(len - 1), isUnsigned: true);
				var d = (decimal)mag / (decimal)BigInteger.Pow(10, s);
				return (name, t, sign == 0 ? -d : d);
			}
			case 0x28: case 0x29: case 0x2A: case 0x2B:
			{
				var scale = type == 0x28 ? 0 : B();
				var len = B();
				var t = type == 0x2B ? SqlType.DateTimeOffset : SqlType.DateTime2;
				if (len == 0)
					return (name, t, null);
				var timeLen = type == 0x28 ? 0 : scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
				long time = 0;
				for (var i = 0; i < timeLen; i++) time |= (long)B() << (8 * i);
				var ticks = time * (long)Math.Pow(10, 7 - scale);
				// A time parameter comes back as a TimeSpan typed nvarchar(max), since no time
				// kind exists here.
				if (type == 0x29)
					return (name, SqlType.NVarCharMax, TimeSpan.FromTicks(ticks));
				var days = B() | B() << 8 | B() << 16;
				var utc = new DateTime(days * TimeSpan.TicksPerDay + ticks);
				if (type != 0x2B)
					return (name, t, utc);
				var offset = TimeSpan.FromMinutes((short)U16());
				return (name, t, new DateTimeOffset(utc + offset, offset));
			}
			case 0xE7: case 0xA7: case 0xEF: case 0xAF: case 0xA5: case 0xAD:
			{
				var max = U16();
				var text = type is not (0xA5 or 0xAD);
				if (text)
					Bytes(5);
				var t = text ? new SqlType(TK.NVarChar, "nvarchar", max == 0xFFFF ? -1 : max / 2) : new SqlType(TK.VarBinary, "varbinary", max == 0xFFFF ? -1 : max);
				byte[] raw;
				if (max == 0xFFFF)
				{
					var total = I64();
					if (total == -1)
						return (name, t, null);
					var buf = new MemoryStream();
					for (int n; (n = I32()) != 0;) buf.Write(Bytes(n));
					raw = buf.ToArray();
				}
				else
				{
					var len = U16();
					if (len == 0xFFFF)
						return (name, t, null);
					raw = Bytes(len);
				}
				return (name, t, !text ? raw : type is 0xE7 or 0xEF ? Encoding.Unicode.GetString(raw) : Encoding.Latin1.GetString(raw));
			}
			case 0x63: case 0x23: case 0x22:
			{
				I32();
				if (type != 0x22)
					Bytes(5);
				var len = I32();
				var t = type == 0x22 ? SqlType.VarBinaryMax : SqlType.NVarCharMax;
				if (len == -1)
					return (name, t, null);
				var raw = Bytes(len);
				return (name, t, type == 0x63 ? Encoding.Unicode.GetString(raw) : type == 0x23 ? Encoding.Latin1.GetString(raw) : raw);
			}
			default:
				throw new NotSupportedException($"RPC parameter type 0x{type:X2}");
		}
	}

	static SqlType FixedType(byte type, int len) => type switch
	{
		0x26 => len switch { 1 => new(TK.TinyInt, "tinyint"), 2 => new(TK.SmallInt, "smallint"), 4 => SqlType.Int, _ => SqlType.BigInt },
		0x68 => SqlType.Bit,
		0x6D => SqlType.Float,
		0x6E => new(TK.Decimal, "money", 0, 19, 4),
		0x6F => SqlType.DateTime2,
		_ => SqlType.Guid
	};
}

/// <summary>One client connection: login, then requests until the client closes.</summary>
sealed class TdsConnection(Socket socket, Server server)
{
	readonly NetworkStream stream = new(socket, true);
	Session session;

	public void Run()
	{
		try
		{
			using (stream)
			{
				while (Read(out var type, out var status, out var payload))
				{
					// Any prelogin gets the same fixed reply without the client's options being
					// read, unlike SQL Server, which answers from the request and its own
					// settings.
					if (type == 0x12)
						Send(0x04, new byte[] { 1, 0, 0x0B, 0, 1, 4, 0, 0x0C, 0, 1, 0xFF, 2, 0 });
					else if (type == 0x10)
						Login(payload);
					else if (session != null)
					{
						if ((status & 0x08) != 0)
							session.Reset();
						Send(0x04, session.Handle(type, payload));
					}
				}
			}
		}
		catch (Exception ex) when (ex is IOException or SocketException or ObjectDisposedException)
		{
		}
		catch (Exception ex)
		{
			Console.Error.WriteLine($"Connection closed after an unexpected failure: {ex}");
		}
		finally
		{
			session?.Dispose();
		}
	}

	void Login(byte[] p)
	{
		var r = new TdsReader(p);
		// Only the database name is read from the login record; the user name and password are
		// never looked at, so any credentials log in, unlike SQL Server, which checks them.
		string Field(int at) { r.Pos = at; var off = r.U16(); var len = r.U16(); r.Pos = off; return r.Chars(len); }
		var database = Field(68);
		var w = new TdsWriter();
		try
		{
			session = new Session(server, string.IsNullOrEmpty(database) ? "master" : database);
			w.EnvDatabase(session.Database, "master");
			w.EnvCollation();
			w.LoginAck();
			w.Done(0xFD, 0, null);
		}
		catch (Exception ex)
		{
			w.Message(true, 4060, 11, $"Cannot open database \"{database}\" requested by the login. The login failed. ({ex.Message})");
			w.Message(true, 18456, 14, "Login failed for user.");
			w.Done(0xFD, 0, null, true);
		}
		w.ClearMoreOnLast();
		Send(0x04, w.ToArray());
	}

	bool Read(out byte type, out byte status, out byte[] payload)
	{
		var ms = new MemoryStream();
		var header = new byte[8];
		type = status = 0;
		payload = null;
		do
		{
			if (!Fill(header))
				return false;
			type = header[0];
			status = (byte)(status | header[1]);
			var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
			if (!Fill(body))
				return false;
			ms.Write(body);
		}
		while ((header[1] & 0x01) == 0);
		payload = ms.ToArray();
		return true;
	}

	bool Fill(byte[] buf)
	{
		for (var got = 0; got < buf.Length;)
		{
			var n = stream.Read(buf, got, buf.Length - got);
			if (n == 0)
				return false;
			got += n;
		}
		return true;
	}

	void Send(byte type, byte[] data)
	{
		// Replies are always split into 4096-byte packets, ignoring the packet size the client
		// asked for at login, and the SPID field stays zero; SQL Server uses the agreed size and
		// its own session id.
		const int size = 4096 - 8;
		byte id = 1;
		var offset = 0;
		do
		{
			var n = Math.Min(size, data.Length - offset);
			var packet = new byte[n + 8];
			packet[0] = type;
			packet[1] = (byte)(offset + n >= data.Length ? 1 : 0);
			BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)(n + 8));
			packet[6] = id++;
			Array.Copy(data, offset, packet, 8, n);
			stream.Write(packet);
			offset += n;
		}
		while (offset < data.Length);
	}
}
