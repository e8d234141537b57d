// Stand-in for SQL Server for this project's local runs/tests: the DDL that NHibernate's schema tools and the
// upgrade scripts send (tables, foreign keys, indexes), carried out as SQLite DDL.
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

sealed class Ddl(Session session, SqliteConnection c)
{
	static string Q(string name) => Translator.Quote(name);
	static string Names(IEnumerable<string> names) => string.Join(", ", names.Select(Q));
	static string Named(Identifier name) => name == null ? "" : $"CONSTRAINT {Q(name.Value)} ";

	object Run(string sql, bool scalar = false, params (string, object)[] args) => session.Sqlite(c, sql, null, scalar, args);

	public void Exec(TSqlStatement st)
	{
		switch (st)
		{
			case CreateTableStatement ct:
				CreateTable(Translator.TableName(ct.SchemaObjectName), ct.Definition);
				break;
			case AlterTableAddTableElementStatement at:
				var table = Translator.TableName(at.SchemaObjectName);
				foreach (var col in at.Definition.ColumnDefinitions)
					Run($"ALTER TABLE {Q(table)} ADD COLUMN {Column(col)}");
				foreach (var con in at.Definition.TableConstraints)
				{
					if (con is ForeignKeyConstraintDefinition fk)
						AddToTable(table, ForeignKey(table, fk));
					else if (con is UniqueConstraintDefinition { IsPrimaryKey: false } u)
						Run($"CREATE UNIQUE INDEX {Q(u.ConstraintIdentifier.Value)} ON {Q(table)} ({Names(u.Columns.Select(x => x.Column.MultiPartIdentifier.Identifiers[^1].Value))})");
					else
						throw new SqlError(40000, $"The stand-in does not support adding {con.GetType().Name}.");
				}
				break;
			// INCLUDE columns, a filter predicate and CLUSTERED are not read, so the SQLite index
			// holds only its key columns; SQL Server would also store the included columns and
			// keep only the rows that match the filter.
			case CreateIndexStatement ci:
				var cols = ci.Columns.Select(x => Q(x.Column.MultiPartIdentifier.Identifiers[^1].Value) + (x.SortOrder == SortOrder.Descending ? " DESC" : ""));
				Run($"CREATE {(ci.Unique ? "UNIQUE " : "")}INDEX {Q(ci.Name.Value)} ON {Q(Translator.TableName(ci.OnName))} ({string.Join(", ", cols)})");
				break;
		}
	}

	void CreateTable(string table, TableDefinition def)
	{
		var identity = def.ColumnDefinitions.FirstOrDefault(d => d.IdentityOptions != null)?.ColumnIdentifier.Value;
		var parts = def.ColumnDefinitions.Select(Column).ToList();
		foreach (var con in def.TableConstraints)
		{
			switch (con)
			{
				case UniqueConstraintDefinition u:
					var cols = u.Columns.Select(x => x.Column.MultiPartIdentifier.Identifiers[^1].Value).ToList();
					if (!(u.IsPrimaryKey && cols.Count == 1 && cols[0].Equals(identity, StringComparison.OrdinalIgnoreCase)))
						parts.Add($"{Named(u.ConstraintIdentifier)}{(u.IsPrimaryKey ? "PRIMARY KEY" : "UNIQUE")} ({Names(cols)})");
					break;
				case ForeignKeyConstraintDefinition fk:
					parts.Add(ForeignKey(table, fk));
					break;
				case CheckConstraintDefinition ck:
					parts.Add($"{Named(ck.ConstraintIdentifier)}CHECK {new Translator(session).Bool(ck.CheckCondition)}");
					break;
				default:
					throw new SqlError(40000, $"The stand-in does not support {con.GetType().Name}.");
			}
		}
		Run($"CREATE TABLE {Q(table)} ({string.Join(", ", parts)})");
	}

