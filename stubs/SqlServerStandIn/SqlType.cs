// Stand-in for SQL Server for this project's local runs/tests: SQL Server column types, how their values
// are kept in SQLite (sortable text for guids and dates, numbers for the rest) and read back.
using System.Globalization;

namespace SqlServerStandIn;

enum TK { Int, BigInt, SmallInt, TinyInt, Bit, Decimal, Float, NVarChar, VarBinary, Guid, DateTime2, DateTimeOffset }

sealed record SqlType(TK Kind, string Name, int Length = 0, byte Precision = 0, byte Scale = 0)
{
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	const string DateFormat = "yyyy-MM-dd HH:mm:ss.fffffff";

	public static readonly SqlType Int = new(TK.Int, "int"), BigInt = new(TK.BigInt, "bigint"), Bit = new(TK.Bit, "bit"),
		Float = new(TK.Float, "float"), NVarCharMax = new(TK.NVarChar, "nvarchar", -1), VarBinaryMax = new(TK.VarBinary, "varbinary", -1),
		Guid = new(TK.Guid, "uniqueidentifier"), DateTime2 = new(TK.DateTime2, "datetime2"), DateTimeOffset = new(TK.DateTimeOffset, "datetimeoffset"),
		Numeric38 = new(TK.Decimal, "numeric", 0, 38, 0);

	public bool IsText => Kind == TK.NVarChar;
	public bool IsNumber => Kind <= TK.Float;

	/// <summary>Parses a declared T-SQL type such as NVARCHAR(255), DECIMAL(19,5) or VARBINARY(MAX); INTEGER is the
	/// SQLite spelling of an identity column and stands for bigint. Null when the text names no known type.</summary>
	public static SqlType Parse(string decl)
	{
		if (string.IsNullOrWhiteSpace(decl))
			return null;
		var open = decl.IndexOf('(');
		var name = (open < 0 ? decl : decl[..open]).Trim().ToLowerInvariant();
		var args = open < 0 ? Array.Empty<string>() : decl[(open + 1)..decl.IndexOf(')')].Split(',').Select(a => a.Trim()).ToArray();
		int Arg(int i, int dflt) => args.Length <= i ? dflt : args[i].Equals("max", StringComparison.OrdinalIgnoreCase) ? -1 : int.Parse(args[i], Inv);
		switch (name)
		{
			case "integer": case "bigint": return BigInt;
			case "int": return Int;
			case "smallint": return new(TK.SmallInt, name);
			case "tinyint": return new(TK.TinyInt, name);
			case "bit": return Bit;
			case "decimal": case "numeric": return new(TK.Decimal, name, 0, (byte)Arg(0, 18), (byte)Arg(1, 0));
			case "money": return new(TK.Decimal, name, 0, 19, 4);
			case "float": case "real": return Float;
			case "nvarchar": case "varchar": case "nchar": case "char": return new(TK.NVarChar, name, Arg(0, 30));
			case "ntext": case "text": case "xml": return new(TK.NVarChar, name, -1);
			case "sysname": return new(TK.NVarChar, "nvarchar", 128);
			case "varbinary": case "binary": return new(TK.VarBinary, name, Arg(0, 30));
			case "image": return new(TK.VarBinary, name, -1);
			case "uniqueidentifier": return Guid;
			case "datetime2": case "datetime": case "smalldatetime": case "date": return new(TK.DateTime2, name);
			case "datetimeoffset": return DateTimeOffset;
			default: return null;
		}
	}

	/// <summary>The type of a value whose column has no declared type (expressions, unknown columns).</summary>
	public static SqlType Of(object v) => v switch
	{
		long l => l is >= int.MinValue and <= int.MaxValue ? Int : BigInt,
		double => Float,
		byte[] => VarBinaryMax,
		_ => NVarCharMax
	};

	/// <summary>A client value (parameter) in the form SQLite keeps for this project.</summary>
	public static object ToStore(object v) => v switch
	{
		null or DBNull => null,
		bool b => b ? 1L : 0L,
		byte or short or int or long => Convert.ToInt64(v, Inv),
		decimal d => d == decimal.Truncate(d) && Math.Abs(d) < long.MaxValue ? (long)d : (double)d,
		float or double => Convert.ToDouble(v, Inv),
		System.Guid g => g.ToString("D").ToUpperInvariant(),
		DateTime t => t.ToString(DateFormat, Inv),
		System.DateTimeOffset o => o.UtcDateTime.ToString(DateFormat, Inv) + " " + o.ToString("zzz", Inv),
		TimeSpan s => s.ToString("c", Inv),
		_ => v
	};

	/// <summary>A stored SQLite value as the CLR value of this type for the client.</summary>
	public object FromStore(object v)
	{
		if (v == null || v is DBNull)
			return null;
		switch (Kind)
		{
			case TK.Int: return Convert.ToInt32(v, Inv);
			case TK.BigInt: return Convert.ToInt64(v, Inv);
			case TK.SmallInt: return Convert.ToInt16(v, Inv);
			case TK.TinyInt: return Convert.ToByte(v, Inv);
			case TK.Bit: return v is string s ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToDouble(v, Inv) != 0;
			case TK.Decimal: return Math.Round(Convert.ToDecimal(v, Inv), Scale);
			case TK.Float: return Convert.ToDouble(v, Inv);
			case TK.NVarChar: return v is double dv ? dv.ToString("R", Inv) : v is byte[] bv ? System.Text.Encoding.UTF8.GetString(bv) : Convert.ToString(v, Inv);
			case TK.VarBinary: return v as byte[] ?? System.Text.Encoding.UTF8.GetBytes(Convert.ToString(v, Inv));
			case TK.Guid: return v is byte[] gb ? new System.Guid(gb) : System.Guid.Parse((string)v);
			case TK.DateTime2: return DateTime.Parse((string)v, Inv, DateTimeStyles.None);
			default:
				var text = (string)v;
				var cut = text.LastIndexOfAny(new[] { '+', '-' });
				if (cut < 11)
					return System.DateTimeOffset.Parse(text, Inv);
				var offset = TimeSpan.Parse(text[(cut + 1)..], Inv) * (text[cut] == '-' ? -1 : 1);
				var utc = DateTime.Parse(text[..cut].Trim(), Inv, DateTimeStyles.None);
				return new System.DateTimeOffset(DateTime.SpecifyKind(utc + offset, DateTimeKind.Unspecified), offset);
		}
	}

	/// <summary>The type as declared in SQLite, e.g. nvarchar(255), decimal(19,5), varbinary(-1) for varbinary(max).</summary>
	public override string ToString() => Kind switch
	{
		TK.NVarChar or TK.VarBinary => $"{Name}({Length.ToString(Inv)})",
		TK.Decimal => $"{Name}({Precision},{Scale})",
		_ => Name
	};
}
