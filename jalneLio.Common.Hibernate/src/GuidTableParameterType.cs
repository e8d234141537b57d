/*
 * Lets NHibernate bind a collection of GUIDs as a single SQL Server table-valued parameter. To
 * NHibernate the type is a collection that occupies one DbType.Object parameter slot. At bind time
 * the four-argument NullSafeSet turns that parameter into a structured SqlParameter. Its server
 * type is dbo.GuidTableType or, for the unique variant, dbo.UniqueGuidTableType, and the value is
 * handed to ADO.NET unchanged. The only working members are the name, the SQL types, the
 * collection flag, the column span and that one NullSafeSet overload. Every other IType and cache
 * member throws NotImplementedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.Type;

namespace jalneLio.Common.Hibernate
{
    /// <summary>
    /// Holds no state besides the table-type flag, which is fixed at construction.
    /// </summary>
    internal sealed class GuidTableParameterType : IType
    {
        /// <summary>
        /// Read only by NullSafeSet: true selects dbo.UniqueGuidTableType and false selects
        /// dbo.GuidTableType.
        /// </summary>
        private readonly bool forUniqueGuids;

        /// <summary>
        /// Defaults to the non-unique table type, dbo.GuidTableType.
        /// </summary>
        public GuidTableParameterType() : this(false)
        {
        }

        public GuidTableParameterType(bool forUniqueGuids)
        {
            this.forUniqueGuids = forUniqueGuids;
        }

        /// <summary>
        /// A constant name reported to NHibernate; it is the same whichever table type the flag
        /// selects.
        /// </summary>
        public string Name { get { return "GuidTableParameterType"; } }

        /// <summary>
        /// Returns the shared static array with one SqlType of DbType.Object, so the whole GUID set
        /// counts as one parameter however many GUIDs it holds. The mapping argument is ignored.
        /// </summary>
        public SqlType[] SqlTypes(NHibernate.Engine.IMapping mapping)
        {
            return types;
        }

        /// <summary>
        /// Always true, whatever value is bound.
        /// </summary>
        public bool IsCollectionType
        {
            get { return true; }
        }

        public int GetColumnSpan(NHibernate.Engine.IMapping mapping)
        {
            // Not used because IsCollectionType - true
            return 1;
        }

        /// <summary>
        /// Binds the value at the parameter position NHibernate supplies; the session argument is
        /// not used.
        /// </summary>
        public void NullSafeSet(System.Data.Common.DbCommand st, object value, int index, NHibernate.Engine.ISessionImplementor session)
        {
            // The SqlCommand cast and the check below go together: only a SqlCommand can carry a
            // structured parameter.
            var command = st as SqlCommand;
            // A command of any other DbCommand type, or a null one, fails this test and raises
            // ArgumentException with the message st.
            if (!(st is SqlCommand))
            {
                throw new ArgumentException("st");
            }
            // The parameter at this index must already exist, because the SqlParameterCollection
            // indexer throws on an absent position.
            var p = command.Parameters[index];
            // Structured makes ADO.NET send the value as a table-valued parameter, which also
            // requires TypeName to name a user-defined table type on the server.
            p.SqlDbType = SqlDbType.Structured;
            // The name is fixed here and not taken from the mapping, so both table types must
            // exist in the dbo schema of the target database.
            p.TypeName = this.forUniqueGuids ? "dbo.UniqueGuidTableType" : "dbo.GuidTableType";
            // Passed through as given. For a structured parameter ADO.NET accepts a DataTable, a
            // DbDataReader or an IEnumerable<SqlDataRecord>, and their columns must match the
            // chosen table type.
            p.Value = value;
        }

        /// <summary>
        /// Static and shared by every instance, so SqlTypes allocates nothing per call.
        /// </summary>
        private readonly static SqlType[] types = new SqlType[] { new SqlType(DbType.Object) };

        #region IType Members


        /// <summary>
        /// Every member from here to the end of the class throws NotImplementedException. Any
        /// NHibernate path that reads, hydrates, compares, copies, logs or dirty-checks a value of
        /// this type ends in that exception.
        /// </summary>
        public Type ReturnedClass { get { throw new NotImplementedException(); } }

        public bool IsMutable { get { throw new NotImplementedException(); } }

        public bool IsAssociationType { get { throw new NotImplementedException(); } }

        public bool IsComponentType { get { throw new NotImplementedException(); } }

        public bool IsEntityType { get { throw new NotImplementedException(); } }

        public bool IsAnyType { get { throw new NotImplementedException(); } }

        /// <summary>
        /// This overload, which takes a settable mask, throws, as do both NullSafeSetAsync
        /// overloads. Only the four-argument synchronous NullSafeSet binds a value.
        /// </summary>
        public void NullSafeSet(DbCommand st, object value, int index, bool[] settable, ISessionImplementor session)
        {
            throw new NotImplementedException();
        }

        public Task<bool> IsDirtyAsync(object old, object current, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<bool> IsDirtyAsync(object old, object current, bool[] checkable, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<bool> IsModifiedAsync(object oldHydratedState, object currentState, bool[] checkable, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<object> NullSafeGetAsync(DbDataReader rs, string[] names, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<object> NullSafeGetAsync(DbDataReader rs, string name, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task NullSafeSetAsync(DbCommand st, object value, int index, bool[] settable, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task NullSafeSetAsync(DbCommand st, object value, int index, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<object> HydrateAsync(DbDataReader rs, string[] names, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<object> ResolveIdentifierAsync(object value, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<object> SemiResolveAsync(object value, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<object> ReplaceAsync(object original, object target, ISessionImplementor session, object owner, IDictionary copiedAlready, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<object> ReplaceAsync(object original, object target, ISessionImplementor session, object owner, IDictionary copyCache, ForeignKeyDirection foreignKeyDirection, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public bool IsDirty(object old, object current, ISessionImplementor session)
        {
            throw new NotImplementedException();
        }

        public bool IsDirty(object old, object current, bool[] checkable, ISessionImplementor session)
        {
            throw new NotImplementedException();
        }

        public bool IsModified(object oldHydratedState, object currentState, bool[] checkable, ISessionImplementor session)
        {
            throw new NotImplementedException();
        }

        public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            throw new NotImplementedException();
        }

        public object NullSafeGet(DbDataReader rs, string name, ISessionImplementor session, object owner)
        {
            throw new NotImplementedException();
        }

        public string ToLoggableString(object value, ISessionFactoryImplementor factory)
        {
            throw new NotImplementedException();
        }

        public object DeepCopy(object val, ISessionFactoryImplementor factory)
        {
            throw new NotImplementedException();
        }

        public object Hydrate(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            throw new NotImplementedException();
        }

        public object ResolveIdentifier(object value, ISessionImplementor session, object owner)
        {
            throw new NotImplementedException();
        }

        public object SemiResolve(object value, ISessionImplementor session, object owner)
        {
            throw new NotImplementedException();
        }

        public object Replace(object original, object target, ISessionImplementor session, object owner, IDictionary copiedAlready)
        {
            throw new NotImplementedException();
        }

        public object Replace(object original, object target, ISessionImplementor session, object owner, IDictionary copyCache, ForeignKeyDirection foreignKeyDirection)
        {
            throw new NotImplementedException();
        }

        public bool IsSame(object x, object y)
        {
            throw new NotImplementedException();
        }

        public bool IsEqual(object x, object y)
        {
            throw new NotImplementedException();
        }

        public bool IsEqual(object x, object y, ISessionFactoryImplementor factory)
        {
            throw new NotImplementedException();
        }

        public int GetHashCode(object x)
        {
            throw new NotImplementedException();
        }

        public int GetHashCode(object x, ISessionFactoryImplementor factory)
        {
            throw new NotImplementedException();
        }

        public int Compare(object x, object y)
        {
            throw new NotImplementedException();
        }

        public IType GetSemiResolvedType(ISessionFactoryImplementor factory)
        {
            throw new NotImplementedException();
        }

        public bool[] ToColumnNullness(object value, IMapping mapping)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region ICacheAssembler Members

        /// <summary>
        /// The cache-assembly members throw too, so disassembling or assembling a value of this
        /// type for caching ends in NotImplementedException.
        /// </summary>
        public object Disassemble(object value, ISessionImplementor session, object owner)
        {
            throw new NotImplementedException();
        }

        public Task<object> DisassembleAsync(object value, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public object Assemble(object cached, ISessionImplementor session, object owner)
        {
            throw new NotImplementedException();
        }

        public Task<object> AssembleAsync(object cached, ISessionImplementor session, object owner, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public void BeforeAssemble(object cached, ISessionImplementor session)
        {
            throw new NotImplementedException();
        }

        public Task BeforeAssembleAsync(object cached, ISessionImplementor session, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