	/// <summary>A column keeps its T-SQL type as its SQLite declared type; an identity column becomes SQLite's
	/// INTEGER PRIMARY KEY AUTOINCREMENT (read back as bigint). Text and guids compare case-insensitively.</summary>
	string Column(ColumnDefinition d)
	{
		var name = Q(d.ColumnIdentifier.Value);
		// The identity's seed and increment are not read, so SQLite numbers rows from 1 by 1,
		// whereas SQL Server starts at the declared seed and steps by the declared increment.
		if (d.IdentityOptions != null)
			return name + " INTEGER PRIMARY KEY AUTOINCREMENT";
		var type = Translator.Type(d.DataType);
		var sql = $"{name} {type}{(type.IsText || type.Kind == TK.Guid ? " COLLATE NOCASE" : "")}";
		foreach (var con in d.Constraints)
		{
			sql += con switch
			{
				NullableConstraintDefinition n => n.Nullable ? "" : " NOT NULL",
				UniqueConstraintDefinition u => u.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE",
				_ => throw new SqlError(40000, $"The stand-in does not support column {con.GetType().Name}.")
			};
		}
		if (d.DefaultConstraint != null)
			sql += $" DEFAULT ({new Translator(session).Expr(d.DefaultConstraint.Expression, out _)})";
		return sql;
	}

	/// <summary>The foreign key clause; its name goes into __fk, since SQLite keeps no names of foreign keys.</summary>
	string ForeignKey(string table, ForeignKeyConstraintDefinition fk)
	{
		var refTable = Translator.TableName(fk.ReferenceTableName);
		var cols = fk.Columns.Select(i => i.Value).ToList();
		var refCols = fk.ReferencedTableColumns.Select(i => i.Value).ToList();
		if (refCols.Count == 0)
		{
			using var cmd = c.CreateCommand();
			cmd.CommandText = $"SELECT name FROM pragma_table_info('{refTable.Replace("'", "''")}') WHERE pk > 0 ORDER BY pk";
			using var r = cmd.ExecuteReader();
			while (r.Read())
				refCols.Add(r.GetString(0));
		}
		var name = fk.ConstraintIdentifier?.Value ?? $"FK_{table}_{refTable}";
		Run("INSERT INTO __fk (name, tbl, cols, reftbl, refcols) VALUES (@n, @t, @c, @rt, @rc)", false,
			("@n", name), ("@t", table), ("@c", string.Join(",", cols)), ("@rt", refTable), ("@rc", string.Join(",", refCols)));
		// SET DEFAULT falls to NO ACTION here, whereas SQL Server sets the referencing columns to
		// their defaults.
		var action = (DeleteUpdateAction a) => a switch { DeleteUpdateAction.Cascade => "CASCADE", DeleteUpdateAction.SetNull => "SET NULL", _ => "NO ACTION" };
		return $"CONSTRAINT {Q(name)} FOREIGN KEY ({Names(cols)}) REFERENCES {Q(refTable)} ({Names(refCols)}) ON DELETE {action(fk.DeleteAction)} ON UPDATE {action(fk.UpdateAction)}";
	}

	/// <summary>SQLite has no ADD CONSTRAINT; a foreign key changes nothing stored, so it is written into the
	/// table's schema text, the way SQLite's documentation describes for such changes.</summary>
	void AddToTable(string table, string clause)
	{
		var sql = (string)Run("SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @t", true, ("@t", table))
			?? throw new SqlError(4902, $"Cannot find the object \"{table}\" because it does not exist or you do not have permissions.");
		Run("SAVEPOINT add_constraint");
		var version = (long)Run("PRAGMA schema_version", true);
		Run("PRAGMA writable_schema = ON");
		try
		{
			Run("UPDATE sqlite_master SET sql = @s WHERE type = 'table' AND name = @t", false, ("@s", sql[..sql.LastIndexOf(')')] + ", " + clause + ")"), ("@t", table));
			Run($"PRAGMA schema_version = {version + 1}");
		}
		finally
		{
			Run("PRAGMA writable_schema = OFF");
			Run("RELEASE add_constraint");
		}
	}
}
