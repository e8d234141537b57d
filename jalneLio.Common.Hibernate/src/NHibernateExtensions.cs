/*
 * Adds an IN criterion for NHibernate criteria and QueryOver that writes the values into the SQL
 * text as literals rather than binding parameters. ParameterlessInExpression turns the values into
 * literal strings once, in its constructor, and ToSqlString emits them for each column of the
 * projection. GetTypedValues returns nothing, so no parameters are bound.
 * QueryOverExtensions.WhereIn wraps a property expression in a projection and adds the criterion
 * to the query's underlying criteria.
 */
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Engine;
using NHibernate.SqlCommand;
using NHibernate.Util;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Linq;
using System;

namespace jalneLio.Common.Hibernate
{
    public class ParameterlessInExpression<T> : AbstractCriterion
    {
        private readonly IProjection projection;
        /// <summary>
        /// The single projection wrapped in an array, which GetProjections returns.
        /// </summary>
        private readonly IProjection[] projections;
        /// <summary>
        /// Literal SQL text for each value, fixed at construction; both ToString and ToSqlString
        /// read it.
        /// </summary>
        private readonly object[] values;

        public ParameterlessInExpression(IProjection projection, IEnumerable<T> values)
        {
            this.projection = projection;
            projections = new[] { this.projection };

            // Strings and GUIDs are quoted, with embedded quotes doubled: O'Hara becomes
            // 'O''Hara'. Other types are written as literals that read the same in any culture.
            if (typeof(T) == typeof(string) || typeof(T) == typeof(Guid))
            {
                this.values = values.Select(v => $"'{Convert.ToString(v).Replace("'", "''")}'").ToArray();
            }
            else
            {
                this.values = values.Select(v => (object)ToSqlLiteral(v)).ToArray();
            }
        }

        /// <summary>
        /// Enums give their number, booleans 1 or 0, dates a quoted ISO 8601 text, and numbers
        /// their invariant text: 1.5 stays 1.5 under a comma-decimal culture.
        /// </summary>
        private static string ToSqlLiteral(T value)
        {
            switch (value)
            {
                case Enum enumValue:
                    // D gives the underlying number, so a member whose value is 2 is written 2,
                    // not its name.
                    return enumValue.ToString("D");
                case bool boolValue:
                    return boolValue ? "1" : "0";
                case DateTime dateTime:
                    // The escaped quotes wrap the text in single quotes. A DateTime keeps
                    // milliseconds and no offset, while a DateTimeOffset keeps seven fraction
                    // digits and its offset, such as +03:00.
                    return dateTime.ToString("\\'yyyy-MM-ddTHH:mm:ss.fff\\'", CultureInfo.InvariantCulture);
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.ToString("\\'yyyy-MM-ddTHH:mm:ss.fffffffzzz\\'", CultureInfo.InvariantCulture);
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public override string ToString()
        {
            return projection + " in (" + StringHelper.ToString(values) + ")";
        }

        public override SqlString ToSqlString(ICriteria criteria, ICriteriaQuery criteriaQuery)
        {
            // An empty list yields 1=0, which no row meets, because an empty in () is not valid
            // SQL.
            if (values.Length == 0)
            {
                return new SqlString("1=0");
            }

            var result = new SqlStringBuilder();
            // A projection can map to several columns; each gets the same value list, and the
            // tests are joined with and. For one column Id and the ints 1 and 2, the text is Id in
            // (…) with the literals 1 and 2 inside.
            SqlString[] columns = CriterionUtil.GetColumnNames(
                null,
                projection,
                criteriaQuery,
                criteria);

            for (int i = 0; i < columns.Length; i++)
            {
                SqlString column = columns[i];
                if (i > 0)
                {
                    result.Add(" and ");
                }

                result
                    .Add(column)
                    .Add(" in (")
                    .Add(StringHelper.ToString(values))
                    .Add(")");
            }

            return result.ToSqlString();
        }

        public override TypedValue[] GetTypedValues(ICriteria criteria, ICriteriaQuery criteriaQuery)
        {
            // Nothing is bound because every value is already part of the SQL text.
            return new TypedValue[0];
        }

        public override IProjection[] GetProjections()
        {
            return projections;
        }
    }

    public static class QueryOverExtensions
    {
        /// <summary>
        /// Changes the given query and returns that same instance so calls can be chained; T is
        /// inferred from values and decides whether the literals are quoted.
        /// </summary>
        public static IQueryOver<TRoot, TSubType> WhereIn<TRoot, TSubType, T>(
            this IQueryOver<TRoot, TSubType> query, Expression<Func<TSubType, object>> expression, IEnumerable<T> values)
        {
            query.UnderlyingCriteria.Add(new ParameterlessInExpression<T>(Projections.Property(expression), values));
            return query;
        }
    }
}
