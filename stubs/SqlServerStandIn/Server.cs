// Stand-in for SQL Server for this project's local runs/tests: the databases (one SQLite file each, listed in
// master.mdf), and the catalog views (sys.*, INFORMATION_SCHEMA.*) built over SQLite's own catalog.
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed class Server
{
	/// <summary>
	/// A user table or view whose name begins with two underscores is left out of every catalog
	/// view here, though SQL Server would list it.
	/// </summary>
	const string UserNames = "t.name NOT LIKE 'sqlite%' AND t.name NOT LIKE '\\_\\_%' ESCAPE '\\'";
	const string UserTables = "t.type = 'table' AND " + UserNames, UserObjects = "t.type IN ('table', 'view') AND " + UserNames;

	/// <summary>Each view: its name, its FROM clause ({srv} is the schema holding __dbs, {db} the database name)
	/// and its columns as (name, SQL Server type, SQLite expression).</summary>
	static readonly (string Name, string From, (string Col, string Type, string Expr)[] Cols)[] Views =
	{
		("sys.databases", "{srv}.__dbs", new[] { ("name", "sysname", "name"), ("database_id", "int", "database_id"),
			("user_access_desc", "nvarchar(60)", "user_access_desc"), ("is_read_committed_snapshot_on", "bit", "is_read_committed_snapshot_on"),
			("state_desc", "nvarchar(60)", "'ONLINE'") }),
		("sysdatabases", "{srv}.__dbs", new[] { ("name", "sysname", "name"), ("dbid", "smallint", "database_id"), ("filename", "nvarchar(260)", "physical_name") }),
		("sys.master_files", "{srv}.__dbs", new[] { ("database_id", "int", "database_id"), ("file_id", "int", "1"), ("type_desc", "nvarchar(60)", "'ROWS'"),
			("name", "sysname", "name"), ("physical_name", "nvarchar(260)", "physical_name") }),
		("sys.objects", $"main.sqlite_master t WHERE {UserObjects}", new[] { ("object_id", "int", "t.rowid"),
			("name", "sysname", "t.name"), ("schema_id", "int", "1"), ("type", "char(2)", "CASE t.type WHEN 'table' THEN 'U' ELSE 'V' END") }),
		("sys.tables", "[sys.objects] o WHERE o.type = 'U'", new[] { ("object_id", "int", "o.object_id"), ("name", "sysname", "o.name"), ("schema_id", "int", "1") }),
		("sys.indexes", $"main.sqlite_master t JOIN pragma_index_list(t.name, 'main') l JOIN main.sqlite_master i ON i.type = 'index' AND i.name = l.name WHERE {UserTables}",
			new[] { ("object_id", "int", "t.rowid"), ("name", "sysname", "l.name"), ("index_id", "int", "i.rowid"), ("is_unique", "bit", "l.[unique]"),
			("is_primary_key", "bit", "l.origin = 'pk'"), ("is_unique_constraint", "bit", "l.origin = 'u'"), ("type_desc", "nvarchar(60)", "'NONCLUSTERED'") }),
		("sys.columns", $"main.sqlite_master t JOIN pragma_table_info(t.name, 'main') c WHERE {UserTables}", new[] { ("object_id", "int", "t.rowid"),
			("name", "sysname", "c.name"), ("column_id", "int", "c.cid + 1"), ("is_nullable", "bit", "NOT (c.[notnull] OR c.pk > 0)") }),
		("information_schema.tables", $"main.sqlite_master t WHERE {UserObjects}", new[] { ("TABLE_CATALOG", "sysname", "'{db}'"),
			("TABLE_SCHEMA", "sysname", "'dbo'"), ("TABLE_NAME", "sysname", "t.name"), ("TABLE_TYPE", "varchar(10)", "CASE t.type WHEN 'table' THEN 'BASE TABLE' ELSE 'VIEW' END") }),
		("information_schema.columns", $"main.sqlite_master t JOIN pragma_table_info(t.name, 'main') c WHERE {UserTables}", new[] { ("TABLE_CATALOG", "sysname", "'{db}'"),
			("TABLE_SCHEMA", "sysname", "'dbo'"), ("TABLE_NAME", "sysname", "t.name"), ("COLUMN_NAME", "sysname", "c.name"), ("ORDINAL_POSITION", "int", "c.cid + 1"),
			("COLUMN_DEFAULT", "nvarchar(4000)", "c.dflt_value"), ("IS_NULLABLE", "varchar(3)", "CASE WHEN c.[notnull] OR c.pk > 0 THEN 'NO' ELSE 'YES' END"),
			("DATA_TYPE", "sysname", "tsql_type(c.type, 0)"), ("CHARACTER_MAXIMUM_LENGTH", "int", "tsql_type(c.type, 1)"),
			("NUMERIC_PRECISION", "tinyint", "tsql_type(c.type, 2)"), ("NUMERIC_SCALE", "int", "tsql_type(c.type, 3)") }),
		("sys.index_columns", $"main.sqlite_master t JOIN pragma_index_list(t.name, 'main') l JOIN main.sqlite_master i ON i.type = 'index' AND i.name = l.name " +
			$"JOIN pragma_index_info(l.name, 'main') c WHERE {UserTables}", new[] { ("object_id", "int", "t.rowid"), ("index_id", "int", "i.rowid"),
			("column_id", "int", "c.cid + 1"), ("key_ordinal", "int", "c.seqno + 1") }),
		("information_schema.table_constraints", "(SELECT name, tbl, 'FOREIGN KEY' AS kind FROM main.__fk UNION ALL SELECT l.name, t.name, " +
			$"CASE l.origin WHEN 'pk' THEN 'PRIMARY KEY' ELSE 'UNIQUE' END FROM main.sqlite_master t JOIN pragma_index_list(t.name, 'main') l WHERE {UserTables} AND l.origin <> 'c') k",
			new[] { ("CONSTRAINT_CATALOG", "sysname", "'{db}'"), ("CONSTRAINT_SCHEMA", "sysname", "'dbo'"), ("CONSTRAINT_NAME", "sysname", "k.name"),
			("TABLE_CATALOG", "sysname", "'{db}'"), ("TABLE_SCHEMA", "sysname", "'dbo'"), ("TABLE_NAME", "sysname", "k.tbl"), ("CONSTRAINT_TYPE", "varchar(11)", "k.kind"),
			("IS_DEFERRABLE", "varchar(2)", "'NO'"), ("INITIALLY_DEFERRED", "varchar(2)", "'NO'") }),
		("sys.assemblies", "(SELECT 1) WHERE 0", new[] { ("assembly_id", "int", "NULL"), ("name", "sysname", "NULL") }),
		("sys.assembly_types", "(SELECT 1) WHERE 0", new[] { ("assembly_id", "int", "NULL"), ("assembly_class", "nvarchar(4000)", "NULL"),
			("is_nullable", "bit", "NULL"), ("is_fixed_length", "bit", "NULL"), ("max_length", "smallint", "NULL") }),
		("sys.types", "(SELECT 1) WHERE 0", new[] { ("name", "sysname", "NULL"), ("is_nullable", "bit", "NULL"), ("max_length", "smallint", "NULL"),
			("is_table_type", "bit", "NULL") }),
	};

	const string Restrict = "(TABLE_CATALOG = @Catalog or @Catalog is null) and (TABLE_SCHEMA = @Owner or @Owner is null) and (TABLE_NAME = @Table or @Table is null)";
	const string IndexSelect = "select db_name() as constraint_catalog, 'dbo' as constraint_schema, i.name as constraint_name, db_name() as table_catalog, " +
		"'dbo' as table_schema, t.name as table_name, ";
	const string IndexFrom = " from sys.indexes i join sys.tables t on t.object_id = i.object_id";
	const string IndexWhere = " where (db_name() = @Catalog or @Catalog is null) and ('dbo' = @Owner or @Owner is null) and (t.name = @Table or @Table is null)";

	/// <summary>The system procedures that SqlClient's GetSchema calls, written in T-SQL over the catalog views.</summary>
	public static readonly Dictionary<string, (string[] Params, string Sql)> Procedures = new(StringComparer.OrdinalIgnoreCase)
	{
		["sp_columns_managed"] = (new[] { "Catalog", "Owner", "Table", "Column", "SchemaType" }, "select TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME, " +
			"ORDINAL_POSITION, COLUMN_DEFAULT, IS_NULLABLE, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE from INFORMATION_SCHEMA.COLUMNS " +
			"where " + Restrict + " and (COLUMN_NAME = @Column or @Column is null) order by TABLE_NAME, ORDINAL_POSITION"),
		["sp_indexes_managed"] = (new[] { "Catalog", "Owner", "Table", "Name" }, IndexSelect + "i.name as index_name, i.type_desc" + IndexFrom + IndexWhere +
			" and (i.name = @Name or @Name is null) order by t.name, i.name"),
		["sp_indexcolumns_managed"] = (new[] { "Catalog", "Owner", "Table", "ConstraintName", "Column" }, IndexSelect + "c.name as column_name, " +
			"ic.key_ordinal as ordinal_position, i.name as index_name" + IndexFrom + " join sys.index_columns ic on ic.object_id = i.object_id and " +
			"ic.index_id = i.index_id join sys.columns c on c.object_id = i.object_id and c.column_id = ic.column_id" + IndexWhere +
			" and (i.name = @ConstraintName or @ConstraintName is null) and (c.name = @Column or @Column is null) order by t.name, i.name, ic.key_ordinal"),
	};

	readonly SqliteConnection registry;
	readonly string masterFile;
	public readonly string Folder;
	public readonly bool Log;

	public Server(string folder, bool log)
	{
		Folder = Path.GetFullPath(folder);
		Log = log;
		Directory.CreateDirectory(Folder);
		masterFile = Path.Combine(Folder, "master.mdf");
		registry = Connect(masterFile);
		Exec(registry, "CREATE TABLE IF NOT EXISTS __dbs (database_id INTEGER PRIMARY KEY, name TEXT COLLATE NOCASE UNIQUE, physical_name TEXT, " +
			"user_access_desc TEXT, is_read_committed_snapshot_on INTEGER)");
		Exec(registry, "INSERT OR IGNORE INTO __dbs VALUES (1, 'master', @p, 'MULTI_USER', 0)", ("@p", masterFile));
		Exec(registry, "CREATE TABLE IF NOT EXISTS __seq (db TEXT COLLATE NOCASE, name TEXT COLLATE NOCASE, next INTEGER, step INTEGER, PRIMARY KEY (db, name))");
		Prepare(registry);
	}

	/// <summary>A SQLite URI, so that master can be attached read-only: a write transaction in a database then
	/// does not lock master.</summary>
	static string Uri(string file) => "file:" + file.Replace("%", "%25").Replace("?", "%3f").Replace("#", "%23");

	static SqliteConnection Connect(string file)
	{
		var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Uri(file), Pooling = false, DefaultTimeout = 30 }.ToString());
		c.Open();
		Exec(c, "PRAGMA journal_mode = WAL; PRAGMA foreign_keys = ON; PRAGMA busy_timeout = 30000;");
		return c;
	}

	/// <summary>The side table of each database: the names of its foreign keys.</summary>
	static void Prepare(SqliteConnection c) => Exec(c, "CREATE TABLE IF NOT EXISTS __fk (name TEXT COLLATE NOCASE, tbl TEXT COLLATE NOCASE, cols TEXT, reftbl TEXT, refcols TEXT)");

	static object Exec(SqliteConnection c, string sql, params (string, object)[] args)
	{
		using var cmd = c.CreateCommand();
		cmd.CommandText = sql;
		foreach (var (n, v) in args)
			cmd.Parameters.AddWithValue(n, v ?? DBNull.Value);
		return cmd.ExecuteScalar();
	}

	object Registry(string sql, params (string, object)[] args)
	{
		lock (registry)
			return Exec(registry, sql, args);
	}

	/// <summary>The database's name as created, or null when there is none.</summary>
	public string Canonical(string name) => Registry("SELECT name FROM __dbs WHERE name = @n", ("@n", name)) as string;

	public SqliteConnection Open(string database)
	{
		var c = Connect((string)Registry("SELECT physical_name FROM __dbs WHERE name = @n", ("@n", database)));
		var srv = "main";
		if (!database.Equals("master", StringComparison.OrdinalIgnoreCase))
		{
			Exec(c, "ATTACH DATABASE @f AS srv", ("@f", Uri(masterFile) + "?mode=ro"));
			srv = "srv";
		}
		c.CreateFunction("tsql_add", (object a, object b) => a == null || b == null ? null
			: a is string || b is string ? Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture)
			: a is double || b is double ? Convert.ToDouble(a) + Convert.ToDouble(b) : (object)(Convert.ToInt64(a) + Convert.ToInt64(b)));
		c.CreateFunction("tsql_now", (long kind) => SqlType.ToStore(kind == 2 ? DateTimeOffset.Now : kind == 1 ? DateTime.UtcNow : DateTime.Now));
		c.CreateFunction("tsql_newid", () => SqlType.ToStore(Guid.NewGuid()));
		c.CreateFunction("tsql_object_name", (string n) => n?.Split('.')[^1].Trim('[', ']'), isDeterministic: true);
		c.CreateFunction("tsql_type", (string decl, long part) => SqlType.Parse(decl) is not { } t ? null : part switch
		{
			0 => t.Name,
			1 => t.Kind is TK.NVarChar or TK.VarBinary ? t.Length : null,
			2 => t.IsNumber ? t.Kind switch { TK.Int => 10, TK.BigInt => 19, TK.SmallInt => 5, TK.TinyInt => 3, TK.Float => 53, TK.Decimal => t.Precision, _ => null } : null,
			_ => t.IsNumber && t.Kind != TK.Float && t.Kind != TK.Bit ? t.Scale : (object)null
		}, isDeterministic: true);
		foreach (var (name, from, cols) in Views)
		{
			var select = string.Join(", ", cols.Select(x => (SqlType.Parse(x.Type).IsText ? $"CAST({x.Expr} AS TEXT) COLLATE NOCASE" : x.Expr) + " AS " + Translator.Quote(x.Col)));
			Exec(c, $"CREATE TEMP VIEW {Translator.Quote(name)} AS SELECT {select} FROM {from.Replace("{srv}", srv)}".Replace("{db}", database.Replace("'", "''")));
		}
		return c;
	}

	public List<(string Name, SqlType Type)> ViewColumns(string name) =>
		Views.FirstOrDefault(v => v.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).Cols?.Select(x => (x.Col, SqlType.Parse(x.Type))).ToList();

	public void CreateDatabase(string name, string file)
	{
		lock (registry)
		{
			if (Canonical(name) != null)
				throw new SqlError(1801, $"Database '{name}' already exists. Choose a different database name.");
			// Only the data file is made here, whereas SQL Server would also create a log file for
			// the database.
			file ??= Path.Combine(Folder, name + ".mdf");
			if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(file))))
				throw new SqlError(5133, $"Directory lookup for the file \"{file}\" failed.");
			if (File.Exists(file))
				throw new SqlError(5170, $"Cannot create file '{file}' because it already exists. Change the file path or the file name, and retry the operation.");
			using (var c = Connect(file))
				Prepare(c);
			Exec(registry, "INSERT INTO __dbs (name, physical_name, user_access_desc, is_read_committed_snapshot_on) VALUES (@n, @f, 'MULTI_USER', 0)",
				("@n", name), ("@f", Path.GetFullPath(file)));
		}
	}

	/// <summary>Sequences live in master, outside the databases' transactions and write locks, as in SQL Server.</summary>
	public void CreateSequence(string database, string name, long start, long step)
	{
		// The key is the database and the base name alone, so any schema part of the name is
		// dropped; the sequence's AS type, MINVALUE, MAXVALUE and CYCLE are not stored.
		if (Registry("SELECT count(*) FROM __seq WHERE db = @d AND name = @n", ("@d", database), ("@n", name)) is not 0L)
			throw new SqlError(2714, $"There is already an object named '{name}' in the database.");
		Registry("INSERT INTO __seq VALUES (@d, @n, @s, @i)", ("@d", database), ("@n", name), ("@s", start), ("@i", step));
	}

	/// <summary>
	/// Nothing bounds the value, so it keeps running past the limits where SQL Server would raise
	/// its sequence-exhausted error or cycle back.
	/// </summary>
	public object NextValue(string database, string name) =>
		Registry("UPDATE __seq SET next = next + step WHERE db = @d AND name = @n RETURNING next - step", ("@d", database), ("@n", name));

	public void SetDatabaseOption(string database, string column, object value)
	{
		if (Canonical(database) == null)
			throw new SqlError(5011, $"User does not have permission to alter database '{database}', the database does not exist, or the database is not in a state that allows access checks.", 14);
		// This method only records the value in __dbs, whereas SQL Server also applies the option,
		// for SINGLE_USER by admitting a single connection.
		Registry($"UPDATE __dbs SET {column} = @v WHERE name = @n", ("@v", value), ("@n", database));
	}
}
