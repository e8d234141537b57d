/*
 * Replaces the SQL Server default constraint on a table column through an NHibernate session.
 * SetColumnDefaultValue looks up the column's current default via GetDefaultColumnConstraints,
 * which queries the catalog views and maps the rows onto ColumnConstraint. It drops that default
 * if one is found, then adds a new one unless the new default is null. Names are bracket-quoted
 * with EscapeName, but the default expression goes into the SQL as written.
 */
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Transform;

namespace jalneLio.Common.Hibernate.Helpers
{
    public static class DefaultConstraintHelper
    {
        const string requestDefaultConstraints = @"
select t.name TableName, dc.Name ConstraintName, c.name ColumnName
from sys.default_constraints dc 
join sys.tables t on dc.parent_object_id= t.object_id 
join sys.columns c on t.object_id=c.object_id and dc.parent_column_id=c.column_id
where t.name = :tableName AND (:columnName is null OR c.name = :columnName)
";

        /// <summary>
        /// Устанавливает значение по умолчанию для колонки таблииы. Старое значение, если такое было, переопределяется.
        /// </summary>
        /// <param name="column">Наименование столбца</param>
        /// <param name="defaultValue">Выражение, выполняемое для вычисления значения по умолчанию</param>
        public static void SetColumnDefaultValue(this ISession session, string tableName, string column, string defaultValue)
        {
            // Only the column is checked here; the session and a blank table name are rejected
            // inside GetDefaultColumnConstraints.
            if (String.IsNullOrWhiteSpace(column))
            {
                throw new ArgumentNullException(nameof(column));
            }

            // SingleOrDefault expects at most one matching row; the query matches tables by name
            // alone, so the same table name in two schemas makes it throw.
            var currentConstraint = session.GetDefaultColumnConstraints(tableName, column).SingleOrDefault();

            if (currentConstraint != null)
            {
                var sqlStr = string.Format("ALTER TABLE [{0}] DROP CONSTRAINT [{1}]",
                    EscapeName(tableName), EscapeName(currentConstraint.ConstraintName));
                var query = session.CreateSQLQuery(sqlStr);
                query.ExecuteUpdate();
            }

            // Passing null only removes the default, because the drop above has already run.
            if (defaultValue == null)
            {
                return;
            }
            
            // For table Orders and column State this gives DF_Orders_State, whatever name the
            // dropped constraint had.
            var newConstraintName = $"DF_{tableName}_{column}";
            // defaultValue is raw SQL text, so a string default must carry its own quotes, as in
            // 'new', while 0 or getdate() go in unchanged.
            var newConstraintSql = $"ALTER TABLE [{EscapeName(tableName)}] ADD CONSTRAINT [{EscapeName(newConstraintName)}] DEFAULT {defaultValue} FOR [{EscapeName(column)}]";

            var qnew = session.CreateSQLQuery(newConstraintSql);
            qnew.ExecuteUpdate();
        }

        static string EscapeName(string name)
        {
            // Doubles closing brackets so a name stays one bracketed identifier: a]b becomes
            // [a]]b] once wrapped. Null is returned as null.
            return name?.Replace("]", "]]");
        }

        static IEnumerable<ColumnConstraint> GetDefaultColumnConstraints(this ISession session, string tableName,
            string columnName = null)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw new ArgumentNullException(nameof(tableName));
            }

            // A null columnName takes the ':columnName is null' branch and returns every default
            // constraint on the table.
            var queryGetDefaultConstraints = session.CreateSQLQuery(requestDefaultConstraints)
                                                    .SetString("tableName", tableName)
                                                    .SetString("columnName", columnName)
                                        .SetResultTransformer(Transformers.AliasToBean<ColumnConstraint>());

            return queryGetDefaultConstraints.List<ColumnConstraint>();
        }
    }

    /// <summary>
    /// Row shape for the catalog queries in both helpers; AliasToBean fills these properties by the
    /// SQL aliases TableName, ConstraintName and ColumnName, so the aliases and property names must
    /// match.
    /// </summary>
    public class ColumnConstraint
    {
        public string TableName { get; set; }

        public string ColumnName { get; set; }

        public string ConstraintName { get; set; }
    }
}
