/*
 * NHibernate interceptor that fills revision, creation-time and update-time fields in the state
 * arrays NHibernate is about to write, and forwards saves, updates and deletes of Guid-keyed
 * entities to session notification listeners. Which fields to stamp is decided once per mapped
 * class from the session factory's class metadata and looked up by the entity's runtime type.
 * Listeners run before the stamping, and they get a session from the session manager. Collection
 * changes set a new revision directly on an owner that implements IRevisionEntity. The revision
 * generator is reset after every transaction completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using jalneLio.Common.Domain.BO.DB;
using NHibernate;
using NHibernate.Type;
using Module.Common;
using jalneLio.Common.Domain.DAL;


namespace jalneLio.Common.Hibernate.DAL
{
	public class EntitiesInterceptor : EmptyInterceptor
	{
		private jalneLio.Common.Domain.DAL.ISessionManager sessionManager;
		/// <summary>
		/// Starts as an empty array, so the listener loops are no-ops when the constructor receives
		/// null listeners.
		/// </summary>
		private readonly ISessionNotificationListener[] listeners = new ISessionNotificationListener[0];
		private readonly RevisionGenerator revisionGenerator;
		/// <summary>
		/// Keyed by mapped class. Any runtime type that is missing here makes
		/// GetAutoUpdateFieldsOptions throw an ArgumentException.
		/// </summary>
		private readonly Dictionary<Type, AutoUpdateFieldsOptions> autoUpdateFieldsOptions = new Dictionary<Type, AutoUpdateFieldsOptions>();

		public ISessionNotificationListener[] Listeners => listeners;

		public jalneLio.Common.Domain.DAL.ISessionManager SessionManager
		{
			get => sessionManager;
			set
			{
				// Replacing the manager rescans its factory's metadata. Classes already in the map
				// keep their options, and only new classes are added.
				sessionManager = value ?? throw new ArgumentNullException();
				InitAutoUpdateFieldsOptions();
			}
		}

		public EntitiesInterceptor(IEnumerable listeners,
		   ISessionManager sessionManager, RevisionGenerator revisionGenerator)
		{
			if (revisionGenerator == null)
				throw new ArgumentNullException(nameof(revisionGenerator));
			if (listeners != null)
				this.listeners = listeners.Cast<ISessionNotificationListener>().ToArray();
			this.sessionManager = sessionManager ?? throw new ArgumentNullException(nameof(sessionManager));
			this.revisionGenerator = revisionGenerator;
			InitAutoUpdateFieldsOptions();
		}

		private void InitAutoUpdateFieldsOptions()
		{
			var classMetadatas = sessionManager.SessionFactory.GetAllClassMetadata();
			foreach (var metadataPair in classMetadatas)
			{
				Type mappedClass = metadataPair.Value.MappedClass;
				if (autoUpdateFieldsOptions.ContainsKey(mappedClass))
					continue;

				AutoUpdateFieldsOptions fieldOptions = new AutoUpdateFieldsOptions
				{
					SetWhenCreated = typeof(IWhenCreatedEntity).IsAssignableFrom(mappedClass),
					SetWhenUpdated = typeof(IWhenUpdatedEntity).IsAssignableFrom(mappedClass),
					SetRevision = typeof(IRevisionEntity).IsAssignableFrom(mappedClass)
				};
				autoUpdateFieldsOptions.Add(mappedClass, fieldOptions);
			}
		}

		/// <summary>
		/// Returns true when it wrote into the state array, which tells NHibernate to use the
		/// modified state. For example, an entity with IRevisionEntity and IWhenUpdatedEntity gets
		/// a Revision and WhenUpdated set to now, and the method returns true. The result is also
		/// true when only WhenCreated applies and was already set.
		/// </summary>
		private bool SetFieldsIfNeeded(object entity, object[] currentState, string[] propertyNames)
		{
			var fieldOptions = GetAutoUpdateFieldsOptions(entity);
			bool isStateChanged = false;

			if (fieldOptions.SetRevision)
			{
				long entityRevision = revisionGenerator.GetOrInitNewRevision();
				// SetValue does nothing if no property is named "Revision", yet the state still
				// counts as changed.
				SetValue(currentState, propertyNames, "Revision", entityRevision);
				isStateChanged = true;
			}

			if (fieldOptions.SetDateTime)
			{
				// A single timestamp is read, so WhenCreated and WhenUpdated match exactly on an
				// insert.
				DateTime dateTimePatch = SystemTime.Now;

				if (fieldOptions.SetWhenCreated)
				{
					var whenCreatedValue = GetValue(currentState, propertyNames, "WhenCreated");
					// Only a null or default(DateTime) value is replaced, so a creation time that
					// was already set survives later flushes.
					if (whenCreatedValue == null || default(DateTime).Equals(whenCreatedValue))
						SetValue(currentState, propertyNames, "WhenCreated", dateTimePatch);
				}

				if (fieldOptions.SetWhenUpdated)
					SetValue(currentState, propertyNames, "WhenUpdated", dateTimePatch);
				isStateChanged = true;
			}

			return isStateChanged;
		}

		private AutoUpdateFieldsOptions GetAutoUpdateFieldsOptions(object entity)
		{
			var type = entity.GetType();
			if (!autoUpdateFieldsOptions.TryGetValue(type, out AutoUpdateFieldsOptions options))
				throw new ArgumentException(string.Format("Can not find {0} for type {1}",
					nameof(AutoUpdateFieldsOptions), type.Name));
			return options;
		}

        public override bool OnFlushDirty(object entity, object id, object[] currentState, object[] previousState, string[] propertyNames, IType[] types)
        {
            // Entities whose id is not a Guid skip the listeners but still get their fields
            // stamped.
            if (!TryCastToGuid(id, out Guid guidId))
                return this.SetFieldsIfNeeded(entity, currentState, propertyNames);
            foreach (ISessionNotificationListener notificationListener in this.listeners)
                notificationListener.OnSaveOrUpdate(this.sessionManager.GetOrCreateSession(), entity, guidId, currentState, previousState, propertyNames, types);
            return this.SetFieldsIfNeeded(entity, currentState, propertyNames);
        }

        public override bool OnSave(object entity, object id, object[] state, string[] propertyNames, IType[] types)
        {
            if (!TryCastToGuid(id, out Guid guidId))
                return this.SetFieldsIfNeeded(entity, state, propertyNames);
            foreach (ISessionNotificationListener notificationListener in this.listeners)
                notificationListener.OnSaveOrUpdate(this.sessionManager.GetOrCreateSession(), entity, guidId, state, null, propertyNames, types);
            return this.SetFieldsIfNeeded(entity, state, propertyNames);
        }

        /// <summary>
        /// Deletes only notify listeners. Nothing is stamped, and non-Guid ids are ignored.
        /// </summary>
        public override void OnDelete(object entity, object id, object[] state, string[] propertyNames, IType[] types)
        {
            if (!TryCastToGuid(id, out Guid guidId))
                return;
            foreach (ISessionNotificationListener notificationListener in this.listeners)
                notificationListener.OnDelete(this.sessionManager.GetOrCreateSession(), entity, guidId);
        }

		protected virtual void SetValue(object[] state, string[] propertyNames, string propertyToSet, object value)
		{
			// Linear search for the first matching name. A missing name gives -1 and the write is
			// skipped.
			int index = Array.IndexOf(propertyNames, propertyToSet, 0);
			if (index < 0)
				return;
			state[index] = value;
		}

		protected virtual object GetValue(object[] state, string[] propertyNames, string propertyToGet)
		{
			int index = Array.IndexOf(propertyNames, propertyToGet, 0);
			if (index < 0)
				return null;
			return state[index];
		}

		/// <summary>
		/// Runs after both commit and rollback, so the next transaction starts without the previous
		/// revision.
		/// </summary>
		public override void AfterTransactionCompletion(ITransaction tx)
		{
			revisionGenerator.ResetRevision();
		}

		public override void OnCollectionRecreate(object collection, object key)
		{
			SetOwnerRevision(collection);
		}

		public override void OnCollectionRemove(object collection, object key)
		{
			SetOwnerRevision(collection);
		}

		public override void OnCollectionUpdate(object collection, object key)
		{
			SetOwnerRevision(collection);
		}

		private void SetOwnerRevision(object collection)
		{
			// The cast throws InvalidCastException for anything that is not an
			// IPersistentCollection. Owners without IRevisionEntity are left untouched.
			if (!(((NHibernate.Collection.IPersistentCollection)collection).Owner is IRevisionEntity owner))
				return;
			owner.Revision = revisionGenerator.GetOrInitNewRevision();
		}

		/// <summary>
		/// Only a boxed Guid passes. Any other key type returns false with Guid.Empty.
		/// </summary>
		private static bool TryCastToGuid(object obj, out Guid id)
		{
			if (obj is Guid)
			{
				id = (Guid)obj;
				return true;
			}

			id = Guid.Empty;
			return false;
		}

		private class AutoUpdateFieldsOptions
		{
			public bool SetWhenCreated { get; set; }
			public bool SetWhenUpdated { get; set; }
			public bool SetRevision { get; set; }
			/// <summary>
			/// True when either time field applies, so the clock is read only for those classes.
			/// </summary>
			public bool SetDateTime => SetWhenCreated || SetWhenUpdated;
		}
	}
}
