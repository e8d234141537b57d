/*
 * Draws revision numbers from the database sequence Seq_Revision, opening and disposing a new
 * connection from SqlConnectionFactory on each call.
 */
using System;
using System.Data;
using jalneLio.Common.Domain.Infrastructure;

namespace jalneLio.Common.Domain.BO.DB
{
	/// <summary>
	/// Database version revision generator
	/// </summary>
	internal sealed class DbRevisionGenerator : IRevisionGenerator
	{
		readonly SqlConnectionFactory connectionFactory;

		public DbRevisionGenerator(SqlConnectionFactory connectionFactory)
		{
			this.connectionFactory = connectionFactory ?? throw new ArgumentNullException(nameof(connectionFactory));
		}

		/// <summary>
		/// Gets the revision for synchronization.
		/// </summary>
		/// <returns></returns>
		public long GetNewRevision()
		{
			using (var connection = this.connectionFactory.GetConnection())
			{
				connection.Open();

				using (var sqlCommand = connection.CreateCommand())
				{
					sqlCommand.CommandText = "select next value for Seq_Revision";
					sqlCommand.CommandType = CommandType.Text;

					// Each call consumes one sequence value, even if the caller discards it. The
					// unboxing cast succeeds only if the sequence returns a bigint, which maps to
					// long.
					return (long)sqlCommand.ExecuteScalar();
				}
			}
		}
	}
}
