/*
 * Gives upgrade scripts a base set of SQL Server schema helpers that run through a session
 * manager. The two public entry points store the manager passed to them and then call the matching
 * protected hook, which derived scripts override. The instance helpers all read that stored
 * manager, so they depend on an entry point having set it first. Existence checks run
 * parameterized count queries inside CallTransacted, while changes build T-SQL text and send it
 * through ExecuteNativeUpdate or a stateless session. Some changes are long T-SQL format strings,
 * and a later one may be appended to an earlier one to reuse its declared variables.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using jalneLio.Common.Domain.DAL;
using jalneLio.Common.Hibernate.Helpers;
using NHibernate;
using NHibernate.Cfg;

namespace jalneLio.Common.Hibernate.DBManagement
{
    public abstract class AbstractUpgradeScript : IUpgradeScript
    {
        /// <summary>
        /// {0} is the table and {1} the column, both placed inside quoted literals, so callers pass
        /// them through EscapeLiteral. The script passes through string.Format, so any literal
        /// brace added here must be doubled. It collects the column's constraints, default
        /// constraints, indexes not backing a unique or primary key constraint, and statistics
        /// named like _dta_stat into #dependencies, then drops each one.
        /// </summary>
        private const string DropConstraintsScript = @"
DECLARE @tablename nvarchar(500), 
        @columnname nvarchar(500)

SELECT  @tablename = '{0}',
        @columnname = '{1}'


SELECT CONSTRAINT_NAME, 'C' AS type
INTO #dependencies
FROM INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE WHERE TABLE_NAME = @tablename AND COLUMN_NAME = @columnname

INSERT INTO #dependencies
select d.name, 'C'
from sys.default_constraints d
join sys.columns c ON c.column_id = d.parent_column_id AND c.object_id = d.parent_object_id
join sys.objects o ON o.object_id = d.parent_object_id
WHERE o.name = @tablename AND c.name = @columnname

INSERT INTO #dependencies
SELECT i.name, 'I'
FROM sys.indexes i
JOIN sys.index_columns ic ON ic.index_id = i.index_id and ic.object_id=i.object_id
JOIN sys.columns c ON c.column_id = ic.column_id and c.object_id=i.object_id
JOIN sys.objects o ON o.object_id = i.object_id
where o.name = @tableName AND c.name = @columnname AND is_unique_constraint = 0 AND is_primary_key = 0 -- AND i.type=2 -- (uncomment for only non-clustered indexes)

INSERT INTO #dependencies
SELECT s.NAME, 'S'
FROM sys.stats AS s
INNER JOIN sys.stats_columns AS sc 
    ON s.object_id = sc.object_id AND s.stats_id = sc.stats_id
INNER JOIN sys.columns AS c 
    ON sc.object_id = c.object_id AND c.column_id = sc.column_id
WHERE s.object_id = OBJECT_ID(@tableName)
AND c.NAME = @columnname
AND s.NAME LIKE '_dta_stat%'

DECLARE @dep_name nvarchar(500)
DECLARE @type nchar(1)

DECLARE dep_cursor CURSOR
FOR SELECT * FROM #dependencies

OPEN dep_cursor

FETCH NEXT FROM dep_cursor 
INTO @dep_name, @type;

DECLARE @sql nvarchar(max)

WHILE @@FETCH_STATUS = 0
BEGIN
    SET @sql = 
        CASE @type
            WHEN 'C' THEN 'ALTER TABLE [' + @tablename + '] DROP CONSTRAINT [' + @dep_name + ']'
            WHEN 'I' THEN 'DROP INDEX [' + @dep_name + '] ON dbo.[' + @tablename + ']'
            WHEN 'S' THEN 'DROP STATISTICS [' + @tablename + '].[' + @dep_name + ']'
        END
    print @sql
    EXEC sp_executesql @sql
    FETCH NEXT FROM dep_cursor 
    INTO @dep_name, @type;
END

CLOSE dep_cursor

DEALLOCATE dep_cursor

DROP TABLE #dependencies
";
        private const string DropColumnScript =
@"
SET @sql = 'ALTER TABLE [' + @tablename + '] DROP COLUMN [' + @columnname + ']'
print @sql
EXEC sp_executesql @sql";
        private const string DropAllForeignKeysScript = @"
DECLARE @TableName varchar(255) = '{0}';
DECLARE @SQL NVARCHAR(MAX) = N'';

SELECT @SQL += N'
ALTER TABLE [' + OBJECT_NAME(PARENT_OBJECT_ID) + '] DROP CONSTRAINT [' + OBJECT_NAME(OBJECT_ID) + ']'
FROM SYS.OBJECTS
WHERE TYPE_DESC LIKE '%FOREIGN%' AND OBJECT_NAME(PARENT_OBJECT_ID) = @TableName;

EXECUTE(@SQL)
";
        /// <summary>
        /// {0} is the table name inside a quoted literal, and the schema is fixed to dbo. The
        /// cursor lists foreign keys held by other user tables that reference the named table, and
        /// those the table holds toward other user tables in dbo. Each one is dropped as
        /// schema.table DROP CONSTRAINT name. DISTINCT removes duplicates, because the joins repeat
        /// a key once per column and once per foreign-key row of the table.
        /// </summary>
        private const string DropTableForeignKeysScript = @"DECLARE @schemaName VARCHAR(100) = 'dbo';
DECLARE @tableName VARCHAR(100) = '{0}';
DECLARE @constraintSchemaName NVARCHAR(128)
	,@constraintTableName NVARCHAR(128)
	,@constraintName NVARCHAR(128)
DECLARE @sql NVARCHAR(max)

-- delete FK first
DECLARE cur1 CURSOR
FOR
SELECT DISTINCT CASE 
		WHEN t2.[object_id] IS NOT NULL
			THEN s2.NAME
		ELSE s.NAME
		END AS SchemaName
	,CASE 
		WHEN t2.[object_id] IS NOT NULL
			THEN t2.NAME
		ELSE t.NAME
		END AS TableName
	,CASE 
		WHEN t2.[object_id] IS NOT NULL
			THEN OBJECT_NAME(d2.constraint_object_id)
		ELSE OBJECT_NAME(d.constraint_object_id)
		END AS ConstraintName
FROM sys.objects t
INNER JOIN sys.schemas s
	ON t.[schema_id] = s.[schema_id]
LEFT JOIN sys.foreign_key_columns d
	ON d.parent_object_id = t.[object_id]
LEFT JOIN sys.foreign_key_columns d2
	ON d2.referenced_object_id = t.[object_id]
INNER JOIN sys.objects t2
	ON d2.parent_object_id = t2.[object_id]
INNER JOIN sys.schemas s2
	ON t2.[schema_id] = s2.[schema_id]
WHERE t.[type] = 'U'
	AND t2.[type] = 'U'
	AND t.is_ms_shipped = 0
	AND t2.is_ms_shipped = 0
	AND s.NAME = @schemaName
	AND (
		t.NAME = @tableName
		OR t2.NAME = @tableName
		)
OPEN cur1
FETCH NEXT
FROM cur1
INTO @constraintSchemaName
	,@constraintTableName
	,@constraintName

WHILE @@fetch_status = 0
BEGIN
	SET @sql = 'ALTER TABLE ' + @constraintSchemaName + '.' + @constraintTableName + ' DROP CONSTRAINT ' + @constraintName + ';'

	EXEC (@sql)

	FETCH NEXT
	FROM cur1
	INTO @constraintSchemaName
		,@constraintTableName
		,@constraintName
END
CLOSE cur1
DEALLOCATE cur1
";

        private const string DropTableScript =
@"
SET @sql = 'IF OBJECT_ID(''' + @schemaName + '.' + @tableName + ''',''U'') IS NOT NULL DROP TABLE ' + @schemaName + '.' + @tableName
EXEC (@sql);";

        /// <summary>
        /// {0} is the database, {1} the table, {2} the column and {3} the language number. Nothing
        /// happens unless a catalog named FullTextCatalog exists. The column is added only when it
        /// is not already full-text indexed, so running this again does nothing.
        /// </summary>
        private const string AddFullTextIndexSql =
@"
use {0}
if (exists(select 1 from sys.fulltext_catalogs where name='FullTextCatalog'))
    if (1 <> COLUMNPROPERTY(OBJECT_ID('{1}'), '{2}', 'IsFulltextIndexed'))
        alter fulltext index on {1} add({2} LANGUAGE {3})
";

        /// <summary>
        /// Removes a column only when it is currently full-text indexed. The index is disabled
        /// before the column is dropped and enabled again afterwards.
        /// </summary>
        private const string DeleteFullTextIndexSql =
@"
use {0}
if (exists(select 1 from sys.fulltext_catalogs where name='FullTextCatalog'))
    if (1 = COLUMNPROPERTY(OBJECT_ID('{1}'), '{2}', 'IsFulltextIndexed'))
    begin
        alter fulltext index on {1} disable
        alter fulltext index on {1} drop({2})
        alter fulltext index on {1} enable
    end
";

        /// <summary>
        /// Replaced on every call to an entry point. It stays null until one of them has run.
        /// </summary>
        protected ISessionManager CurrentSessionManager;

        public abstract string Code { get; }

        public void UpgradeBeforeSchemaUpdated(ISessionManager sessionManager)
        {
            CurrentSessionManager = sessionManager;
            UpgradeBeforeSchemaUpdated();
        }
        public void UpgradeAfterSchemaUpdated(ISessionManager sessionManager)   
        {
            CurrentSessionManager = sessionManager;
            UpgradeAfterSchemaUpdated();
        }

        /// <summary>
        /// Hooks for derived scripts. The defaults do nothing, so a script overrides only the phase
        /// it needs.
        /// </summary>
        protected virtual void UpgradeBeforeSchemaUpdated() { }
        protected virtual void UpgradeAfterSchemaUpdated() { }

        protected bool TableExists(string table)
        {
            if (table == null) 
                throw new ArgumentNullException("table");

            // Runs the static overload inside a transaction from the stored manager.
            return CurrentSessionManager.CallTransacted(session => TableExists(session, table));
        }

        protected bool ViewExists(string viewName)
        {
            if (viewName == null) 
                throw new ArgumentNullException("viewName");

            return CurrentSessionManager.CallTransacted(
                session =>
                    session.CreateSQLQuery("select count(*) from sys.views where name = :viewName")
                        .SetString("viewName", viewName)
                        .UniqueResult<int>() > 0);
        }

        protected bool IndexExists(string tableName, string indexName)
        {
            if (tableName == null)
                throw new ArgumentNullException("tableName");
            if (indexName == null) 
                throw new ArgumentNullException("indexName");

            return CurrentSessionManager.CallTransacted(
                session =>
                    session.CreateSQLQuery(@"select count(*) from sys.indexes ind join sys.tables t ON ind.object_id = t.object_id where ind.name = :indexName and t.name = :tableName")
                        .SetString("indexName", indexName)
                        .SetString("tableName", tableName)
                        .UniqueResult<int>() > 0);
        }

        /// <summary>
        /// An empty list is rejected because All over no items would return true. All stops at the
        /// first missing column, so the remaining columns are not queried. Every query runs in the
        /// same transaction.
        /// </summary>
        protected bool ColumnsExistAll(string table, params string[] columnNames)
        {
            if (table == null) 
                throw new ArgumentNullException("table");
            if (columnNames == null) 
                throw new ArgumentNullException("columnNames");
            if (!columnNames.Any()) 
                throw new ArgumentOutOfRangeException("columnNames");
            if (columnNames.Any(columnName => columnName == null)) 
                throw new ArgumentNullException("columnNames");

            return CurrentSessionManager.CallTransacted(
                session =>
                    columnNames.All(
                        col =>
                            session.CreateSQLQuery(
                                @"select count(*) from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = :tableName and COLUMN_NAME = :columnName")
                                .SetString("tableName", table)
                                .SetString("columnName", col)
                                .UniqueResult<int>() >
                            0));
        }
        protected bool ColumnExists(string table, string column)
        {
            if (table == null) 
                throw new ArgumentNullException("table");
            // Null, empty and whitespace-only column names are all rejected.
            if (string.IsNullOrWhiteSpace(column)) 
                throw new ArgumentNullException("column");

            return CurrentSessionManager.CallTransacted(
                session =>
                    session.CreateSQLQuery(
                        @"select count(*) from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = :tableName and COLUMN_NAME = :columnName")
                        .SetString("tableName", table)
                        .SetString("columnName", column)
                        .UniqueResult<int>() >
                    0);
        }

        /// <summary>
        /// Matches on the constraint name alone, in any table.
        /// </summary>
        protected bool CheckConstraintExists(string constraintName)
        {
            if (constraintName == null)
                throw new ArgumentNullException("constraintName");

            return CurrentSessionManager.CallTransacted(
                session =>
                    session.CreateSQLQuery(@"select count(*) from INFORMATION_SCHEMA.CHECK_CONSTRAINTS where CONSTRAINT_NAME  = :constraintName")
                        .SetString("constraintName", constraintName)
                        .UniqueResult<int>() > 0);
        }

        protected bool ReferentialConstraintExists(string constraintName)
        {
            if (constraintName == null)
                throw new ArgumentNullException("constraintName");

            return CurrentSessionManager.CallTransacted(
                session =>
                    session.CreateSQLQuery(@"select count(*) from INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS where CONSTRAINT_NAME  = :constraintName")
                        .SetString("constraintName", constraintName)
                        .UniqueResult<int>() > 0);
        }

        /// <summary>
        /// sys.key_constraints holds primary key and unique constraints, so this finds either kind.
        /// </summary>
        protected bool KeyConstraintExists(string constraintName)
        {
            if (constraintName == null)
                throw new ArgumentNullException("constraintName");

            return CurrentSessionManager.CallTransacted(
                session =>
                    session.CreateSQLQuery(@"select count(*) from sys.key_constraints where name = :constraintName")
                        .SetString("constraintName", constraintName)
                        .UniqueResult<int>() > 0);
        }

        /// <summary>
        /// Adds a check that exactly one of the columns is non-null, or that none is when
        /// canAllBeNull is set. It does nothing if a check constraint of the generated name already
        /// exists, which makes it repeatable.
        /// </summary>
        protected void AddOneColumnNotNullOtherNullCheckConstraint(string table, bool canAllBeNull, params string[] columnNames)
        {
            if (table == null)
                throw new ArgumentNullException("table");
            if (columnNames == null)
                throw new ArgumentNullException("columnNames");
            if (!columnNames.Any())
                throw new ArgumentOutOfRangeException("columnNames");
            if (columnNames.Any(columnName => columnName == null))
                throw new ArgumentNullException("columnNames");

            // For table T with columns A and B this gives AOrB, and the constraint is named
            // CK_T_AOrB_NotNull.
            var nameSuffix = string.Join("Or", columnNames);
            var constraintName = string.Format("CK_{0}_{1}_NotNull", table, nameSuffix);

            if (CheckConstraintExists(constraintName))
            {
                return;
            }

            var conditions = new List<string>();

            // Builds one alternative per column: that column IS NOT NULL and every other column IS
            // NULL, with the earlier columns listed before the later ones. For A and B: ([A] IS
            // NOT NULL AND [B] IS NULL) OR ([B] IS NOT NULL AND [A] IS NULL).
            for (var index = 0; index < columnNames.Length; index++)
            {
                var currentColumn = columnNames[index];

                var partConditions = new List<string> { "[" + currentColumn + "] IS NOT NULL" };

                for (var subIndex = 0; subIndex < index; subIndex++)
                {
                    var otherColumn = columnNames[subIndex];
                    partConditions.Add("[" + otherColumn + "] IS NULL");
                }

                for (var subIndex = index + 1; subIndex < columnNames.Length; subIndex++)
                {
                    var otherColumn = columnNames[subIndex];
                    partConditions.Add("[" + otherColumn + "] IS NULL");
                }

                conditions.Add("(" + string.Join(" AND ", partConditions) + ")");
            }

            // Adds one more alternative in which all columns are null, for example ([A] IS NULL
            // AND [B] IS NULL).
            if (canAllBeNull)
            {
                conditions.Add("(" + string.Join(" AND ", columnNames.Select(column => "[" + column + "] IS NULL")) + ")");
            }

            // The table and constraint names go in without brackets, while column names are
            // bracketed.
            CurrentSessionManager.ExecuteNativeUpdate(string.Format("ALTER TABLE {0} ADD CONSTRAINT {1} CHECK ({2})", table, constraintName, string.Join(" OR ", conditions)));

        }

        /// <summary>
        /// For T, C, int, notNull true and default 0 this builds "alter table [T] add [C] int  not
        /// null  default 0". A null or empty defaultValue adds no default clause, and defaultValue
        /// is inserted as raw SQL, so string defaults need their own quotes.
        /// </summary>
        protected void CreateColumn(string table, string column, string type, bool notNull, string defaultValue = null)
        {
            if (table == null) 
                throw new ArgumentNullException("table");
            if (column == null) 
                throw new ArgumentNullException("column");
            if (type == null) 
                throw new ArgumentNullException("type");

            var result = string.Format(@"alter table [{0}] add [{1}] {2} ", table, column, type);
            if (notNull)
            {
                result = result + " not null ";
            }

            if (!string.IsNullOrEmpty(defaultValue))
            {
                result = result + " default " + defaultValue;
            }

            CurrentSessionManager.ExecuteNativeUpdate(result);
        }

        protected void ChangeColumn(string table, string column, string type, bool notNull)
        {
            if (table == null) 
                throw new ArgumentNullException("table");
            if (column == null) 
                throw new ArgumentNullException("column");
            if (type == null) 
                throw new ArgumentNullException("type");

            // Adds not null only when asked. When notNull is false, no explicit null is written.
            var result = string.Format(@"alter table [{0}] alter column [{1}] {2} ", table, column, type);
            if (notNull)
            {
                result = result + " not null";
            }

            CurrentSessionManager.ExecuteNativeUpdate(result);
        }

        protected void ChangeColumnDefaultValue(string table, string column, string defaultValue)
        {
            if (table == null)
                throw new ArgumentNullException("table");
            if (column == null)
                throw new ArgumentNullException("column");

            // Runs the helper call inside a transaction from the stored manager and passes the
            // table, column and default on unchanged.
            CurrentSessionManager.RunTransacted(session => DefaultConstraintHelper.SetColumnDefaultValue(session, table, column, defaultValue));
        }

        /// <summary>
        /// Passes initialValue as the column default, so existing rows get that value when the
        /// not-null column is added. An empty string passes the null check, but CreateColumn then
        /// writes no default clause.
        /// </summary>
        protected void CreateNotNullColumn(string table, string column, string type, string initialValue)
        {
            if (table == null) 
                throw new ArgumentNullException("table");
            if (column == null) 
                throw new ArgumentNullException("column");
            if (type == null) 
                throw new ArgumentNullException("type");
            if (initialValue == null) 
                throw new ArgumentNullException("initialValue");

            CreateColumn(table, column, type, true, initialValue);
        }

        protected void DropColumn(string table, string column)
        {
            if (table == null) 
                throw new ArgumentNullException("table");
            if (column == null) 
                throw new ArgumentNullException("column");

            // The table and column names are placed as given, without brackets, so any name that
            // needs brackets must already carry them.
            CurrentSessionManager.ExecuteNativeUpdate(string.Format("alter table {0} drop column {1}", table, column));
        }

        protected void DropColumnWithConstraints(string table, string column)
        {
            if (table == null) 
                throw new ArgumentNullException("table");
            if (column == null) 
                throw new ArgumentNullException("column");

            // string.Format runs over both scripts joined together, but only the first has
            // placeholders. The escaped table and column fill the quoted literals in
            // DropConstraintsScript.
            CurrentSessionManager.ExecuteNativeUpdate(string.Format(DropConstraintsScript + DropColumnScript, EscapeLiteral(table), EscapeLiteral(column)));
        }

        protected void DropConstraints(string table, string column)
        {
            if (table == null)
                throw new ArgumentNullException("table");
            if (column == null)
                throw new ArgumentNullException("column");

            // Drops the column's constraints, indexes and matching statistics, but keeps the
            // column itself.
            CurrentSessionManager.ExecuteNativeUpdate(string.Format(DropConstraintsScript, EscapeLiteral(table), EscapeLiteral(column)));
        }

        /// <summary>
        /// There are no argument checks here. A null column makes the ":columnName is null" branch
        /// true, so every default constraint on the table is dropped. The names are read in one
        /// transaction, and each one is then dropped in its own statement.
        /// </summary>
        protected void DropDefaultConstraints(string table, string column)
        {
            foreach (var constraintName in CurrentSessionManager.CallTransacted(session => session.CreateSQLQuery(@"
                select dc.Name ConstraintName
                from sys.default_constraints dc 
                join sys.tables t on dc.parent_object_id= t.object_id 
                join sys.columns c on t.object_id=c.object_id and dc.parent_column_id=c.column_id
                where t.name = :tableName AND (:columnName is null OR c.name = :columnName)")
                .SetParameter("tableName", table)
                .SetParameter("columnName", column)
                .List<string>()))
            {
                DropConstraint(table, constraintName);
            }
        }

        protected void DropConstraint(string table, string constraintName)
        {
            if (table == null) 
                throw new ArgumentNullException("table");
            if (constraintName == null) 
                throw new ArgumentNullException("constraintName");

            CurrentSessionManager.ExecuteNativeUpdate(string.Format("alter table {0} drop constraint {1}", table, constraintName));
        }

        protected void DropAllForeignKeysForTable(string table)
        {
            if (table == null) 
                throw new ArgumentNullException("table");

            // Drops only the foreign keys defined on the table itself. DropForeignKeysForTable
            // also drops the keys in other tables that reference it.
            CurrentSessionManager.ExecuteNativeUpdate(string.Format(DropAllForeignKeysScript, EscapeLiteral(table)));
        }

        protected bool ObjectExists(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // OBJECT_ID resolves any object kind, so a table, view, procedure or constraint of
            // that name counts.
            return CurrentSessionManager.CallTransacted(
                session =>
                    session.CreateSQLQuery(@"SELECT 1 FROM dbo.sysobjects WHERE id = OBJECT_ID(:name)")
                        .SetString("name", name)
                        .UniqueResult<int>() > 0);
        }

        protected void DropTable(string table)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            // Fails if the table does not exist or is still referenced by a foreign key.
            // DropTableWithForeignKeys covers both cases.
            CurrentSessionManager.ExecuteNativeUpdate(string.Format("drop table {0}", table));
        }

        protected void DropTableWithForeignKeys(string table)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            // Drops the foreign keys in both directions and then drops the table only if it
            // exists, all within one batch. The name is resolved in the dbo schema.
            CurrentSessionManager.ExecuteNativeUpdate(string.Format(DropTableForeignKeysScript + DropTableScript, EscapeLiteral(table)));
        }

  
        protected void DropForeignKeysForTable(string table)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            CurrentSessionManager.ExecuteNativeUpdate(string.Format(DropTableForeignKeysScript, EscapeLiteral(table)));

        }
        protected static bool TableExists(ISession session, string table)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (table == null) 
                throw new ArgumentNullException("table");

            // The CASE always returns exactly one row, 0 or 1. Type 'U' restricts the check to
            // user tables, so a view of the same name gives 0.
            return session.CreateSQLQuery("SELECT CASE WHEN OBJECT_ID(:tableName,'U') IS NULL THEN 0 ELSE 1 END")
                .SetString("tableName", table)
                .UniqueResult<int> ()>0;
        }
       
        /// <summary>
        /// sp_rename receives the names inside quoted literals. EscapeLiteral doubles quotes, so a
        /// name like a'b arrives as a''b.
        /// </summary>
        protected void RenameTable(string currentName, string newName)
        {
            CurrentSessionManager.ExecuteNativeUpdate(string.Format("EXEC sp_rename '{0}', '{1}'", EscapeLiteral(currentName), EscapeLiteral(newName)));
        }
        protected void RenameColumn(string tableName, string currentColumnName, string newColumnName)
        {
            // The object is passed as 'table.column' and the type as 'COLUMN'. newColumnName is
            // the bare column name, with no table prefix.
            CurrentSessionManager.ExecuteNativeUpdate(string.Format("EXEC sp_rename '{0}.{1}', '{2}', 'COLUMN'", EscapeLiteral(tableName), EscapeLiteral(currentColumnName), EscapeLiteral(newColumnName)));
        }

        protected void RenameIndex(string tableName, string currentIndexName, string newIndexName)
        {
            CurrentSessionManager.ExecuteNativeUpdate(string.Format("EXEC sp_rename '{0}.{1}', '{2}', 'INDEX'", EscapeLiteral(tableName), EscapeLiteral(currentIndexName), EscapeLiteral(newIndexName)));
        }

        /// <summary>
        /// The kind of statement is chosen before the arguments are checked. Columns are joined
        /// with commas, so a call with IX, T and columns A and B runs "CREATE INDEX IX ON T (A,
        /// B)".
        /// </summary>
        private void CreateIndex(string indexName, string tableName, bool isClustered, params string[] columnNames)
        {
            string pattern = "CREATE INDEX";

            if (isClustered)
            {
                pattern = "CREATE CLUSTERED INDEX";
            }
            if (indexName == null)
                throw new ArgumentNullException("indexName");
            if (tableName == null)
                throw new ArgumentNullException("tableName");
            if (columnNames == null)
                throw new ArgumentNullException("columnNames");
            if (!columnNames.Any())
                throw new ArgumentOutOfRangeException("columnNames");
            if (columnNames.Any(columnName => columnName == null))
                throw new ArgumentNullException("columnNames");

            CurrentSessionManager.ExecuteNativeUpdate(string.Format("{0} {1} ON {2} ({3})", pattern, indexName, tableName, string.Join(", ", columnNames)));
        }

        /// <summary>
        /// Always creates a non-clustered index.
        /// </summary>
        protected void CreateIndex(string indexName, string tableName, params string[] columnNames)
        {
            CreateIndex(indexName, tableName, false, columnNames);
        }

        protected void DropIndex(string tableName, string indexName)
        {
            if (indexName == null)
                throw new ArgumentNullException("indexName");
            if (tableName == null)
                throw new ArgumentNullException("tableName");
            // The parameter order is table then index, but the statement names the index first:
            // DROP INDEX index ON table.
            CurrentSessionManager.ExecuteNativeUpdate(string.Format("DROP INDEX {0} ON {1}", indexName, tableName));
        }

        protected void AddColumnToFullTextIndexIfExists(string table, string column, int language)
        {
            // ColumnExists throws on a null table or a blank column before any full-text work
            // starts. A missing column makes this method do nothing.
            if (!ColumnExists(table, column))
            {
                return;
            }

            // The database name for "use" comes from the stateless session's open connection, so
            // the batch runs against that same database. The language is the full-text language
            // number written into the statement.
            using (var session = CurrentSessionManager.GetStatelessSession())
            {
                session
                    .CreateSQLQuery(string.Format(AddFullTextIndexSql, session.Connection.Database, table, column, language))
                    .ExecuteUpdate();
            }
        }

        protected void DeleteColumnFromFullTextIndexIfExists(string table, string column)
        {
            if (!ColumnExists(table, column))
            {
                return;
            }

            using (var session = CurrentSessionManager.GetStatelessSession())
            {
                session
                    .CreateSQLQuery(string.Format(DeleteFullTextIndexSql, session.Connection.Database, table, column))
                    .ExecuteUpdate();
            }
        }

        /// <summary>
        /// Needs an Id column. In each group of rows with equal values in the given columns,
        /// ROW_NUMBER orders by Id, and every row after the first is deleted. For three equal rows
        /// with Id 3, 5 and 9, rows 5 and 9 are removed and 3 is kept.
        /// </summary>
        protected void DeleteDuplicates(string table, params string[] columnNames)
        {
            if (table == null) 
                throw new ArgumentNullException("table");
            if (columnNames == null) 
                throw new ArgumentNullException("columnNames");
            if (!columnNames.Any()) 
                throw new ArgumentOutOfRangeException("columnNames");
            if (columnNames.Any(columnName => columnName == null)) 
                throw new ArgumentNullException("columnNames");

            CurrentSessionManager.ExecuteNativeUpdate(string.Format(@"
DELETE
FROM {0}
WHERE Id IN (
		SELECT Id
		FROM (
			SELECT Id
				,ROW_NUMBER() OVER (
					PARTITION BY {1} ORDER BY Id
					) AS [ItemNumber]
			FROM {0}
			) a
		WHERE ItemNumber > 1
		)
", table, string.Join(", ", columnNames)));
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a T-SQL '...' literal, turning a'b
        /// into a''b. A null value is returned as null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
