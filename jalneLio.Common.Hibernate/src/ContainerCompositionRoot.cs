/*
 * Registers the persistence services with a LightInject container. DatabaseManager is a
 * per-container instance that is configured from settings and upgrades the database when it is
 * first created. Each session-manager interface gets its own HibernateSessionManager, with its own
 * config file, connection string and timeout. EntitiesInterceptor is built from fourteen named
 * notification listeners. InterceptionBootstrapHelper attaches that interceptor and the event
 * dispatcher to a session manager. Both are registered as factories that take runtime arguments,
 * so whoever resolves them must pass the session manager, and for the helper also the interceptor
 * and dispatcher.
 */
using System;
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Common.Hibernate.DBManagement;
using LightInject;
using jalneLio.Common.Domain.DAL;
using jalneLio.Common.Domain.BO.DB;
using Alrilix.Common;


namespace jalneLio.Common.Hibernate
{
    /// <summary>
    /// Implements LightInject's ICompositionRoot, so the container calls Compose when it processes
    /// this root.
    /// </summary>
    public class ContainerCompositionRoot : ICompositionRoot
    {
        public void Compose(IServiceRegistry serviceRegistry)
        {
            // Per-container lifetime gives one DatabaseManager per container, so the initializer
            // below, and the upgrade it runs, happen once, at first resolution.
            serviceRegistry.Register<DatabaseManager>(new PerContainerLifetime());

            // LightInject runs this initializer after creating a DatabaseManager and before
            // handing it out. Every property is set before UpgradeDataBase is called last.
            serviceRegistry.Initialize(reg => reg.ServiceType == typeof(DatabaseManager), (factory, inst) =>
            {
                DatabaseManager manager = (DatabaseManager)inst;
               
                manager.SessionFactoryConfigPath = "Config/NHibernate/MainSessionFactory.xml";
                manager.ConnectionString = AppSetting.Get<string>("databaseConfiguration", "db.connection_string");
                // When the setting is absent the default is 12 * 60 = 720. The main
                // ISessionManager below reads the same key but defaults to 60.
                manager.CommandTimeout = AppSetting.Get<int>("databaseConfiguration", "db.connection_timeout", 12 * 60);
                // IUpgradesRegistry must itself be registered in the container, because it is
                // resolved through the factory passed to the initializer.
                manager.UpgradesRegistry = factory.GetInstance<IUpgradesRegistry>();
                // An exception thrown by the upgrade surfaces from the resolution that created the
                // manager.
                manager.UpgradeDataBase();
            });

            serviceRegistry.Register<ISessionEventDispatcher, SessionEventDispatcher>(new PerContainerLifetime());
            // Settings are read when the factory first runs. The ISessionManager and
            // ILongRunningSessionManager instances share the main config file and connection
            // string. They differ only in the timeout key: db.connection_timeout defaults to 60,
            // and db.long_running_connection_timeout defaults to 3 * 24 * 60 = 4320.
            serviceRegistry.Register<ISessionManager>((factory) => new HibernateSessionManager(
                "Config/NHibernate/MainSessionFactory.xml",
                AppSetting.Get<string>("databaseConfiguration", "db.connection_string"),
                AppSetting.Get<int>("databaseConfiguration", "db.connection_timeout", 60)),
                new PerContainerLifetime());
            serviceRegistry.Register<ILongRunningSessionManager>((factory) => new HibernateSessionManager(
                "Config/NHibernate/MainSessionFactory.xml",
                AppSetting.Get<string>("databaseConfiguration", "db.connection_string"),
                AppSetting.Get<int>("databaseConfiguration", "db.long_running_connection_timeout", 3 * 24 * 60)),
                new PerContainerLifetime());
            // The reports and read-only managers use their own config files and connection
            // strings, and pass an extra true argument that the two main managers omit.
            serviceRegistry.Register<IReportsSessionManager>((factory) => new HibernateSessionManager(
                "Config/NHibernate/ReportsSessionFactory.xml",
                AppSetting.Get<string>("databaseConfiguration", "db.reports.connection_string"),
                AppSetting.Get<int>("databaseConfiguration", "db.reports_connection_timeout", 12 * 60), true),
                new PerContainerLifetime());
            serviceRegistry.Register<IReadonlySessionManager>((factory) => new HibernateSessionManager(
                "Config/NHibernate/ReadOnlySessionFactory.xml",
                AppSetting.Get<string>("databaseConfiguration", "db.readonly.connection_string"),
                AppSetting.Get<int>("databaseConfiguration", "db.readonly_connection_timeout", 12 * 60), true),
                new PerContainerLifetime());

            // Registered under the name defaultInterceptor, with a HibernateSessionManager runtime
            // argument and no lifetime. Each resolution that passes a manager builds a new
            // interceptor for that manager.
            serviceRegistry.Register<HibernateSessionManager, EntitiesInterceptor>(
                BuildEntitiesInterceptor,
                "defaultInterceptor");
            // Takes three runtime arguments and has no lifetime. Each resolution constructs a new
            // helper, whose constructor performs the wiring again.
            serviceRegistry.Register<ISessionManager, EntitiesInterceptor, ISessionEventDispatcher, InterceptionBootstrapHelper>(
                (factory, manager, interceptor, eventDispatcher) => new InterceptionBootstrapHelper(manager, interceptor, eventDispatcher));
        }

