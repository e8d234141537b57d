// Stand-in for SQL Server for this project's local runs/tests: turns T-SQL queries and expressions (ScriptDom's
// tree) into SQLite SQL and works out the SQL Server type of each result column.
using System.Globalization;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

using Cols = List<(string Name, SqlType Type)>;

sealed class Translator(Session session)
{
	sealed record Source(string Alias, Cols Cols);

	readonly List<List<Source>> scopes = new();

	/// <summary>Variables and session values the SQL uses, by their SQLite parameter name.</summary>
	public readonly HashSet<string> Params = new(StringComparer.OrdinalIgnoreCase);

	static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	public static string Quote(string name) => "[" + name + "]";
	static string Text(string s) => "'" + s.Replace("'", "''") + "'";
	static SqlError Unsupported(TSqlFragment f) => new(102, $"The stand-in does not support {f.GetType().Name} near line {f.StartLine}.");

	/// <summary>The SQLite name of a table: catalog views keep their schema (sys.tables), other schemas drop away.</summary>
	public static string TableName(SchemaObjectName o)
	{
		var schema = o.SchemaIdentifier?.Value;
		// So dbo.Orders and sales.Orders name one table here, where SQL Server keeps them apart.
		return schema != null && (Same(schema, "sys") || Same(schema, "INFORMATION_SCHEMA")) ? schema.ToLowerInvariant() + "." + o.BaseIdentifier.Value.ToLowerInvariant() : o.BaseIdentifier.Value;
	}

	public static SqlType Type(DataTypeReference d)
	{
		var args = (d as ParameterizedDataTypeReference)?.Parameters;
		var name = d.Name.BaseIdentifier.Value;
		return SqlType.Parse(args?.Count > 0 ? $"{name}({string.Join(",", args.Select(a => a.Value))})" : name)
			?? throw new SqlError(2715, $"Column, parameter, or variable: Cannot find data type {name}.");
	}

	string Param(string key)
	{
		var name = "@" + (key.StartsWith('@') ? "g_" + key[1..] : key).ToLowerInvariant();
		Params.Add(name);
		return name;
	}

	public string Query(QueryExpression q, out Cols cols)
	{
		switch (q)
		{
			case QuerySpecification s:
				return Spec(s, out cols);
			case QueryParenthesisExpression p:
				return Query(p.QueryExpression, out cols);
			case BinaryQueryExpression b:
				var op = b.BinaryQueryExpressionType switch { BinaryQueryExpressionType.Union => "UNION", BinaryQueryExpressionType.Except => "EXCEPT", _ => "INTERSECT" };
				return Query(b.FirstQueryExpression, out cols) + $" {op}{(b.All ? " ALL" : "")} " + Query(b.SecondQueryExpression, out _) + OrderBy(b.OrderByClause);
			default:
				throw Unsupported(q);
		}
	}

