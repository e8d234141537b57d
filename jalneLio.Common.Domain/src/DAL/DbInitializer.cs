/*
 * Prepares the SQL Server database named by the working connection string's Initial Catalog.
 * WaitConnectionAndInitDb polls through the master connection until that database is reachable,
 * creating it if absent, or until cancellation. CreateFullTextIndexes and SetReadCommittedSnapshot
 * each run a separate script over the master connection and switch to the working database by
 * name, so they assume it already exists. Settings come either from the databaseConfiguration
 * section or from constructor arguments, and both constructors throw if no catalog name can be
 * parsed.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

namespace jalneLio.Common.Domain.DAL
{
	public sealed class DbInitializer
	{

		private static readonly NLog.ILogger Log = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Full-Text Indexes script
		/// </summary>
		private static readonly string CreateFullTextIndexesScript =
			string.Format(FullTextIndexesScript,
				string.Format(
					FullTextIndexScript,
					"MarketingCampaign",
					"Name, DescriptionForUsers"),

				string.Format(
					FullTextIndexScript,
					"Organization",
					"Name, Address, FullName, Website, Email, EnglishName, Phone, ExternalId, Description"),
				string.Format(
					FullTextIndexScript,
					"LegalEntity",
					"Name, LegalAddress"),
				string.Format(
					FullTextIndexScript,
					"BonusSettings",
					"Name, Description"));

		/// <summary>
		/// This text is itself a T-SQL string expression. It joins a quoted CREATE FULLTEXT INDEX
		/// statement, with quotes doubled, to a subquery that finds the primary-key index name of
		/// table {0}, so KEY INDEX names that index.
		/// </summary>
		private const string FullTextIndexScript = @"'
if (not exists(select 1 from sys.fulltext_indexes where object_id = OBJECT_ID(''{0}'')))
create fulltext index on dbo.{0} ({1})
key index ' + (
		SELECT i.name
		FROM sys.indexes i
		INNER JOIN sys.index_columns ic ON i.index_id = ic.index_id
			AND i.object_id = ic.object_id
		INNER JOIN sys.columns c ON ic.column_id = c.column_id
			AND ic.object_id = c.object_id

		WHERE OBJECT_NAME(i.OBJECT_ID) = '{0}' AND i.is_primary_key=1
		)+'
WITH CHANGE_TRACKING AUTO
'";
		/// <summary>
		/// Prefixed in CreateFullTextIndexes so the batch runs in the working database, although
		/// the connection targets master. The name is inserted without brackets.
		/// </summary>
		private const string UsageScript = "use {0} ";
		private const string FullTextIndexesScript = @"
if (not exists(select 1 from sys.fulltext_catalogs where name='FullTextCatalog'))
create fulltext catalog FullTextCatalog as default
DECLARE @sql NVARCHAR(max) = {0}+{1}+{2}+{3}
EXECUTE sp_executesql @sql";
		/// <summary>
		/// Turning on READ_COMMITTED_SNAPSHOT needs exclusive access. The database is therefore set
		/// to SINGLE_USER, which rolls back other sessions' open transactions, and then back to
		/// MULTI_USER. The IF EXISTS check skips all three steps when the option is already on.
		/// </summary>
		private const string SetReadCommittedQuery = @"USE [{0}]
IF EXISTS ( SELECT * FROM sys.databases 
            WHERE is_read_committed_snapshot_on = 0 
              AND name = @DataBaseName)
BEGIN
    ALTER DATABASE [{0}] SET SINGLE_USER with rollback immediate;
    ALTER DATABASE [{0}] SET READ_COMMITTED_SNAPSHOT ON;
    ALTER DATABASE [{0}] SET MULTI_USER;
END
";
		 

		/// <summary>
		/// Pause between connection attempts in WaitConnectionAndInitDb.
		/// </summary>
		private readonly TimeSpan checkConnectionPeriod = TimeSpan.FromSeconds(5);
		private string databaseName;
		private readonly string masterConnectionString;
		private readonly string dbConnectionString;

		/// <summary>
		/// Initializes a new instance of the <see cref="DbInitializer" /> class from the application configuration.
		/// </summary>
		public DbInitializer()
		{
			var appSettings = ConfigurationManager.GetSection("databaseConfiguration") as NameValueCollection;

			if (appSettings == null)
			{
				throw new ArgumentException($"App.config must contains '{"databaseConfiguration"}' section.");
			}

			// This connection is used for existence checks, creation and both scripts. Get returns
			// null when a key is missing.
			this.masterConnectionString = appSettings.Get("db.connection_string.master");
			this.dbConnectionString = appSettings.Get("db.connection_string");

			this.InitDbName();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DbInitializer" /> class.
		/// </summary>
		/// <param name="masterConnectionString">The master database connection string.</param>
		/// <param name="dbConnectionString">The working database connection string.</param>
		public DbInitializer(string masterConnectionString, string dbConnectionString)
		{
			this.masterConnectionString = masterConnectionString;
			this.dbConnectionString = dbConnectionString;
			this.InitDbName();
		}
		
		/// <summary>
		/// For example, "Server=.;Initial Catalog=Foo" gives databaseName "Foo".
		/// </summary>
		private void InitDbName()
		{
			//Use SqlConnectionStringBuilder for parsing catalog name
			var builder = new SqlConnectionStringBuilder
			{
				ConnectionString = this.dbConnectionString
			};
			if (string.IsNullOrEmpty(builder.InitialCatalog))
			{
				throw new ArgumentException("Initial catalog must be defined.");
			}
			this.databaseName = builder.InitialCatalog;
		}

		/// <summary>
		/// Rebuilds the connection string without its Password entry, for use in log messages only.
		/// </summary>
		private static string HidePassword(string connectionString)
		{
			var builder = new SqlConnectionStringBuilder
			{
				ConnectionString = connectionString
			};
			builder.Remove("Password");
			return builder.ConnectionString;
		}

		private bool IsSingleUserMode(SqlConnection masterConnection)
		{
			// If no database has that name, the comparison with NULL is not true, so the query
			// selects 0.
			var checkingUserModeQuery = "if (SELECT user_access_desc FROM sys.databases WHERE name = @DataBaseName) = 'SINGLE_USER' select 1 else select 0";
			using (var command = new SqlCommand(checkingUserModeQuery, masterConnection))
			{
				command.Parameters.Add("DataBaseName", SqlDbType.NVarChar).Value = databaseName;
				return ((int)command.ExecuteScalar()) == 1;
			}
		}

		public void WaitConnectionAndInitDb(CancellationToken initCancellationToken)
		{
			Log.Info("Waiting for connection begin...");

			// Each pass opens a new master connection. Any exception is logged, followed by a
			// pause of checkConnectionPeriod and another attempt.
			while (!initCancellationToken.IsCancellationRequested)
			{
				// Checking connection
				try
				{
					Log.Info("Checking connection to DB");
					using (var masterConnection = new SqlConnection(this.masterConnectionString))
					{
						Log.Info($"Trying to open connection to master DB: {HidePassword(this.masterConnectionString)}");
						masterConnection.Open();

						if (this.WorkingDbExists(masterConnection))
						{
							if (this.IsSingleUserMode(masterConnection))
							{
								// Throwing sends this case through the catch-and-wait path, so a
								// single-user database is retried until it leaves that mode or
								// cancellation arrives.
								throw new Exception("DB in single user mode");
							}

							// Trying to open work DB connection
							using (var dbConnection = new SqlConnection(this.dbConnectionString))
							{
								Log.Info("Trying to open connection to work DB: {0}", HidePassword(this.dbConnectionString));
								dbConnection.Open();
							}

							Log.Info("Work DB available: {0}.", this.databaseName);
						}
						else
						{
							// After creation the loop ends without opening the new database.
							this.CreateWorkingDb(masterConnection);
						}

						// Reached only when nothing threw, which skips the pause.
						break;
					}
				}
				catch (Exception ex)
				{
					Log.Error("Cannot connect to DB: {0}", ex.Message);
				}

				Log.Error("DB is not available. Continue waiting for connection...");
				// Thread.Sleep does not watch the token, so cancellation is noticed up to one
				// period late.
				Thread.Sleep(this.checkConnectionPeriod);
			}

			// The loop ends either at break or on cancellation. Checking the token again tells the
			// two apart for logging.
			if (initCancellationToken.IsCancellationRequested)
			{
				Log.Warn("Cancel requested. Stop wait for connection.");
				return;
			}

			Log.Info("DB connection obtained.");
		}

		private bool WorkingDbExists(SqlConnection connection)
		{
			const string databaseExistsQuery = "select count(*) from sysdatabases where name = @DATABASE_NAME";
			using (var command = new SqlCommand(databaseExistsQuery, connection))
			{
				command.Parameters.Add("DATABASE_NAME", SqlDbType.NVarChar).Value = this.databaseName;
				return ((int)command.ExecuteScalar()) > 0;
			}
		}

		private void CreateWorkingDb(SqlConnection connection)
		{
		    // Strips 'master.mdf' from the master data file path to get its folder, then creates
		    // the data and log files there. If that fails, it tries up to 10 more times with
		    // numbered names. For example, database Foo in C:\Data\ tries Foo.mdf, then Foo_1.mdf
		    // up to Foo_10.mdf. Errors caught by the CATCH blocks are only printed, not raised.
		    const string query = @"DECLARE @dbFolder VARCHAR(MAX)
	,@script NVARCHAR(MAX)

SET @dbFolder = (
		SELECT physical_name AS current_file_location
		FROM sys.master_files
		WHERE NAME = 'master'
		);
SET @dbFolder = Replace(@dbFolder, 'master.mdf', '')

SELECT @dbFolder;

BEGIN TRY
	SET @script = 'CREATE DATABASE [' + @DATABASE_NAME + ']
ON (NAME = ''' + @DATABASE_NAME + ''', FILENAME = ''' + @dbFolder + @DATABASE_NAME + '.mdf'')    
LOG ON (NAME = ''' + @DATABASE_NAME + '_log'', FILENAME = ''' + @dbFolder + @DATABASE_NAME + '_log.ldf'');'

	PRINT @script

	EXEC (@script);
END TRY

BEGIN CATCH
	PRINT ERROR_MESSAGE()

	DECLARE @error BIT
	DECLARE @counter INT

	SET @error = 1
	SET @counter = 0

	WHILE (
			@error = 1
			AND @counter < 10
			)
	BEGIN TRY
		SET @error = 0
		SET @counter = @counter + 1
		SET @script = 'CREATE DATABASE [' + @DATABASE_NAME + ']
ON (NAME = ''' + @DATABASE_NAME + ''', FILENAME = ''' + @dbFolder + @DATABASE_NAME + '_' + cast(@counter AS VARCHAR) + '.mdf'')    
LOG ON (NAME = ''' + @DATABASE_NAME + '_log'', FILENAME = ''' + @dbFolder + @DATABASE_NAME + '_' + cast(@counter AS VARCHAR) + '_log.ldf'');'

		PRINT @script

		EXEC (@script);
	END TRY

	BEGIN CATCH
		SET @error = 1

		PRINT ERROR_MESSAGE()
	END CATCH
END CATCH";

			using (var command = new SqlCommand(query, connection))
			{
				command.Parameters.Add("DATABASE_NAME", SqlDbType.NVarChar).Value = this.databaseName;
				Log.Debug($"Creating database: {this.databaseName} ({query})");
				command.ExecuteNonQuery();
				Log.Debug($"DB {this.databaseName} created");
			}
		}

		/// <summary>
		/// Creates the  full text indexes.
		/// </summary>
		public void CreateFullTextIndexes()
		{
			// Only these two exact, case-sensitive names get indexes; any other database returns
			// without changes.
			if (!(this.databaseName.Equals("jalneLio")) && !(this.databaseName.Equals("jalneLio_Autotests")))
			{
				return;
			}

			using (var connection = new SqlConnection(this.masterConnectionString))
			using (var command = new SqlCommand(string.Format(UsageScript, this.databaseName) + CreateFullTextIndexesScript, connection))
			{
				Log.Debug("Checking FullText indexes...");

				connection.Open();
				command.ExecuteNonQuery();

				Log.Debug("FullText indexes are up-to-date");
			}
		}

		public void SetReadCommittedSnapshot()
		{
			// Doubling ] keeps the bracketed name a single identifier: "a]b" becomes [a]]b]. The
			// IF EXISTS check gets the raw name through the parameter instead.
			var query = string.Format(SetReadCommittedQuery, this.databaseName.Replace("]", "]]"));
			using (var connection = new SqlConnection(this.masterConnectionString))
			using (var command = new SqlCommand(query, connection))
			{
				command.Parameters.Add("DataBaseName", SqlDbType.NVarChar).Value = this.databaseName;
				Log.Debug("Setting READ COMMITTED SNAPSHOT isolation...");

				connection.Open();
				command.ExecuteNonQuery();

				Log.Debug("READ COMMITTED SNAPSHOT isolation is set ON");
			}
		}
	}
}
