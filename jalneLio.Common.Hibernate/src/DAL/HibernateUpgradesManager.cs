/*
 * Supports database upgrades on top of a built session factory. At construction it records whether
 * the database is fresh, meaning no DBVersion table exists. It produces DDL either as a full
 * creation script or as a diff against live metadata, and rewrites primary keys in create-table
 * statements as nonclustered. It adds missing DBVersion and ExecutedScripts columns with native
 * SQL before reading or creating the single DBVersion row. UpgradeFinished closes the factory
 * unless KeepFactoryAfterUpgrade is set. The factory must be a SessionFactoryImpl because the
 * dialect and connection provider are taken from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Common.Domain.DAL;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Dialect;
using NHibernate.Tool.hbm2ddl;

namespace jalneLio.Common.Hibernate.DAL
{
	public sealed class HibernateUpgradesManager
	{
		private NHibernate.ISessionFactory sessionFactory;
		/// <summary>
		/// Fixed at construction. Even after tables are created, GenerateSchemaUpgradeScripts keeps
		/// producing creation scripts while this is true.
		/// </summary>
		public bool IsFreshDb { get; }
		private NHibernate.Cfg.Configuration Configuration { get; }

		public HibernateUpgradesManager(NHibernate.Cfg.Configuration cfg, NHibernate.ISessionFactory sf)
		{
			sessionFactory = sf;
			Configuration = cfg;
			SessionManager = new HibernateSessionManager(sf);
			// This connection is opened only for the check and is disposed right after it.
			using (IDbConnection connection = this.GetConnection())
				IsFreshDb = !TableExists("DBVersion", connection);
		}

		public ISessionManager SessionManager { get; }

		public bool KeepFactoryAfterUpgrade { get; set; }

		public List<string> GenerateSchemaUpgradeScripts(IDbConnection connection)
		{
			return GenerateUpdateScript(GetDialect(), connection);
		}

		private NHibernate.Dialect.Dialect GetDialect()
		{
			// Must not be called after UpgradeFinished has released the factory, because the field
			// is null then.
			return ((NHibernate.Impl.SessionFactoryImpl)sessionFactory).Dialect;
		}

		public IDbConnection GetConnection()
		{
			return ((NHibernate.Impl.SessionFactoryImpl)sessionFactory).ConnectionProvider.GetConnection();
		}

		private bool TableExists(string tableName, IDbConnection connection)
		{
			if (tableName == null)
				throw new ArgumentNullException("tableName");
			if (connection == null)
				throw new ArgumentNullException("connection");
			if (!(connection is System.Data.Common.DbConnection))
				throw new ArgumentException("Connection should be instance of DbConnection");
			// New metadata is read on each call. A null table metadata means the table is absent.
			return new DatabaseMetadata((System.Data.Common.DbConnection)connection, GetDialect(), true).GetTableMetadata(tableName, null, null, false) != null;
		}

		private bool ColumnExists(string tableName, string columnName, IDbConnection connection)
		{
			if (tableName == null)
				throw new ArgumentNullException(nameof(tableName));
			if (columnName == null)
				throw new ArgumentNullException(nameof(columnName));
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));
			if (!(connection is System.Data.Common.DbConnection))
				throw new ArgumentException("Connection should be instance of DbConnection");
			var metadata = new DatabaseMetadata((System.Data.Common.DbConnection)connection, GetDialect(), true).GetTableMetadata(tableName, null, null, false);
			// A missing table gives null metadata and therefore false.
			return metadata?.GetColumnMetadata(columnName) != null;
		}

		public void UpgradeFinished()
		{
			if (this.KeepFactoryAfterUpgrade)
				return;
			ISessionFactory sessionFactory = this.sessionFactory;
			// The field is cleared before closing, then the factory is closed and disposed in that
			// order.
			this.sessionFactory = null;
			sessionFactory.Close();
			sessionFactory.Dispose();
		}

		public DBVersion GetDbVersion(IDbConnection connection)
		{
			bool tableExists = this.TableExists("DBVersion", connection);
			// Columns are brought up to date before the row is read, so a DBVersion mapping that
			// includes the newer columns can load. The result is null when the table is missing or
			// empty.
			this.UpdateDbVersionColumns(connection, tableExists);
			DBVersion dbVersion = null;
			if (tableExists)
				dbVersion = this.TryGetDbVersion();
			return dbVersion;
		}

		private DBVersion TryGetDbVersion()
		{
            DBVersion dbVersion = null;
			SessionManager.RunTransacted(session =>
			{
				IList<DBVersion> list = session.CreateCriteria<DBVersion>()
					.SetMaxResults(1)
					.List<DBVersion>();
				// Only the first row is used, and an empty result leaves null.
				if (list != null && list.Count > 0)
					dbVersion = list[0];
			});
			return dbVersion;
		}

		public DBVersion GetOrCreateDbVersion()
		{
			DBVersion dbVersion = null;
			this.SessionManager.RunTransacted(session =>
			{
				// If a row exists it is returned; otherwise a DBVersion with default values is
				// saved inside the same delegate.
				dbVersion = this.TryGetDbVersion();
				if (dbVersion != null)
					return;
				dbVersion = new DBVersion();
				session.Save(dbVersion);
			});
			return dbVersion;
		}

		/// <summary>
		/// Each ALTER runs only when its column is missing, so repeated runs add nothing twice. The
		/// statements use SQL Server types and functions. The ExecutedScripts branch is gated on
		/// DBVersion existing, not on ExecutedScripts existing.
		/// </summary>
		private void UpdateDbVersionColumns(IDbConnection connection, bool tableExists)
		{
			if (tableExists && !ColumnExists("DBVersion", "ImportedRevision", connection))
				SessionManager.ExecuteNativeUpdate("alter table DBVersion add ImportedRevision bigint null");
			if (tableExists && !ColumnExists("DBVersion", "ImportedPart", connection))
				SessionManager.ExecuteNativeUpdate("alter table DBVersion add ImportedPart bigint null");
			if (tableExists && !ColumnExists("DBVersion", "IsDeleted", connection))
				SessionManager.ExecuteNativeUpdate("alter table DBVersion add IsDeleted bit null");
			if (tableExists && !ColumnExists("DBVersion", "InstanceId", connection))
				SessionManager.ExecuteNativeUpdate("alter table DBVersion add InstanceId uniqueidentifier NULL");
			if (tableExists && !ColumnExists("DBVersion", "InstanceName", connection))
				SessionManager.ExecuteNativeUpdate("alter table DBVersion add InstanceName nvarchar(255) NULL");
			if (tableExists && !ColumnExists("ExecutedScripts", "Id", connection))
			{
				// The order matters: the column is added as nullable, every row is filled with
				// NEWID(), and only then can it be made not null and used as the primary key.
				SessionManager.ExecuteNativeUpdate("alter table ExecutedScripts add Id uniqueidentifier");
				SessionManager.ExecuteNativeUpdate("update ExecutedScripts set Id = NEWID()");
				SessionManager.ExecuteNativeUpdate("alter table ExecutedScripts alter column Id uniqueidentifier not null");
				SessionManager.ExecuteNativeUpdate("alter table ExecutedScripts add constraint PK_ExecutedScripts primary key (Id)");
			}
		}

		private List<string> GenerateUpdateScript(NHibernate.Dialect.Dialect dialect, IDbConnection connection)
        {
            List<string> scripts = new List<string>();
            if (connection != null)
            {
                if (!(connection is System.Data.Common.DbConnection))
                    throw new ArgumentException("Connection should be instance of DbConnection");
            }
            // With no connection, or on a fresh database, metadata stays null and the full
            // creation script is used. Otherwise NHibernate diffs the mapping against the live
            // schema.
            DatabaseMetadata databaseMetadata = connection == null || IsFreshDb ? null : new DatabaseMetadata((System.Data.Common.DbConnection)connection, dialect, true);
			foreach (string statement in databaseMetadata == null ? Configuration.GenerateSchemaCreationScript(dialect) : Configuration.GenerateSchemaUpdateScript(dialect, databaseMetadata))
			{
				string script = statement;
				// The pattern is not anchored, so any statement containing "create table" matches.
				// For example, "create table A (Id int not null, primary key (Id))" becomes "...
				// primary key nonclustered (Id)". Alter statements are left unchanged.
				if (new Regex("(?i)\\s*create\\s+table\\b.*").IsMatch(statement))
					script = Regex.Replace(statement, "(?i)\\b(primary\\s+key)\\b", "$1 nonclustered");
				scripts.Add(script);
			}
			return scripts;
		}
	}
}
