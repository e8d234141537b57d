/*
 * Hands out new, unopened SQL Server connections for one connection string fixed at construction.
 * Callers open and dispose each connection themselves.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace jalneLio.Common.Domain.Infrastructure
{
    public sealed class SqlConnectionFactory
    {
        private readonly string connectionString;

        public SqlConnectionFactory(string connectionString)
        {
            // A null string fails here, at construction, rather than later on first use.
            this.connectionString = connectionString ?? throw new ArgumentNullException(nameof(connectionString));
        }

        public IDbConnection GetConnection()
        {
            return new SqlConnection(connectionString);
        }
    }
}
