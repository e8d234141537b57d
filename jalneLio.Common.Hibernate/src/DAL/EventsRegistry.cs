/*
 * Stores event ids as rows of dbo.EventsRegistry. The static Register inserts a row through an
 * NHibernate session and returns its new identity. The instance methods check for or delete an id
 * through the ADO.NET connection and transaction passed to the constructor. Each instance command
 * also sets read committed isolation and XACT_ABORT on the connection.
 */
using System.Data;
using System.Data.SqlClient;
using NHibernate;

namespace jalneLio.Common.Hibernate.DAL
{
    public class EventsRegistry
    {
        private readonly SqlConnection connection;
        private readonly SqlTransaction transaction;

        public EventsRegistry(SqlConnection connection, SqlTransaction transaction)
        {
            this.connection = connection;
            this.transaction = transaction;
        }

        public static long Register(ISession session)
        {
            // DEFAULT VALUES inserts a row using only generated or default columns. SCOPE_IDENTITY
            // returns that row's identity from the same batch, cast to bigint so
            // UniqueResult<long> can read it.
            var query = session.CreateSQLQuery(@"
                INSERT INTO [dbo].[EventsRegistry] DEFAULT VALUES 
                SELECT CAST(SCOPE_IDENTITY() as bigint)
            ");
            return query.UniqueResult<long>();
        }

        public bool IsRegistered(long eventId)
        {
            using (var command = new SqlCommand(
                "SELECT TOP 1 1 " +
                "FROM [dbo].[EventsRegistry] " +
                "WHERE EventId = @eventId;" +
                "set transaction isolation level read committed;" +
                "set xact_abort on;", connection, transaction))
            {
                command.Parameters.Add("eventId", SqlDbType.BigInt).Value = eventId;
                // The timeout is in seconds, so 3600 allows one hour.
                command.CommandTimeout = 3600;

                using (var reader = command.ExecuteReader())
                {
                    // The query selects a constant, so only whether any row came back matters.
                    return reader.HasRows;
                }
            }
        }

        public void Remove(long eventId)
        {
            using (var command = new SqlCommand(
                "DELETE [dbo].[EventsRegistry] " +
                "WHERE EventId = @eventId;" +
                "set transaction isolation level read committed;" +
                "set xact_abort on;", connection, transaction))
            {
                command.Parameters.Add("eventId", SqlDbType.BigInt).Value = eventId;
                command.CommandTimeout = 3600;
                command.ExecuteNonQuery();
            }
        }

        public void ResetIsolationLevelForConnection()
        {
            using (var command = new SqlCommand(
                "set transaction isolation level read committed;" +
                "set xact_abort on;", connection, transaction))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