        /// <summary>
        /// Resolves the fourteen named ISessionNotificationListener registrations in the order
        /// listed, plus RevisionGenerator. Every name must be registered, or building the
        /// interceptor fails.
        /// </summary>
        private EntitiesInterceptor BuildEntitiesInterceptor(IServiceFactory factory, HibernateSessionManager sessionManager)
        {
            return new EntitiesInterceptor(new[] { factory.GetInstance<ISessionNotificationListener>("organizationObserver"), 
                                                   factory.GetInstance<ISessionNotificationListener>("bonusSettingsObserver"), 
                                                   factory.GetInstance<ISessionNotificationListener>("thresholdSettingsObserver"),
                                                   factory.GetInstance<ISessionNotificationListener>("bindedOrdersObserver"),
                                                   factory.GetInstance<ISessionNotificationListener>("organizationsByNetworkCache"),
                                                   factory.GetInstance<ISessionNotificationListener>("organizationsByExternalIdCache"),
                                                   factory.GetInstance<ISessionNotificationListener>("posServerInfoByExternalIdCache"),
                                                   factory.GetInstance<ISessionNotificationListener>("bonusThresholdSettingsToOrganizationCache"),
                                                   factory.GetInstance<ISessionNotificationListener>("bonusSettingsToOrganizationCache"),
                                                   factory.GetInstance<ISessionNotificationListener>("tipsSettingsToOrganizationCache"),
                                                   factory.GetInstance<ISessionNotificationListener>("networkCache"),
                                                   factory.GetInstance<ISessionNotificationListener>("apiExternalUserBindingCache"),
                                                   factory.GetInstance<ISessionNotificationListener>("childParentRevisionManager"),
                                                   factory.GetInstance<ISessionNotificationListener>("systemEventsAuditor"),
                                               },
                                               sessionManager,
                                               factory.GetInstance<RevisionGenerator>());
        }

        /// <summary>
        /// Exists only for the side effect of its constructor and keeps no state.
        /// </summary>
        public sealed class InterceptionBootstrapHelper
        {
            public InterceptionBootstrapHelper(ISessionManager sessionManager, EntitiesInterceptor entitiesInterceptor, ISessionEventDispatcher sessionEventDispatcher)
            {
                if (sessionManager == null)
                {
                    throw new ArgumentNullException("sessionManager");
                }

                if (entitiesInterceptor == null)
                {
                    throw new ArgumentNullException("entitiesInterceptor");
                }

                if (sessionEventDispatcher == null)
                {
                    throw new ArgumentNullException("sessionEventDispatcher");
                }

                // Any other ISessionManager implementation passes the null checks and is left
                // unchanged.
                HibernateSessionManager hibernateSessionManager = sessionManager as HibernateSessionManager;
                if (hibernateSessionManager != null)
                {
                    hibernateSessionManager.EntitiesInterceptor = entitiesInterceptor;
                    hibernateSessionManager.SessionEventDispatcher = sessionEventDispatcher;
                }
            }
        }
    }
}
