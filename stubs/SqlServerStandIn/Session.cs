// Stand-in for SQL Server for this project's local runs/tests: one client session. It carries out T-SQL
// control-of-flow, variables, DDL and database statements itself and hands queries and DML to SQLite.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

using Cols = List<(string Name, SqlType Type)>;

sealed class SqlError(int number, string message, byte cls = 16) : Exception(message)
{
	public int Number => number;
	public byte Class => cls;
}

sealed class Session : IDisposable
{
	sealed class Var(SqlType type, object value)
	{
		public SqlType Type = type;
		public object Value = value;
	}

	static long lastTransaction;
	readonly Server server;
	readonly string loginDatabase;
	readonly Dictionary<string, SqliteConnection> connections = new(StringComparer.OrdinalIgnoreCase);
	Dictionary<string, Var> vars;
	TdsWriter w;
	byte doneToken;
	long transaction;
	string writeDatabase;
	object scopeIdentity;
	long rowCount;
	SqlError lastError;

	public string Database { get; private set; }

	public Session(Server server, string database)
	{
		this.server = server;
		Database = loginDatabase = server.Canonical(database) ?? throw new SqlError(4060, $"Cannot open database \"{database}\".");
		_ = Conn;
	}

	SqliteConnection Conn => connections.TryGetValue(Database, out var c) ? c : connections[Database] = server.Open(Database);

	public byte[] Handle(byte type, byte[] payload)
	{
		w = new TdsWriter();
		var r = new TdsReader(payload);
		if (type != 0x06)
			r.SkipHeaders();
		if (type == 0x01)
		{
			Run(r.Rest(), new(StringComparer.OrdinalIgnoreCase), 0xFD);
			w.Done(0xFD, 0, null);
		}
		else if (type == 0x03)
		{
			try
			{
				while (!r.End)
				{
					if (server.Log && r.Pos > 22)
						Console.WriteLine("  (next RPC of the same message)");
					Rpc(r);
					if (!r.End)
						r.B();
				}
			}
			catch (Exception e)
			{
				Fail(AsSqlError(e), 0xFE);
			}
		}
		else if (type == 0x0E)
			TransactionRequest(r);
		else
			w.Done(0xFD, 0, null, attention: true);
		w.ClearMoreOnLast();
		return w.ToArray();
	}

	/// <summary>The pooled-connection reset: back to the login database, no transaction.</summary>
	public void Reset()
	{
		EndTransaction(false);
		Database = loginDatabase;
		scopeIdentity = null;
	}

	public void Dispose()
	{
		foreach (var c in connections.Values)
			c.Dispose();
	}

