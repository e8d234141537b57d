/*
 * Binds a sequence of Guids to a named query parameter as a one-column DataTable named GuidTable.
 * SetGuidTable adds one row to its Id column for each id, in input order and with duplicates kept.
 * It sets the table using one of two shared GuidTableParameterType instances, and
 * SetUniqueGuidTable picks the one built with true.
 */
using NHibernate;
using System;
using System.Collections.Generic;
using System.Data;
using jalneLio.Common.Hibernate;

namespace jalneLio.Common.Hibernate.Helpers
{
    public static class StructuredParametersExtensions
    {
        private static readonly GuidTableParameterType GuidTableParameterType
            = new GuidTableParameterType();

        private static readonly GuidTableParameterType UniqueGuidTableParameterType
            = new GuidTableParameterType(true);

        public static IQuery SetGuidTable(this IQuery query, string name, IEnumerable<Guid> ids, bool forUniqueGuids = false)
        {
            var dt = new DataTable("GuidTable");
            dt.Columns.Add("Id", typeof(Guid));
            // The load-data bracket suspends notifications and constraint checks while the rows
            // are added; a null ids throws when the loop enumerates it.
            dt.BeginLoadData();
            foreach (var id in ids)
            {
                dt.Rows.Add(id);
            }
            dt.EndLoadData();
            return query.SetParameter(name, dt, forUniqueGuids ? UniqueGuidTableParameterType : GuidTableParameterType);
        }

        public static IQuery SetUniqueGuidTable(this IQuery query, string name, IEnumerable<Guid> ids)
        {
            return query.SetGuidTable(name, ids, forUniqueGuids: true);
        }
    }
}
