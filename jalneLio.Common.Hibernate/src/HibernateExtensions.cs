/*
 * Helpers for NHibernate sessions and queries on SQL Server. Some build SQL text by doubling
 * single quotes: filter fragments from value lists, and batches of sp_getapplock calls that Lock
 * and TryLock send as one native query. Others work at the engine level: finding the persister of
 * a mapped type, and writing collection rows through a stateless session with a list wrapper that
 * marks every element as new. ConfigureHibernate reads an XML file and substitutes its
 * placeholders before parsing. GetOrCreateWithRetry survives a lost insert race by reading again
 * once after a duplicate-key error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Alrilix.Common.DataClasses;
using NHibernate;
using NHibernate.Criterion;
using Alrilix.Common;
using NHibernate.Engine;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security;
using System.Xml;
using System.Data.SqlClient;
using NLog;
using NHibernate.Cfg;
using NHibernate.Collection.Generic;
using NHibernate.Type;
using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Common.Hibernate
{
    public static class HibernateExtensions
    {
        /// <summary>
        /// The library's SetDateTime takes a non-nullable DateTime, so null is bound through
        /// SetParameter with the DateTime type given explicitly. The same query is returned for
        /// chaining.
        /// </summary>
        public static IQuery SetDateTime(this IQuery query, string paramName, DateTime? value)
        {
            if (value == null)
            {
                query.SetParameter(paramName, null, NHibernateUtil.DateTime);
            }
            else
            {
                query.SetDateTime(paramName, value.Value);
            }
            return query;
        }


    }
    public static partial class HibernateUtil
    {
        /// <summary>
        /// Fragments that are false or true for every row, for places where a filter must match
        /// nothing or everything.
        /// </summary>
        public const string AlwaysFalseConstraint = "(0 = 1)";
        public const string AlwaysTrueConstraint = "(1 = 1)";

        /// <summary>
        /// Builds (column in ('v1','v2',...)), or (column not in (...)) when not is set. Each value
        /// is converted with Convert.ToString, has its quotes doubled and is wrapped in single
        /// quotes, so every value is compared as a string literal. The column text is inserted as
        /// given.
        /// </summary>
        private static string GetInClauseFilterString<T>(string column, IEnumerable<T> values, bool not = false)
        {
            var sb = new StringBuilder();

            sb.Append("(")
                .Append(column);

            if (not)
            {
                sb.Append(" not");
            }


            sb.Append(" in (");

            // Suppresses the comma before the first value. An empty sequence would yield (column
            // in ()), but GetFilter returns before calling this with an empty collection.
            bool first = true;
            foreach (var value in values)
            {
                if (!first)
                {
                    sb.Append(",");
                }

                sb.Append("'")
                    .Append(EscapeSqlString(Convert.ToString(value)))
                    .Append("'");

                first = false;
            }

            sb.Append("))");

            return sb.ToString();
        }

        /// <summary>
        /// Builds an or-chain of equalities, or an and-chain of inequalities when not is set. For
        /// column Id with values a and b the result is ((Id='a') or (Id='b')), and when negated
        /// ((Id&lt;&gt;'a') and (Id&lt;&gt;'b')).
        /// </summary>
        private static string GetOrClauseFilterString<T>(string column, IEnumerable<T> values, bool not = false)
        {
            var sb = new StringBuilder();

            sb.Append("(");
            bool first = true;
            foreach (var value in values)
            {
                if (!first)
                {
                    sb.Append(not ? " and " : " or ");
                }

                sb.Append("(").Append(column).Append(not ? "<>'" : "='").Append(EscapeSqlString(Convert.ToString(value))).Append("')");
                first = false;
            }

            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// Null or empty input gives string.Empty, not AlwaysFalseConstraint, so the caller
        /// receives no fragment at all. Fewer than five values use the or-chain and five or more
        /// the in-list: four GUIDs give four (Id='...') terms, five give one in (...) list.
        /// </summary>
        public static string GetFilter<T>(string column, ICollection<T> values, bool not = false)
        {
            if (values == null || values.Count == 0)
            {
                return string.Empty;
            }

            if (values.Count < 5)
            {
                return GetOrClauseFilterString(column, values, not);
            }
            else
            {
                return GetInClauseFilterString(column, values, not);
            }
        }

        /// <summary>
        /// With deleted true only IsDeleted = true matches. With false, rows whose IsDeleted is
        /// null also match, so a flag that was never set counts as not deleted.
        /// </summary>
        public static ICriterion GetDeletionCriterion(bool deleted)
        {
            ICriterion deletionCriterion = Restrictions.Eq("IsDeleted", deleted);

            if (!deleted)
            {
                deletionCriterion = Restrictions.Or(Restrictions.IsNull("IsDeleted"), deletionCriterion);
            }

            return deletionCriterion;
        }

        /// <summary>
        /// A null cell yields default(T), such as 0 for int or null for a reference type. A
        /// non-null value is cast directly, so a boxed value must be exactly T: a boxed long read
        /// as int throws InvalidCastException.
        /// </summary>
        public static T Get<T>(this object[] row, int index)
        {
            var entity = row[index];
            if (entity != null)
                return (T)entity;

            return default(T);
        }

        /// <summary>
        /// Follows the same rule, keyed by alias. A missing alias gives default(T) only when the
        /// dictionary's indexer returns null for unknown keys, as Hashtable does.
        /// </summary>
        public static T Get<T>(this IDictionary row, string alias)
        {
            var entity = row[alias];
            if (entity != null)
                return (T)entity;

            return default(T);
        }

        /// <summary>
        /// Accepts an int flag or a bool. An int is true only when positive (1 gives true, 0 or -1
        /// give false), null gives false, and any other type fails the unboxing cast.
        /// </summary>
        public static bool GetBool(IDictionary row, string alias)
        {
            var entity = row[alias];
            if (entity is int)
                return ((int)entity) > 0;

            return (bool)(entity ?? false);
        }

        /// <summary>
        /// Looks up the entity name NHibernate guesses for the CLR type, then that name's
        /// persister. An unmapped type, or a name with no persister, raises ArgumentException
        /// instead of returning null.
        /// </summary>
        public static NHibernate.Persister.Entity.IEntityPersister GetPersisterForType(ISession session, Type type)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            return GetPersisterForType(GetSessionFactoryImplementor(session), type);
        }

        private static NHibernate.Persister.Entity.IEntityPersister GetPersisterForType(ISessionFactoryImplementor implementor, Type type)
        {
            if (implementor == null)
                throw new ArgumentNullException("implementor");

            var entityName = implementor.TryGetGuessEntityName(type);

            if (string.IsNullOrEmpty(entityName))
                throw new ArgumentException(string.Format("'{0}' not mapped.", type.Name));

            var result = implementor.TryGetEntityPersister(entityName);
            if (result == null)
                throw new ArgumentException(string.Format("Can not find persister for {0}", entityName));

            return result;
        }

        private static NHibernate.Engine.ISessionFactoryImplementor GetSessionFactoryImplementor(ISession session)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            return ((NHibernate.Engine.ISessionFactoryImplementor)session.SessionFactory);
#pragma warning restore CS0618 // Type or member is obsolete
        }

        private static NHibernate.Engine.ISessionFactoryImplementor GetSessionFactoryImplementor(IStatelessSession session)
        {
            return session.GetSessionImplementation().Factory;
        }

        public static NHibernate.Persister.Entity.IEntityPersister GetPersisterForType(IStatelessSession session, Type type)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            return GetPersisterForType(GetSessionFactoryImplementor(session), type);
        }

        /// <summary>
        /// Writes the rows of the owner's mapped collection for childItems in one call, without
        /// collection tracking. The role is the owner's full type name and the field name joined by
        /// a dot: My.Ns.Order with Lines gives My.Ns.Order.Lines, which must be a mapped
        /// collection. Rows are keyed to ownerId. Nothing here inserts the child entities
        /// themselves.
        /// </summary>
        public static void InsertChildItems<T>(this IStatelessSession session, Type ownerType, Guid ownerId, string collectionFieldName, IList<T> childItems)
        {
            var sessionImpl = session.GetSessionImplementation();

            var sessionFactory = sessionImpl.Factory;
            var role = NHibernate.Util.StringHelper.Qualify(ownerType.FullName, collectionFieldName);
            var persister = sessionFactory.GetCollectionPersister(role);

            var stateless = new StatelessPersistentListForInsert<T>(sessionImpl, childItems);
            persister.InsertRows(stateless, ownerId, sessionImpl);
        }

        /// <summary>
        /// The caller supplies the ids already stored, so no lookup is made. An item whose Id is in
        /// existingIds is updated, and any other item is inserted.
        /// </summary>
        public static void InsertOrUpdate<T>(this IStatelessSession session, ICollection<Guid> existingIds, T item)
            where T : BaseEntity
        {

            if (existingIds.Contains(item.Id))
            {
                session.Update(item);
            }
            else
            {
                session.Insert(item);
            }
        }

        #region SpGetAppLock
        private static void AppendLockQuery(StringBuilder sb, string uniqueResourceName)
        {
            // Names are upper-cased first, so names that differ only in case share one lock:
            // order-1 and ORDER-1 block each other.
            sb.AppendLine("EXEC sp_getapplock @Resource = '" + EscapeSqlString(uniqueResourceName.ToUpperInvariant()) + "', @LockMode = 'Exclusive';");
        }
        /// <summary>
        /// Doubles every single quote so the value stays inside its '...' literal: O'Hare becomes
        /// O''Hare.
        /// </summary>
        private static string EscapeSqlString(string sqlString)
        {
            return sqlString.Replace("'", "''");
        }
        public static void Lock(this ISession session, params string[] uniqueResourceNames)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            StringBuilder sb = new StringBuilder();
            foreach (string uniqueResourceName in uniqueResourceNames)
            {
                if (!string.IsNullOrEmpty(uniqueResourceName))
                {
                    AppendLockQuery(sb, uniqueResourceName);
                }
            }
            if (sb.Length == 0)
            {
                LogManager.GetCurrentClassLogger().Debug("SpGetAppLockImpl called with empty params");
                return;
            }
            session.CreateSQLQuery(sb.ToString()).ExecuteUpdate();
        }

        public static bool TryLock(this ISession session, params string[] uniqueResourceNames)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (uniqueResourceNames == null || uniqueResourceNames.Length == 0)
                throw new ArgumentException("uniqueResourceNames");

            var sb = new StringBuilder();
            sb.AppendLine("DECLARE @status INT; SET @status=0;");
            
            foreach(string uniqueResourceName in uniqueResourceNames)
            {
                // Uses the same upper-casing and escaping as Lock, so both methods contend for the
                // same resources.
                string escapedUniqueResourceName = EscapeSqlString(uniqueResourceName.ToUpperInvariant());
                //Будет выполняться пока @status >= 0 (0 - success, -1 - timeout from sp_getapplock docs)                
                sb.AppendLine($"IF @status >= 0 EXEC @status = sp_getapplock @resource = '{escapedUniqueResourceName}', @LockMode = 'Exclusive', @LockTimeout = 0;");
            } 

            // When a later lock is refused, the ones granted before it are released again.
            foreach (string uniqueResourceName in uniqueResourceNames)
            {
                string escapedUniqueResourceName = EscapeSqlString(uniqueResourceName.ToUpperInvariant());
                // APPLOCK_MODE on the transaction owner reports which names this transaction was
                // actually granted, and only those are released. Names after the refused one were
                // never requested, report NoLock and are skipped. Example: A is granted with 0 and
                // B refused with -1, so A is released, B is skipped, and the method returns false.
                sb.AppendLine($"IF @status < 0 AND APPLOCK_MODE('public', '{escapedUniqueResourceName}', 'Transaction') <> 'NoLock' EXEC sp_releaseapplock @resource = '{escapedUniqueResourceName}';");
            }

            // @status is 0 after every grant, or the negative code of the first refusal, because
            // later requests are skipped. It is read back as the single scalar column status.
            sb.Append("SELECT @status as status;");

            var result = (int)session.CreateSQLQuery(sb.ToString()).AddScalar("status", NHibernateUtil.Int32).UniqueResult();

            return result >= 0;
        }
        
        /// <summary>
        /// Returns the existing entity or has the adder create one. If a concurrent writer inserts
        /// the same key between the read and the write, the duplicate-key error is caught and the
        /// getter runs once more on the same session. Any other ADOException, or a second read that
        /// still finds nothing, rethrows the original exception. Exceptions of other types pass
        /// through untouched.
        /// </summary>
        public static TEntity GetOrCreateWithRetry<TEntity>(ISession session, Func<ISession, TEntity> getter, Func<ISession, TEntity> adder) where TEntity : class
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (getter == null)
                throw new ArgumentNullException("getter");

            if (adder == null)
                throw new ArgumentNullException("adder");

            try
            {
                var result = getter.Invoke(session);

                if (result == null)
                {
                    result = adder.Invoke(session);
                }

                return result;
            }
            catch (ADOException ex)
            {
                if (!IsUniqueConstraintViolation(ex))
                {
                    throw;
                }

                var res = getter.Invoke(session);
                if (res != null)
                {
                    return res;
                }

                throw;
            }
        }

        /// <summary>
        /// Looks only one level down, for an inner SqlException carrying either of the two SQL
        /// Server error numbers tested here.
        /// </summary>
        private static bool IsUniqueConstraintViolation(Exception adoException)
        {
            var sqlException = adoException.InnerException as SqlException;
            return sqlException != null && (sqlException.Number == 2601 || sqlException.Number == 2627);
        }
        #endregion

        /// <summary>
        /// List wrapper given to the collection persister so that InsertRows treats every element
        /// as a new row.
        /// </summary>
        private sealed class StatelessPersistentListForInsert<T> : PersistentGenericList<T>
        {
            public StatelessPersistentListForInsert(ISessionImplementor session, IList<T> list) : base(session, list)
            {
            }

            /// <summary>
            /// Returns true for every entry, so each element gets a row whatever the collection's
            /// snapshot holds.
            /// </summary>
            public override bool NeedsInserting(object entry, int i, IType elemType)
            {
                return true;
            }

            /// <summary>
            /// Elements that implement IWithId&lt;Guid&gt; supply their own Id as the row
            /// identifier; any other element falls back to the base implementation.
            /// </summary>
            public override object GetIdentifier(object entry, int i)
            {
                var entryId = (entry as IWithId<Guid>)?.Id;
                return entryId != null ? entryId.Value : base.GetIdentifier(entry, i);
            }
        }

        /// <summary>
        /// The file path is resolved against FileUtil.GetCurrentDirPath(). The placeholders are
        /// replaced before XML parsing, the connection string escaped as XML text. The timeout is
        /// formatted with the invariant culture so it contains plain digits.
        /// </summary>
        public static Configuration ConfigureHibernate(string filePath, string connectionString, int commandTimeout)
        {
            string fullHbmConfigPath = Path.Combine(FileUtil.GetCurrentDirPath(), filePath);

            // A missing file raises FileNotFoundException whose message is the full resolved path.
            if (!File.Exists(fullHbmConfigPath))
                throw new FileNotFoundException(fullHbmConfigPath);

            string hbmConfigContent;

            using (TextReader reader = new StreamReader(fullHbmConfigPath))
            {
                hbmConfigContent = reader.ReadToEnd();
            }

            // Replace substitutes every occurrence. For example, a connection string containing
            // a&b enters the XML as a&amp;b, and a timeout of 720 becomes the text 720.
            hbmConfigContent = hbmConfigContent.Replace("connection_string.placeholder", SecurityElement.Escape(connectionString));
            hbmConfigContent = hbmConfigContent.Replace("command_timeout.placeholder", commandTimeout.ToString(CultureInfo.InvariantCulture));
            XmlReader xmlReader = XmlReader.Create(new StringReader(hbmConfigContent));

            Configuration configuration = new Configuration();
            // The configuration is returned without building a session factory from it.
            configuration.Configure(xmlReader);

            foreach (var map in configuration.ClassMappings)
            {
                // Must be set for Revisioned entities, where we replace existing entity with a new version.
                map.DynamicUpdate = true;
            }

            return configuration;
        }
    }
}
