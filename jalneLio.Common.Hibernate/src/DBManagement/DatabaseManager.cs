/*
 * Upgrades a database in a fixed order. It reads the scripts already recorded, runs the
 * before-schema step of pending upgrade scripts, applies the generated schema changes, runs their
 * after-schema step, and saves the executed script codes in the database version. It builds its
 * own session factory and upgrades manager from the configuration properties, so those and
 * UpgradesRegistry must be set before UpgradeDataBase is called. Afterwards it sets read committed
 * snapshot, creates full-text indexes and reports the upgrade finished.
 */
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Common.Domain.DAL;
using NHibernate;
using NHibernate.Cfg;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace jalneLio.Common.Hibernate.DBManagement
{
    public sealed class DatabaseManager
    {
        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        public string SessionFactoryConfigPath { get; set; }
        public string ConnectionString { get; set; }
        public int CommandTimeout { get; set; }
        
        private HibernateUpgradesManager UpgradesManager { get; set; }
        private ISessionManager SessionManager { get; set; }
        public IUpgradesRegistry UpgradesRegistry { get; set; }
        private ICollection<IUpgradeScript> NotExecutedScripts { get; set; }
        /// <summary>
        /// Codes of scripts already handled: those read from the stored version plus those marked
        /// or run now. UpdateExecutedScriptsInfo writes them back.
        /// </summary>
        private readonly List<string> executedScripts = new List<string>();

        private void Initialize(IDbConnection connection)
        {
            var oldDbVersion = UpgradesManager.GetDbVersion(connection);
            if (oldDbVersion?.ExecutedScripts != null)
            {
                executedScripts.AddRange(oldDbVersion.ExecutedScripts);
            }
        }

        private void InitializeUpgradeScripts()
        {
            var upgradeScripts = UpgradesRegistry.UpgradeScripts ?? new IUpgradeScript[0];
            var alwaysRunnableUpgradeScripts = UpgradesRegistry.AlwaysRunnableUpgradeScripts ?? new IUpgradeScript[0];
            NotExecutedScripts = new List<IUpgradeScript>();

            // On a fresh database, pending ordinary scripts are only marked as executed. On an
            // existing database they are queued to run.
            foreach (var script in upgradeScripts.Where(script => !executedScripts.Contains(script.Code)))
            {
                if (UpgradesManager.IsFreshDb)
                {
                    executedScripts.Add(script.Code);
                }
                else
                {
                    NotExecutedScripts.Add(script);
                }
            }

            // Always-runnable scripts are queued whenever their code is not recorded, whether or
            // not the database is fresh.
            foreach (var script in alwaysRunnableUpgradeScripts.Where(script => !executedScripts.Contains(script.Code)))
            {
                NotExecutedScripts.Add(script);
            }
        }

        private void UpgradeDbIfNeedBeforeSchemaUpdated()
        {
            if (!IsUpgradeNeeded())
            {
                return;
            }

            // The before step does not record a script. Only a completed after step adds its code.
            UpgradeData(script => script.UpgradeBeforeSchemaUpdated(SessionManager), "BeforeSchemaUpdated");
        }

        private void UpgradeDbIfNeedAfterSchemaUpdated()
        {
            if (IsUpgradeNeeded())
            {
                UpgradeData(
                    script =>
                    {
                        script.UpgradeAfterSchemaUpdated(SessionManager);
                        executedScripts.Add(script.Code);
                    },
                    "AfterSchemaUpdated");
            }
            // Runs even when no script is pending, so codes marked on a fresh database are still
            // saved.
            UpdateExecutedScriptsInfo();
        }

        private void UpdateExecutedScriptsInfo()
        {
            if (executedScripts.Count == 0)
            {
                return;
            }

            var version = UpgradesManager.GetOrCreateDbVersion();

            if (version.ExecutedScripts == null)
            {
                version.ExecutedScripts = new List<string>();
            }

            // Only codes not yet stored are appended, which keeps duplicates out of the stored
            // list.
            foreach (var executedScript in executedScripts.Where(executedScript => !version.ExecutedScripts.Contains(executedScript)))
            {
                version.ExecutedScripts.Add(executedScript);
            }

            SessionManager.RunTransacted(session => session.Update(version));
        }

        private void UpgradeData(Action<IUpgradeScript> action, string stepDescription)
        {
            // Null until InitializeUpgradeScripts has run.
            if (NotExecutedScripts == null)
            {
                return;
            }
            
            foreach (var script in NotExecutedScripts)
            {
                Log.Info("Running " + stepDescription + " for script " + script.Code);
                try
                {
                    action(script);
                }
                catch (Exception ex)
                {
                    // The first failing script stops the remaining ones, and its code is attached
                    // to the error.
                    throw new Exception($"Cannot execute upgrade script {script.Code}", ex);
                }
            }
            Log.Info("Successfully executed " + NotExecutedScripts.Count + " scripts - " + stepDescription);
        }

        private bool IsUpgradeNeeded()
        {
            return NotExecutedScripts != null && NotExecutedScripts.Count > 0;
        }

        private void UpgradeSchema(IDbConnection connection)
        {
            Log.Info("Upgrading schema");

            var queries = UpgradesManager.GenerateSchemaUpgradeScripts(connection);

            if (queries.Count == 0)
            {
                Log.Info("Database schema is already up-to-date, nothing was found to update");
                return;
            }

            Log.Info("Updating database schema");
            foreach (string query in queries)
            {
                Log.Debug("Executing query: " + query);
                // Each statement runs through ExecuteNativeUpdate, which starts its own
                // transaction because none is open here.
                SessionManager.ExecuteNativeUpdate(query);
            }
        }

        public void UpgradeDataBase()
        {
            Action<ISession> actionOnBeforeSchemaUpdate = session =>
            {
                Log.Debug("Updating database - before schema updated...");
                // Scripts are chosen inside the first transaction, after Initialize has loaded the
                // recorded codes.
                InitializeUpgradeScripts();
                UpgradeDbIfNeedBeforeSchemaUpdated();
            };

            Action<ISession> actionOnAfterSchemaUpdate = session =>
            {
                Log.Debug("Updating database - after schema updated...");
                UpgradeDbIfNeedAfterSchemaUpdated();
            };

            var cfg = HibernateUtil.ConfigureHibernate(SessionFactoryConfigPath, ConnectionString, CommandTimeout);
            var sessionFactory = cfg.BuildSessionFactory();
            UpgradesManager = new HibernateUpgradesManager(cfg, sessionFactory);
            SessionManager = UpgradesManager.SessionManager;

            Log.Debug("Updating database - begin.");

            // Initialize and the schema step read through this connection, while the scripts run
            // through the session manager's sessions.
            using (var connection = UpgradesManager.GetConnection())
            {
                Initialize(connection);
                SessionManager.RunTransacted(actionOnBeforeSchemaUpdate);
                Log.Debug("Updating database - updating schema...");

                UpgradeSchema(connection);

                UpgradesManager.GetOrCreateDbVersion();
                SessionManager.RunTransacted(actionOnAfterSchemaUpdate);
                Log.Debug("Updating database - database is up-to-date now");
            }

            var initializer = new DbInitializer();
            initializer.SetReadCommittedSnapshot();
            initializer.CreateFullTextIndexes();

            UpgradesManager.UpgradeFinished();
        }
    }
}
