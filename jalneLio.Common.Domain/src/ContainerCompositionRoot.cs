/*
 * Registers the database services with a LightInject container: one SqlConnectionFactory built
 * from the databaseConfiguration section, DbRevisionGenerator as IRevisionGenerator, and one
 * RevisionGenerator per container.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Common.Domain.DAL;
using jalneLio.Common.Domain.Infrastructure;
using LightInject;

namespace jalneLio.Common.Domain
{
    public class ContainerCompositionRoot : ICompositionRoot
    {
        public void Compose(IServiceRegistry serviceRegistry)
        {
            serviceRegistry.Register(factory => BuildSqlConnectionFactory(), new PerContainerLifetime());
            // With no lifetime given, LightInject creates a new DbRevisionGenerator for each
            // resolution.
            serviceRegistry.Register<IRevisionGenerator, DbRevisionGenerator>();
            serviceRegistry.Register<RevisionGenerator>(new PerContainerLifetime());
        }

        private static SqlConnectionFactory BuildSqlConnectionFactory()
        {
            var appSettings = ConfigurationManager.GetSection("databaseConfiguration") as NameValueCollection;

            if (appSettings == null)
            {
                // A present section without the db.connection_string key makes Get return null, so
                // SqlConnectionFactory throws ArgumentNullException instead.
                throw new ArgumentException($"App.config must contains '{"databaseConfiguration"}' section.");
            }

            var connectionString = appSettings.Get("db.connection_string");

            return new SqlConnectionFactory(connectionString);
        }
    }
}