	string Spec(QuerySpecification q, out Cols cols)
	{
		var scope = new List<Source>();
		scopes.Add(scope);
		try
		{
			var from = q.FromClause == null ? "" : " FROM " + string.Join(", ", q.FromClause.TableReferences.Select(t => TableRef(t, scope)));
			cols = new Cols();
			var items = new List<string>();
			foreach (var e in q.SelectElements)
			{
				switch (e)
				{
					case SelectScalarExpression s:
						var x = Expr(s.Expression, out var t);
						var alias = s.ColumnName?.Value;
						items.Add(alias != null ? x + " AS " + Quote(alias) : x);
						cols.Add((alias ?? (s.Expression as ColumnReferenceExpression)?.MultiPartIdentifier.Identifiers[^1].Value ?? "", t));
						break;
					case SelectStarExpression star:
						var qualifier = star.Qualifier?.Identifiers[^1].Value;
						foreach (var src in scope.Where(src => qualifier == null || Same(src.Alias, qualifier)))
							cols.AddRange(src.Cols);
						items.Add(qualifier == null ? "*" : Quote(qualifier) + ".*");
						break;
					case SelectSetVariable v:
						items.Add(Expr(v.Expression, out var vt));
						cols.Add((v.Variable.Name, vt));
						break;
					default:
						throw Unsupported(e);
				}
			}
			var sql = "SELECT " + (q.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + string.Join(", ", items) + from;
			if (q.WhereClause != null)
				sql += " WHERE " + Bool(q.WhereClause.SearchCondition);
			if (q.GroupByClause != null)
				sql += " GROUP BY " + string.Join(", ", q.GroupByClause.GroupingSpecifications.Select(g => Expr(((ExpressionGroupingSpecification)g).Expression, out _)));
			if (q.HavingClause != null)
				sql += " HAVING " + Bool(q.HavingClause.SearchCondition);
			sql += OrderBy(q.OrderByClause);
			// TOP becomes LIMIT with its PERCENT and WITH TIES options dropped, so TOP (10)
			// PERCENT returns ten rows here.
			if (q.TopRowFilter != null)
				sql += " LIMIT " + Expr(q.TopRowFilter.Expression, out _);
			return sql;
		}
		finally
		{
			scopes.RemoveAt(scopes.Count - 1);
		}
	}

	string TableRef(TableReference t, List<Source> scope)
	{
		switch (t)
		{
			case NamedTableReference n:
				// Of all table hints only UPDLOCK has an effect; NOLOCK, HOLDLOCK and the rest are
				// dropped.
				if (n.TableHints.Any(h => h.HintKind == TableHintKind.UpdLock))
					session.BeginWrite();
				var name = TableName(n.SchemaObject);
				var alias = n.Alias?.Value;
				scope.Add(new Source(alias ?? n.SchemaObject.BaseIdentifier.Value, session.Columns(name)));
				return Quote(name) + (alias != null ? " AS " + Quote(alias) : "");
			case QualifiedJoin j:
				var kind = j.QualifiedJoinType switch
				{
					QualifiedJoinType.Inner => "JOIN",
					QualifiedJoinType.LeftOuter => "LEFT JOIN",
					QualifiedJoinType.RightOuter => "RIGHT JOIN",
					_ => "FULL JOIN"
				};
				return $"{TableRef(j.FirstTableReference, scope)} {kind} {TableRef(j.SecondTableReference, scope)} ON {Bool(j.SearchCondition)}";
			case UnqualifiedJoin u when u.UnqualifiedJoinType == UnqualifiedJoinType.CrossJoin:
				return $"{TableRef(u.FirstTableReference, scope)} CROSS JOIN {TableRef(u.SecondTableReference, scope)}";
			case JoinParenthesisTableReference p:
				return "(" + TableRef(p.Join, scope) + ")";
			case QueryDerivedTable d:
				var sql = Query(d.QueryExpression, out var cols);
				scope.Add(new Source(d.Alias.Value, cols));
				return $"({sql}) AS {Quote(d.Alias.Value)}";
			default:
				throw Unsupported(t);
		}
	}

	string OrderBy(OrderByClause o) => o == null ? "" : " ORDER BY " + string.Join(", ",
		o.OrderByElements.Select(e => Expr(e.Expression, out _) + (e.SortOrder == SortOrder.Descending ? " DESC" : "")));

	SqlType Resolve(IList<Identifier> ids)
	{
		var qualifier = ids.Count > 1 ? ids[^2].Value : null;
		for (var i = scopes.Count - 1; i >= 0; i--)
			foreach (var src in scopes[i])
				if (qualifier == null || Same(src.Alias, qualifier))
					foreach (var c in src.Cols)
						if (Same(c.Name, ids[^1].Value))
							return c.Type;
		return null;
	}

	public string Bool(BooleanExpression b)
	{
		switch (b)
		{
			case BooleanComparisonExpression c:
				var op = c.ComparisonType switch
				{
					BooleanComparisonType.Equals => "=",
					BooleanComparisonType.GreaterThan => ">",
					BooleanComparisonType.LessThan => "<",
					BooleanComparisonType.GreaterThanOrEqualTo or BooleanComparisonType.NotLessThan => ">=",
					BooleanComparisonType.LessThanOrEqualTo or BooleanComparisonType.NotGreaterThan => "<=",
					_ => "<>"
				};
				return $"({Expr(c.FirstExpression, out _)} {op} {Expr(c.SecondExpression, out _)})";
			case BooleanBinaryExpression bb:
				return $"({Bool(bb.FirstExpression)} {(bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? "AND" : "OR")} {Bool(bb.SecondExpression)})";
			case BooleanNotExpression n:
				return "NOT " + Bool(n.Expression);
			case BooleanParenthesisExpression p:
				return "(" + Bool(p.Expression) + ")";
			case BooleanIsNullExpression i:
				return $"({Expr(i.Expression, out _)} IS {(i.IsNot ? "NOT " : "")}NULL)";
			case InPredicate ip:
				var list = ip.Subquery != null ? Query(ip.Subquery.QueryExpression, out _) : string.Join(", ", ip.Values.Select(v => Expr(v, out _)));
				return $"({Expr(ip.Expression, out _)} {(ip.NotDefined ? "NOT " : "")}IN ({list}))";
			case LikePredicate l:
				var escape = l.EscapeExpression == null ? "" : " ESCAPE " + Expr(l.EscapeExpression, out _);
				return $"({Expr(l.FirstExpression, out _)} {(l.NotDefined ? "NOT " : "")}LIKE {Expr(l.SecondExpression, out _)}{escape})";
			case ExistsPredicate e:
				return "EXISTS (" + Query(e.Subquery.QueryExpression, out _) + ")";
			case BooleanTernaryExpression t:
				return $"({Expr(t.FirstExpression, out _)} {(t.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? "NOT " : "")}BETWEEN {Expr(t.SecondExpression, out _)} AND {Expr(t.ThirdExpression, out _)})";
			default:
				throw Unsupported(b);
		}
	}

	public string Expr(ScalarExpression e, out SqlType t)
	{
		t = null;
		switch (e)
		{
			case ColumnReferenceExpression c:
				if (c.ColumnType == ColumnType.Wildcard)
					return "*";
				var ids = c.MultiPartIdentifier.Identifiers;
				t = Resolve(ids);
				return (ids.Count > 1 ? Quote(ids[^2].Value) + "." : "") + Quote(ids[^1].Value);
			case VariableReference v:
				t = session.VariableType(v.Name);
				return Param(v.Name.TrimStart('@'));
			case GlobalVariableExpression g:
				// Every @@ value is typed int here, where SQL Server types some of them otherwise,
				// such as @@VERSION as nvarchar.
				t = SqlType.Int;
				return Param(g.Name.TrimStart('@').Insert(0, "@"));
			case IntegerLiteral i:
				// A literal beyond the int range is typed bigint here; SQL Server types it
				// numeric.
				t = long.Parse(i.Value, CultureInfo.InvariantCulture) is >= int.MinValue and <= int.MaxValue ? SqlType.Int : SqlType.BigInt;
				return i.Value;
			case NumericLiteral or MoneyLiteral:
				var digits = ((Literal)e).Value.TrimStart('$', '-');
				var scale = digits.Contains('.') ? digits.Length - digits.IndexOf('.') - 1 : 0;
				t = new SqlType(TK.Decimal, "numeric", 0, (byte)Math.Max(digits.Replace(".", "").Length, scale + 1), (byte)scale);
				return ((Literal)e).Value.TrimStart('$');
			case RealLiteral r:
				t = SqlType.Float;
				return r.Value;
			case StringLiteral s:
				t = new SqlType(TK.NVarChar, s.IsNational ? "nvarchar" : "varchar", Math.Max(1, s.Value.Length));
				return Text(s.Value);
			case NullLiteral:
				return "NULL";
			case BinaryLiteral bl:
				t = SqlType.VarBinaryMax;
				return "X'" + bl.Value[2..] + "'";
			case ParenthesisExpression p:
				return "(" + Expr(p.Expression, out t) + ")";
			case UnaryExpression u:
				var operand = Expr(u.Expression, out t);
				return u.UnaryExpressionType switch { UnaryExpressionType.Negative => "(-" + operand + ")", UnaryExpressionType.Positive => operand, _ => "(~" + operand + ")" };
			case BinaryExpression b:
				return Binary(b, out t);
			case FunctionCall f:
				return Function(f, out t);
			case CastCall cc:
				t = Type(cc.DataType);
				return Cast(Expr(cc.Parameter, out _), t);
			// The CONVERT style argument is ignored, so no formatting by style happens here.
			case ConvertCall cv:
				t = Type(cv.DataType);
				return Cast(Expr(cv.Parameter, out _), t);
			case SearchedCaseExpression sc:
				return Case("", sc.WhenClauses.Select(w => (Bool(w.WhenExpression), w.ThenExpression)), sc.ElseExpression, out t);
			case SimpleCaseExpression sc:
				return Case(" " + Expr(sc.InputExpression, out _), sc.WhenClauses.Select(w => (Expr(w.WhenExpression, out _), w.ThenExpression)), sc.ElseExpression, out t);
			case IIfCall ii:
				return Case("", new[] { (Bool(ii.Predicate), ii.ThenExpression) }, ii.ElseExpression, out t);
			case CoalesceExpression co:
				var parts = co.Expressions.Select(x => { var sql = Expr(x, out var xt); return (sql, xt); }).ToList();
				t = parts.Select(p => p.xt).FirstOrDefault(x => x != null);
				return "coalesce(" + string.Join(", ", parts.Select(p => p.sql)) + ")";
			case NullIfExpression ni:
				return $"nullif({Expr(ni.FirstExpression, out t)}, {Expr(ni.SecondExpression, out _)})";
			case ScalarSubquery sq:
				var query = Query(sq.QueryExpression, out var cols);
				t = cols.Count > 0 ? cols[0].Type : null;
				return "(" + query + ")";
			case ParameterlessCall pc when pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp:
				t = SqlType.DateTime2;
				return "tsql_now(0)";
			case NextValueForExpression nv:
				t = SqlType.BigInt;
				return Param("@next_" + nv.SequenceName.BaseIdentifier.Value);
			default:
				throw Unsupported(e);
		}
	}

	/// <summary>
	/// The result takes the type of the first branch that has one, not SQL Server's type
	/// precedence: CASE WHEN p THEN 1 ELSE 2.5 END is typed int here, so 2.5 reads back as 2.
	/// </summary>
	string Case(string input, IEnumerable<(string When, ScalarExpression Then)> whens, ScalarExpression otherwise, out SqlType t)
	{
		t = null;
		var sql = "(CASE" + input;
		foreach (var (when, then) in whens)
		{
			sql += $" WHEN {when} THEN {Expr(then, out var tt)}";
			t ??= tt;
		}
		if (otherwise != null)
		{
			sql += " ELSE " + Expr(otherwise, out var et);
			t ??= et;
		}
		return sql + " END)";
	}

	string Binary(BinaryExpression b, out SqlType t)
	{
		var x = Expr(b.FirstExpression, out var tx);
		var y = Expr(b.SecondExpression, out var ty);
		t = tx?.Kind == TK.Float || ty?.Kind == TK.Float ? SqlType.Float
			: tx?.Kind == TK.Decimal ? tx : ty?.Kind == TK.Decimal ? ty
			: tx?.Kind == TK.BigInt || ty?.Kind == TK.BigInt ? SqlType.BigInt : tx ?? ty;
		switch (b.BinaryExpressionType)
		{
			case BinaryExpressionType.Add:
				if (tx?.IsText == true || ty?.IsText == true)
				{
					t = SqlType.NVarCharMax;
					return $"({x} || {y})";
				}
				return tx?.IsNumber == true && ty?.IsNumber == true ? $"({x} + {y})" : $"tsql_add({x}, {y})";
			case BinaryExpressionType.Subtract: return $"({x} - {y})";
			case BinaryExpressionType.Multiply: return $"({x} * {y})";
			case BinaryExpressionType.Divide: return $"({x} / {y})";
			case BinaryExpressionType.Modulo: return $"({x} % {y})";
			case BinaryExpressionType.BitwiseAnd: return $"({x} & {y})";
			case BinaryExpressionType.BitwiseOr: return $"({x} | {y})";
			default: throw Unsupported(b);
		}
	}

	/// <summary>
	/// Casts follow SQLite: text that is not a number becomes 0 rather than raising SQL Server's
	/// conversion error, decimal targets go through floating point, and date, binary and
	/// datetimeoffset targets leave the value as it is.
	/// </summary>
	static string Cast(string x, SqlType t) => t.Kind switch
	{
		TK.Int or TK.BigInt or TK.SmallInt or TK.TinyInt => $"CAST({x} AS INTEGER)",
		TK.Bit => $"(CASE WHEN {x} IS NULL THEN NULL WHEN {x} <> 0 THEN 1 ELSE 0 END)",
		TK.Decimal or TK.Float => $"CAST({x} AS REAL)",
		TK.NVarChar => $"CAST({x} AS TEXT)",
		TK.Guid => $"upper({x})",
		_ => x
	};

	string Function(FunctionCall f, out SqlType t)
	{
		var name = f.FunctionName.Value.ToLowerInvariant();
		var types = new List<SqlType>();
		var args = f.Parameters.Select(p => { var sql = Expr(p, out var pt); types.Add(pt); return sql; }).ToList();
		var list = (f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + string.Join(", ", args);
		var over = f.OverClause == null ? "" : " OVER (" + (f.OverClause.Partitions.Count > 0
			? "PARTITION BY " + string.Join(", ", f.OverClause.Partitions.Select(p => Expr(p, out _))) : "") + OrderBy(f.OverClause.OrderByClause) + ")";
		t = types.FirstOrDefault();
		switch (name)
		{
			case "count": t = SqlType.Int; return $"count({list}){over}";
			case "count_big": t = SqlType.BigInt; return $"count({list}){over}";
			// avg over an int column is typed int but computed by SQLite as floating point, so the
			// avg of 1 and 2 reads back as 2 where SQL Server gives 1.
			case "sum": case "min": case "max": case "avg": return $"{name}({list}){over}";
			case "row_number": case "rank": case "dense_rank": t = SqlType.BigInt; return $"{name}(){over}";
			case "isnull": return $"ifnull({list})";
			case "upper": case "lower": case "ltrim": case "rtrim": case "replace": case "abs": case "round": return $"{name}({list})";
			case "len": t = SqlType.Int; return $"length(rtrim({list}))";
			case "substring": return $"substr({list})";
			// The arguments swap because instr takes the searched text first: CHARINDEX('b',
			// 'abc') becomes instr('abc', 'b'), giving 2; a third start argument is ignored,
			// unlike SQL Server.
			case "charindex": t = SqlType.Int; return $"instr({args[1]}, {args[0]})";
			case "getdate": case "sysdatetime": t = SqlType.DateTime2; return "tsql_now(0)";
			case "getutcdate": case "sysutcdatetime": t = SqlType.DateTime2; return "tsql_now(1)";
			case "sysdatetimeoffset": t = SqlType.DateTimeOffset; return "tsql_now(2)";
			case "newid": t = SqlType.Guid; return "tsql_newid()";
			case "scope_identity": t = SqlType.Numeric38; return Param("@scope_identity");
			case "error_message": t = SqlType.NVarCharMax; return Param("@error_message");
			case "error_number": t = SqlType.Int; return Param("@error_number");
			case "db_name": t = new SqlType(TK.NVarChar, "nvarchar", 128); return Param("@db_name");
			case "object_id":
				t = SqlType.Int;
				return $"(SELECT object_id FROM [sys.objects] WHERE name = tsql_object_name({args[0]}){(args.Count > 1 ? $" AND type = trim({args[1]})" : "")})";
			case "object_name":
				t = new SqlType(TK.NVarChar, "nvarchar", 128);
				return $"(SELECT name FROM [sys.objects] WHERE object_id = {args[0]})";
			// Always NULL, whatever assembly or property is asked for.
			case "assemblyproperty": t = new SqlType(TK.NVarChar, "nvarchar", 4000); return "NULL";
			// Always dbo, whatever id is passed, while SQL Server looks the name up.
			case "schema_name": case "user_name": t = new SqlType(TK.NVarChar, "nvarchar", 128); return "'dbo'";
			default: throw new SqlError(195, $"'{f.FunctionName.Value}' is not a recognized built-in function name.");
		}
	}
}
