/*
 * Checks for and adds SQL Server unique constraints through an NHibernate session.
 * GetUniqueColumnConstraints reads the catalog views into ColumnConstraint rows, one for each
 * column of each unique constraint on the named table. The two Check methods group those rows by
 * constraint name and compare lowercased column names with the ones requested. The two Add methods
 * build a constraint name from the table and columns and skip the DDL when
 * CheckExistsUniqueConstraintAtLeast already finds a match; otherwise they run ALTER TABLE with
 * bracket-escaped names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Transform;

namespace jalneLio.Common.Hibernate.Helpers
{
    public static class UniqueConstraintHelper
    {
        /// <summary>
        /// The filter on is_unique_constraint leaves out unique indexes that were not created as
        /// constraints, and the table is matched by name only.
        /// </summary>
        const string UniqueKeysGetScript = @"SELECT t.name TableName,  i.name ConstraintName, cc.name ColumnName
FROM sys.indexes i
JOIN sys.index_columns ic ON i.index_id = ic.index_id AND i.object_id = ic.object_id
join sys.tables t on i.object_id = t.object_id
left join sys.columns cc on ic.column_id = cc.column_id and cc.object_id = t.object_id
WHERE i.is_unique_constraint = 1  and t.name=:tableName 
";
        
        public static bool CheckExistsUniqueConstraintAtLeast(this ISession session, string tableName,
            params string[] columnNames)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw new ArgumentOutOfRangeException(nameof(tableName));
            }

            // Both sides are lowercased, so the match ignores case; a null entry in columnNames
            // throws here.
            columnNames = columnNames.Select(c => c.ToLowerInvariant()).ToArray();

            // True when all of some constraint's columns are among the given names. A constraint
            // on (A) with names A, B gives true; a constraint on (A, B) with only A gives false;
            // passing no names always gives false.
            return GetUniqueColumnConstraints(session, tableName)
                .GroupBy(uc => uc.ConstraintName, uc => uc.ColumnName.ToLowerInvariant())
                .Any(ucc => ucc.All(uc => columnNames.Contains(uc)));
        }

        public static bool CheckExistsUniqueConstraintStrictColumns(this ISession session, string tableName,
            params string[] columnNames)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw new ArgumentOutOfRangeException(nameof(tableName));
            }

            columnNames = columnNames.Select(c => c.ToLowerInvariant()).ToArray();

            // Adds a count check: the constraint must have as many columns as names were passed,
            // so with distinct names, B, A matches a constraint on (A, B) but A alone does not.
            return GetUniqueColumnConstraints(session, tableName)
                .GroupBy(uc => uc.ConstraintName, uc => uc.ColumnName.ToLowerInvariant())
                .Any(ucc => ucc.All(uc => columnNames.Contains(uc))
                            && ucc.Count() == columnNames.Length);
        }

        /// <summary>
        /// Добавляет уникальный индекс. Если таковой уже есть, то не добавляет.
        /// </summary>
        /// <returns>True если был добавлен, False - если уже существует</returns>
        public static bool AddUniqueConstraint(this ISession session, string tableName, params string[] columnNames)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (columnNames == null)
            {
                throw new ArgumentNullException(nameof(columnNames));
            }

            if (!columnNames.Any())
            {
                throw new ArgumentOutOfRangeException(nameof(columnNames));
            }

            if (columnNames.Any(columnName => columnName == null))
            {
                throw new ArgumentNullException(nameof(columnNames));
            }

            // For table Orders with Number and OrgId this gives UNQ_Orders_Number_OrgId; the whole
            // name is escaped later, where it is used.
            var constraintName = $"UNQ_{tableName}_{string.Join("_", columnNames)}";

            // Uses the subset check, so an existing unique constraint on A alone makes a request
            // for (A, B) return false with nothing added. A blank table name throws inside this
            // call.
            if (CheckExistsUniqueConstraintAtLeast(session, tableName, columnNames))
                return false;

            // Each column becomes [name] ASC on its own line, in the order given.
            var columns = string.Join(",\r\n",
                columnNames.Select(a => $"[{EscapeName(a)}] ASC")
                    .ToArray());
            var query = session.CreateSQLQuery($"ALTER TABLE [{EscapeName(tableName)}] ADD CONSTRAINT [{EscapeName(constraintName)}] UNIQUE NONCLUSTERED \r\n(\r\n{columns}\r\n)");
            query.ExecuteUpdate();
            return true;
        }

        /// <summary>
        /// Same steps as AddUniqueConstraint, but with a UNQC_ prefix and CLUSTERED, and
        /// columnNames is a plain array rather than params. The existence check does not look at
        /// whether a match is clustered.
        /// </summary>
        public static bool AddUniqueConstraintClustered(this ISession session, string tableName, string[] columnNames)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (columnNames == null)
            {
                throw new ArgumentNullException(nameof(columnNames));
            }

            if (!columnNames.Any())
            {
                throw new ArgumentOutOfRangeException(nameof(columnNames));
            }

            if (columnNames.Any(columnName => columnName == null))
            {
                throw new ArgumentNullException(nameof(columnNames));
            }

            var constraintName = $"UNQC_{tableName}_{string.Join("_", columnNames)}";

            if (CheckExistsUniqueConstraintAtLeast(session, tableName, columnNames))
                return false;

            var columns = string.Join(",\r\n",
                columnNames.Select(a => $"[{EscapeName(a)}] ASC")
                    .ToArray());
            var query = session.CreateSQLQuery($"ALTER TABLE [{EscapeName(tableName)}] ADD CONSTRAINT [{EscapeName(constraintName)}] UNIQUE CLUSTERED \r\n(\r\n{columns}\r\n)");
            query.ExecuteUpdate();
            return true;
        }

        /// <summary>
        /// Returns one row per column of each unique constraint; callers group by ConstraintName to
        /// rebuild each constraint's column set.
        /// </summary>
        public static IList<ColumnConstraint> GetUniqueColumnConstraints(this ISession session, string tableName)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw new ArgumentOutOfRangeException(nameof(tableName));
            }
            
            var queryGetUniqueKeys = session.CreateSQLQuery(UniqueKeysGetScript)
                .SetString("tableName", tableName)
                .SetResultTransformer(Transformers.AliasToBean<ColumnConstraint>());

            return queryGetUniqueKeys.List<ColumnConstraint>();
        }

        /// <summary>
        /// Doubles closing brackets as in DefaultConstraintHelper, so ] becomes ]] inside bracketed
        /// names.
        /// </summary>
        static string EscapeName(string name)
        {
            return name?.Replace("]", "]]");
        }

    }
}