	void Rpc(TdsReader r)
	{
		var nameLength = r.U16();
		var proc = nameLength == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "?") : r.Chars(nameLength);
		r.U16();
		var ps = new List<(string Name, SqlType Type, object Value)>();
		while (!r.End && r.Peek() is not (0xFF or 0x80))
			ps.Add(r.Param());
		var database = Database;
		// Only sp_executesql is served, by name or by procedure id 10; any other RPC, such as
		// sp_prepexec, ends with error 2812, whereas SQL Server would run it.
		if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || ps.Count == 0)
			Fail(new SqlError(2812, $"Could not find stored procedure '{proc}'."), 0xFF);
		else
			Run((string)ps[0].Value, ps.Skip(2).ToDictionary(p => p.Name, p => new Var(p.Type, SqlType.ToStore(p.Value)), StringComparer.OrdinalIgnoreCase), 0xFF);
		if (!Database.Equals(database, StringComparison.OrdinalIgnoreCase))
			Use(database);
		w.Done(0xFE, 0, null, w.HasError);
	}

	void TransactionRequest(TdsReader r)
	{
		var request = r.U16();
		if (request == 5)
		{
			EndTransaction(false);
			transaction = Interlocked.Increment(ref lastTransaction);
			w.EnvTransaction(8, transaction, 0);
		}
		else if (request is 7 or 8)
		{
			try
			{
				EndTransaction(request == 7);
			}
			catch (SqlError e)
			{
				Fail(e, 0xFD);
			}
			w.EnvTransaction(request == 7 ? (byte)9 : (byte)10, 0, transaction);
			transaction = 0;
		}
		w.Done(0xFD, 0, null, w.HasError);
	}

	void EndTransaction(bool commit)
	{
		var database = writeDatabase;
		transaction = 0;
		writeDatabase = null;
		if (database != null && connections.TryGetValue(database, out var c) && SQLitePCL.raw.sqlite3_get_autocommit(c.Handle) == 0)
			Sqlite(c, commit ? "COMMIT" : "ROLLBACK", null);
	}

	/// <summary>Writes take SQLite's write lock when a client transaction first writes; reads before that see
	/// committed data, as READ COMMITTED does. An UPDLOCK read takes it too.</summary>
	public void BeginWrite()
	{
		// Only one database takes the write lock per transaction, so writes to a second database
		// inside the same client transaction are not joined to it and commit at once, whereas SQL
		// Server keeps them in the one transaction.
		if (transaction != 0 && writeDatabase == null)
		{
			Sqlite(Conn, "BEGIN IMMEDIATE", null);
			writeDatabase = Database;
		}
	}

	static SqlError AsSqlError(Exception e) => e as SqlError ?? new SqlError(50000, $"The stand-in failed: {e.GetType().Name}: {e.Message}");

	void Fail(SqlError e, byte token)
	{
		w.Message(true, e.Number, e.Class, e.Message);
		w.Done(token, 0, null, true);
	}

	void Run(string sql, Dictionary<string, Var> scope, byte done)
	{
		if (server.Log)
			Console.WriteLine($"[{Database}] {sql}{string.Concat(scope.Select(v => $"\n    @{v.Key} = {Shorten(v.Value.Value)}"))}");
		doneToken = done;
		try
		{
			Statements(sql, scope);
		}
		catch (Exception ex)
		{
			var e = AsSqlError(ex);
			if (server.Log)
				Console.WriteLine($"  -> error {e.Number}: {e.Message}");
			Fail(e, done);
		}
	}

	static string Shorten(object v) => v == null ? "NULL" : v is byte[] b ? $"0x{Convert.ToHexString(b.AsSpan(0, Math.Min(b.Length, 32)))}{(b.Length > 32 ? "..." : "")}"
		: Convert.ToString(v, CultureInfo.InvariantCulture) is var s && s.Length > 200 ? s[..200] + "..." : s;

	void Statements(string sql, Dictionary<string, Var> scope)
	{
		var saved = vars;
		vars = scope;
		try
		{
			foreach (var st in Parse(sql))
				Exec(st);
		}
		finally
		{
			vars = saved;
		}
	}

	static IEnumerable<TSqlStatement> Parse(string sql)
	{
		var script = new TSql170Parser(true).Parse(new StringReader(sql), out var errors);
		if (errors.Count > 0)
			throw new SqlError(102, $"Incorrect syntax near line {errors[0].Line}: {errors[0].Message}", 15);
		return ((TSqlScript)script).Batches.SelectMany(b => b.Statements);
	}

	void Exec(TSqlStatement st)
	{
		switch (st)
		{
			case SelectStatement s: Select(s); break;
			case InsertStatement or UpdateStatement or DeleteStatement: Dml(st); break;
			case DeclareVariableStatement d:
				foreach (var v in d.Declarations)
				{
					var t = Translator.Type(v.DataType);
					vars[v.VariableName.Value.TrimStart('@')] = new Var(t, v.Value == null ? null : Coerce(t, Eval(v.Value)));
				}
				break;
			case SetVariableStatement sv:
				var target = Variable(sv.Variable.Name);
				target.Value = Coerce(target.Type, Eval(sv.Expression));
				break;
			case IfStatement i:
				if (Test(i.Predicate)) Exec(i.ThenStatement);
				else if (i.ElseStatement != null) Exec(i.ElseStatement);
				break;
			case WhileStatement wh:
				// BREAK and CONTINUE match no case in this switch and fail with 40000, though SQL
				// Server supports both inside a loop.
				while (Test(wh.Predicate))
					Exec(wh.Statement);
				break;
			case BeginEndBlockStatement b:
				foreach (var x in b.StatementList.Statements)
					Exec(x);
				break;
			case TryCatchStatement tc:
				try
				{
					foreach (var x in tc.TryStatements.Statements)
						Exec(x);
				}
				catch (Exception e)
				{
					lastError = AsSqlError(e);
					foreach (var x in tc.CatchStatements.Statements)
						Exec(x);
				}
				break;
			case PrintStatement p:
				w.Message(false, 0, 0, Convert.ToString(Eval(p.Expression), CultureInfo.InvariantCulture) ?? "");
				break;
			case ExecuteStatement e: Execute(e.ExecuteSpecification); break;
			case UseStatement u: Use(u.DatabaseName.Value); break;
			// These SET statements, NOCOUNT, XACT_ABORT and isolation levels among them, are
			// accepted and change nothing here.
			case PredicateSetStatement or SetTransactionIsolationLevelStatement or SetCommandStatement: break;
			case CreateDatabaseStatement cd:
				var file = cd.FileGroups.SelectMany(g => g.FileDeclarations).SelectMany(f => f.Options).OfType<FileNameFileDeclarationOption>().FirstOrDefault();
				server.CreateDatabase(cd.DatabaseName.Value, file?.OSFileName.Value);
				break;
			case AlterDatabaseSetStatement ad:
				foreach (var o in ad.Options)
				{
					if (o.OptionKind is DatabaseOptionKind.SingleUser or DatabaseOptionKind.MultiUser or DatabaseOptionKind.RestrictedUser)
						server.SetDatabaseOption(ad.DatabaseName.Value, "user_access_desc", o.OptionKind switch
						{
							DatabaseOptionKind.SingleUser => "SINGLE_USER",
							DatabaseOptionKind.MultiUser => "MULTI_USER",
							_ => "RESTRICTED_USER"
						});
					else if (o is OnOffDatabaseOption { OptionKind: DatabaseOptionKind.ReadCommittedSnapshot } rc)
						server.SetDatabaseOption(ad.DatabaseName.Value, "is_read_committed_snapshot_on", rc.OptionState == OptionState.On ? 1L : 0L);
					else
						throw new SqlError(5058, $"Option '{o.OptionKind}' cannot be set in the stand-in.");
				}
				break;
			case CreateSequenceStatement cs:
				long Option(SequenceOptionKind kind, long dflt) => cs.SequenceOptions.OfType<ScalarExpressionSequenceOption>().FirstOrDefault(o => o.OptionKind == kind)
					?.OptionValue is { } e ? Convert.ToInt64(Eval(e), CultureInfo.InvariantCulture) : dflt;
				server.CreateSequence(Database, cs.Name.BaseIdentifier.Value, Option(SequenceOptionKind.Start, long.MinValue), Option(SequenceOptionKind.Increment, 1));
				break;
			case CreateTableStatement or AlterTableAddTableElementStatement or CreateIndexStatement:
				BeginWrite();
				new Ddl(this, Conn).Exec(st);
				break;
			// BEGIN TRANSACTION, COMMIT and ROLLBACK written in T-SQL text land here and fail with
			// 40000; only the TDS transaction requests open and end a transaction.
			default:
				throw new SqlError(40000, $"The stand-in does not support {st.GetType().Name}.");
		}
	}

	void Use(string database)
	{
		var name = server.Canonical(database) ?? throw new SqlError(911, $"Database '{database}' does not exist. Make sure that the name is entered correctly.");
		w.EnvDatabase(name, Database);
		Database = name;
	}

	void Execute(ExecuteSpecification spec)
	{
		switch (spec.ExecutableEntity)
		{
			case ExecutableStringList list:
				var sql = string.Concat(list.Strings.Select(s => Convert.ToString(Eval(s), CultureInfo.InvariantCulture)));
				if (server.Log)
					Console.WriteLine($"  exec: {sql}");
				Statements(sql, new(StringComparer.OrdinalIgnoreCase));
				break;
			// sp_getapplock takes no lock on the named resource: inside a client transaction it
			// takes the database write lock, outside one it does nothing, and the return variable,
			// if any, always gets 0 (granted).
			case ExecutableProcedureReference p when p.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value.Equals("sp_getapplock", StringComparison.OrdinalIgnoreCase):
				BeginWrite();
				if (spec.Variable != null)
					Variable(spec.Variable.Name).Value = 0L;
				break;
			case ExecutableProcedureReference p when Server.Procedures.TryGetValue(p.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value, out var proc):
				var args = proc.Params.ToDictionary(n => n, _ => new Var(SqlType.NVarCharMax, null), StringComparer.OrdinalIgnoreCase);
				for (var i = 0; i < p.Parameters.Count; i++)
				{
					var value = Eval(p.Parameters[i].ParameterValue, out var type);
					args[p.Parameters[i].Variable?.Name.TrimStart('@') ?? proc.Params[i]] = new Var(type ?? SqlType.NVarCharMax, value);
				}
				Statements(proc.Sql, args);
				break;
			default:
				throw new SqlError(2812, "Could not find stored procedure.");
		}
	}

	Var Variable(string name) => vars.TryGetValue(name.TrimStart('@'), out var v) ? v : throw new SqlError(137, $"Must declare the scalar variable \"{name}\".", 15);

	public SqlType VariableType(string name) => Variable(name).Type;

	static object Coerce(SqlType t, object v) => v == null ? null
		: t.IsText ? (v is double d ? d.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture))
		: t.Kind == TK.Bit ? (Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0 ? 1L : 0L)
		: t.Kind is TK.Int or TK.BigInt or TK.SmallInt or TK.TinyInt ? Convert.ToInt64(v, CultureInfo.InvariantCulture)
		: v;

	object Eval(ScalarExpression e) => Eval(e, out _);

	object Eval(ScalarExpression e, out SqlType type)
	{
		var tr = new Translator(this);
		var sql = "SELECT " + tr.Expr(e, out type);
		return Query(sql, tr).FirstOrDefault()?[0];
	}

	bool Test(BooleanExpression b)
	{
		var tr = new Translator(this);
		return Convert.ToInt64(Query($"SELECT CASE WHEN {tr.Bool(b)} THEN 1 ELSE 0 END", tr)[0][0]) == 1;
	}

	void Select(SelectStatement s)
	{
		var tr = new Translator(this);
		var sql = tr.Query(s.QueryExpression, out var cols);
		if (s.QueryExpression is QuerySpecification q && q.SelectElements.All(e => e is SelectSetVariable))
		{
			var rows = Query(sql, tr);
			foreach (var row in rows)
				for (var i = 0; i < cols.Count; i++)
				{
					var v = Variable(cols[i].Name);
					v.Value = Coerce(v.Type, row[i]);
				}
			rowCount = rows.Count;
			return;
		}
		var result = Query(sql, tr);
		for (var i = 0; i < cols.Count; i++)
			cols[i] = (cols[i].Name, cols[i].Type ?? ValueType(result, i));
		w.ColMetadata(cols);
		foreach (var row in result)
		{
			for (var i = 0; i < cols.Count; i++)
				row[i] = cols[i].Type.FromStore(row[i]);
			w.Row(cols, row);
		}
		rowCount = result.Count;
		w.Done(doneToken, 0xC1, result.Count);
	}

	/// <summary>The type of an expression column that has none declared, from the values it holds.</summary>
	static SqlType ValueType(List<object[]> rows, int i)
	{
		var values = rows.Select(r => r[i]).Where(v => v != null).ToList();
		return values.Count == 0 ? SqlType.Int : values.All(v => v is long) ? values.Cast<long>().All(l => l is >= int.MinValue and <= int.MaxValue) ? SqlType.Int : SqlType.BigInt : SqlType.Of(values[0]);
	}

	void Dml(TSqlStatement st)
	{
		var tr = new Translator(this);
		string sql, table;
		ushort command;
		switch (st)
		{
			case InsertStatement ins:
				// An OUTPUT clause is not read, so it returns no rows, whereas SQL Server would;
				// likewise UPDATE and DELETE below ignore a FROM clause and TOP.
				var spec = ins.InsertSpecification;
				table = Target(spec.Target);
				sql = $"INSERT INTO {Translator.Quote(table)}";
				if (spec.Columns.Count > 0)
					sql += " (" + string.Join(", ", spec.Columns.Select(c => Translator.Quote(c.MultiPartIdentifier.Identifiers[^1].Value))) + ")";
				sql += spec.InsertSource switch
				{
					ValuesInsertSource { IsDefaultValues: true } => " DEFAULT VALUES",
					ValuesInsertSource v => " VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select(c => tr.Expr(c, out _))) + ")")),
					SelectInsertSource s => " " + tr.Query(s.Select, out _),
					_ => throw new SqlError(40000, "The stand-in does not support this INSERT source.")
				};
				command = 0xC3;
				break;
			case UpdateStatement up:
				table = Target(up.UpdateSpecification.Target);
				sql = $"UPDATE {Translator.Quote(table)} SET " + string.Join(", ", up.UpdateSpecification.SetClauses.Cast<AssignmentSetClause>()
					.Select(a => Translator.Quote(a.Column.MultiPartIdentifier.Identifiers[^1].Value) + " = " + tr.Expr(a.NewValue, out _)));
				if (up.UpdateSpecification.WhereClause != null)
					sql += " WHERE " + tr.Bool(up.UpdateSpecification.WhereClause.SearchCondition);
				command = 0xC5;
				break;
			default:
				var del = ((DeleteStatement)st).DeleteSpecification;
				table = Target(del.Target);
				sql = $"DELETE FROM {Translator.Quote(table)}";
				if (del.WhereClause != null)
					sql += " WHERE " + tr.Bool(del.WhereClause.SearchCondition);
				command = 0xC4;
				break;
		}
		BeginWrite();
		var count = (int)Sqlite(Conn, sql, tr);
		if (command == 0xC3 && Convert.ToInt64(Sqlite(Conn, $"SELECT count(*) FROM pragma_table_info('{table.Replace("'", "''")}') WHERE pk = 1 AND type = 'INTEGER'", null, true)) > 0)
			scopeIdentity = (decimal)(long)Sqlite(Conn, "SELECT last_insert_rowid()", null, true);
		rowCount = count;
		w.Done(doneToken, command, count);
	}

	static string Target(TableReference t) => t is NamedTableReference n ? Translator.TableName(n.SchemaObject)
		: throw new SqlError(40000, "The stand-in supports only named tables as DML targets.");

	/// <summary>The columns of a table or catalog view with their SQL Server types.</summary>
	public Cols Columns(string table) => server.ViewColumns(table) ?? Query($"SELECT name, type FROM pragma_table_info('{table.Replace("'", "''")}')", null)
		.Select(r => ((string)r[0], SqlType.Parse((string)r[1]))).ToList();

	object Value(string name)
	{
		if (!name.StartsWith("@g_"))
			return Variable(name[1..]).Value;
		var key = name[3..];
		if (key.StartsWith("next_"))
			return server.NextValue(Database, key[5..]) ?? throw new SqlError(208, $"Invalid object name '{key[5..]}'.");
		// scopeIdentity lives for the whole session, so SCOPE_IDENTITY() still sees a value set
		// inside EXEC of a string after it returns, whereas SQL Server gives NULL in the outer
		// scope; @@TRANCOUNT is never above 1 here.
		return key switch
		{
			"scope_identity" or "identity" => scopeIdentity,
			"error_message" => lastError?.Message,
			"error_number" => lastError?.Number,
			"rowcount" => rowCount,
			"trancount" => transaction != 0 ? 1L : 0L,
			"db_name" => Database,
			_ => throw new SqlError(137, $"Must declare the scalar variable \"@@{key}\".", 15)
		};
	}

	SqliteCommand Command(SqliteConnection c, string sql, Translator tr, (string, object)[] extra)
	{
		var cmd = c.CreateCommand();
		cmd.CommandText = sql;
		foreach (var p in tr?.Params ?? Enumerable.Empty<string>())
			cmd.Parameters.AddWithValue(p, Value(p) ?? DBNull.Value);
		foreach (var (n, v) in extra)
			cmd.Parameters.AddWithValue(n, v);
		if (server.Log && tr != null)
			Console.WriteLine("  sqlite: " + sql);
		return cmd;
	}

	/// <summary>Runs SQL on SQLite and gives the rows changed, or the first value when scalar.</summary>
	public object Sqlite(SqliteConnection c, string sql, Translator tr, bool scalar = false, params (string, object)[] extra)
	{
		try
		{
			using var cmd = Command(c, sql, tr, extra);
			if (!scalar)
				return cmd.ExecuteNonQuery();
			var v = cmd.ExecuteScalar();
			return v is DBNull ? null : v;
		}
		catch (SqliteException e)
		{
			throw Map(e);
		}
	}

	List<object[]> Query(string sql, Translator tr)
	{
		try
		{
			using var cmd = Command(Conn, sql, tr, Array.Empty<(string, object)>());
			using var r = cmd.ExecuteReader();
			var rows = new List<object[]>();
			while (r.Read())
			{
				var row = new object[r.FieldCount];
				r.GetValues(row);
				rows.Add(row.Select(v => v is DBNull ? null : v).ToArray());
			}
			return rows;
		}
		catch (SqliteException e)
		{
			throw Map(e);
		}
	}

	SqlError Map(SqliteException e)
	{
		var m = e.Message;
		var unique = Regex.Match(m, @"(UNIQUE|PRIMARY KEY) constraint failed: (\w+)\.");
		if (unique.Success)
		{
			var table = unique.Groups[2].Value;
			var columns = Regex.Matches(m, table + @"\.(\w+)").Select(x => x.Groups[1].Value).ToList();
			var index = Query($"SELECT l.name, l.origin FROM pragma_index_list('{table}') l WHERE l.[unique] = 1 AND (SELECT group_concat(name, ',') FROM pragma_index_info(l.name)) = '{string.Join(",", columns)}'", null).FirstOrDefault();
			if (index != null && (string)index[1] == "c")
				return new SqlError(2601, $"Cannot insert duplicate key row in object 'dbo.{table}' with unique index '{index[0]}'.", 14);
			var kind = index == null || (string)index[1] == "pk" ? "PRIMARY KEY" : "UNIQUE KEY";
			return new SqlError(2627, $"Violation of {kind} constraint '{index?[0] ?? "PK_" + table}'. Cannot insert duplicate key in object 'dbo.{table}'.", 14);
		}
		if (m.Contains("FOREIGN KEY constraint failed"))
			return new SqlError(547, "The statement conflicted with a FOREIGN KEY constraint.");
		var notNull = Regex.Match(m, @"NOT NULL constraint failed: (\w+)\.(\w+)");
		if (notNull.Success)
			return new SqlError(515, $"Cannot insert the value NULL into column '{notNull.Groups[2].Value}', table '{Database}.dbo.{notNull.Groups[1].Value}'; column does not allow nulls.");
		var noTable = Regex.Match(m, @"no such table: (\S+)'");
		if (noTable.Success)
			return new SqlError(208, $"Invalid object name '{noTable.Groups[1].Value}'.");
		var noColumn = Regex.Match(m, @"no such column: (\S+)'");
		if (noColumn.Success)
			return new SqlError(207, $"Invalid column name '{noColumn.Groups[1].Value}'.");
		if (m.Contains("already exists"))
			return new SqlError(2714, m);
		return new SqlError(e.SqliteErrorCode is 5 or 6 ? 1222 : 50000, m);
	}
}
