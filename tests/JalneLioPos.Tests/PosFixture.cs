/*
 * Starts the service in process, once for all test classes. It waits for and upgrades the
 * database, then creates the session manager, the job factory and both controllers. Next it stores
 * the POS settings, runs the first nomenclature import and fills the promo code pool. The other
 * members are helpers the tests use: they run jobs as the scheduler would, query in transactions,
 * switch the server host, read logs and poll for conditions. Parallelization is off, so only one
 * test at a time uses the shared database and settings.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Common.Logging.Simple;
using jalneLio.Common.Domain.DAL;
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Common.Hibernate.DBManagement;
using jalneLio.Pos.Contracts.Data;
using jalneLio.Pos.PeriodicalTasks;
using jalneLio.Pos.PeriodicalTasks.Replication;
using jalneLio.Pos.Services;
using jalneLio.Pos.Upgrades;
using jalneLio.Service.Contracts.Front.Data;
using NHibernate;
using NLog.Config;
using Quartz;
using Quartz.Impl;
using Quartz.Spi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace jalneLio.Pos.Tests
{
	/// <summary>
	/// Every class in the "pos" collection receives the same PosFixture instance.
	/// </summary>
	[CollectionDefinition("pos")]
	public class PosCollection : ICollectionFixture<PosFixture>
	{
	}

	/// <summary>
	/// The service's start, in process: database wait and upgrade, session manager, job factory and
	/// the two controllers; then the POS is configured and the first import and pool request run.
	/// </summary>
	public sealed class PosFixture
	{
		public const string Org = "org-1";
		public const string Server = "http://localhost:8780/";
		public const string SessionFactoryPath = @"Config\NHibernate\MainSessionFactory.xml";
		public const int PoolSize = 30;
		public static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
		public static readonly NameValueCollection DbConfig = (NameValueCollection)ConfigurationManager.GetSection("databaseConfiguration");

		public readonly CapturingLoggerFactoryAdapter Logs = new CapturingLoggerFactoryAdapter();
		public readonly HibernateSessionManager Db;
		public readonly BaseJobFactory Jobs;
		public readonly IScheduler Scheduler = new StdSchedulerFactory(new NameValueCollection { ["quartz.scheduler.instanceName"] = "tests" }).GetScheduler().GetAwaiter().GetResult();
		public readonly JalneLioPosConfigurationController Config;
		public readonly PosJalneLioController Front;

		public PosFixture()
		{
			// The adapter is set before any other step, so log output from the start-up is
			// captured too.
			global::Common.Logging.LogManager.Adapter = Logs;
			var nlog = new XmlLoggingConfiguration(Path.Combine(BaseDir, "Config", "nlog.config"));
			nlog.Variables["logsDir"] = Path.Combine(BaseDir, "Logs");
			NLog.LogManager.Configuration = nlog;

			var connectionString = DbConfig["db.connection_string"];
			// The schema must be upgraded before the session manager opens sessions against it.
			Upgrade(connectionString, new UpgradesRegistry());
			Db = new HibernateSessionManager(SessionFactoryPath, connectionString, int.Parse(DbConfig["db.command_timeout"]), false);
			Jobs = new BaseJobFactory { SessionManager = Db, BatchProcessingSize = 100, ThrowIfPropertyNotFound = true };
			Config = new JalneLioPosConfigurationController { SessionManager = Db };
			// Settings are stored before the controllers and jobs are used, because the import and
			// pool jobs below run right after.
			Config.UpdateSettings(Settings(Server));
			Front = new PosJalneLioController(Db);
			RunJob<ImportNomenclatureJob>();
			RunJob<RequestPromoCodesPoolJob>(("CodesBatchSize", PoolSize.ToString()));
		}

		public static void Upgrade(string connectionString, IUpgradesRegistry registry)
		{
			// Waits up to one minute for the server through the master connection string, then
			// initializes the database.
			new DbInitializer(DbConfig["db.connection_string.master"], connectionString)
				.WaitConnectionAndInitDb(new CancellationTokenSource(TimeSpan.FromMinutes(1)).Token);
			new DatabaseManager
			{
				SessionFactoryConfigPath = SessionFactoryPath,
				ConnectionString = connectionString,
				CommandTimeout = 60,
				UpgradesRegistry = registry
			}.UpgradeDataBase();
		}

		/// <summary>
		/// Returns a new settings object on every call, so a caller can change it without touching
		/// the defaults.
		/// </summary>
		public static JalneLioPosSettings Settings(string host, string organizationId = Org)
		{
			return new JalneLioPosSettings { OrganizationId = organizationId, MainServerHost = host, UserName = "pos", Password = "secret", RmsVersion = "7.4", FrontTimeout = TimeSpan.FromSeconds(30) };
		}

		/// <summary>
		/// Runs the body with the POS pointed at another server, then points it back.
		/// </summary>
		public void WithServer(string host, Action body)
		{
			Config.UpdateSettings(Settings(host));
			try
			{
				body();
			}
			finally
			{
				// Runs even when the body throws, so a failed assertion never leaves the POS on
				// the other host.
				Config.UpdateSettings(Settings(Server));
			}
		}

		public static string UnusedHost()
		{
			// Port 0 lets the system choose a free port. Stopping the listener leaves nothing
			// listening there, so connections to this host fail.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return $"http://127.0.0.1:{port}/";
		}

		/// <summary>
		/// Creates the job through BaseJobFactory from a fired trigger and runs it, as the scheduler does.
		/// </summary>
		public void RunJob<TJob>(params (string Key, string Value)[] jobData) where TJob : IJob
		{
			// The job is named after its type, and each key-value pair goes into its data map as a
			// string.
			var detail = JobBuilder.Create<TJob>().WithIdentity(typeof(TJob).Name).Build();
			foreach (var entry in jobData)
			{
				detail.JobDataMap.Put(entry.Key, entry.Value);
			}

			// TriggerFiredBundle needs the operable trigger interface, so the built trigger is
			// cast to it.
			var trigger = (IOperableTrigger)TriggerBuilder.Create().ForJob(detail).StartNow().Build();
			var bundle = new TriggerFiredBundle(detail, trigger, null, false, DateTimeOffset.UtcNow, null, null, null);
			var job = Jobs.NewJob(bundle, Scheduler);
			// Blocks until the job's task finishes, so the test sees the job's full effect.
			job.Execute(new JobExecutionContextImpl(Scheduler, bundle, job)).GetAwaiter().GetResult();
		}

		public T Read<T>(Func<ISession, T> query)
		{
			// Runs the query in its own transaction.
			return Db.CallTransacted(query);
		}

		public int Count<T>() where T : class
		{
			return Read(s => s.QueryOver<T>().RowCount());
		}

		public bool Logged(string text)
		{
			// Locks the captured list while scanning it, so loggers on other threads do not change
			// it mid-scan.
			lock (Logs.LoggerEvents)
			{
				return Logs.LoggerEvents.Any(e => e.RenderedMessage.Contains(text));
			}
		}

		/// <summary>
		/// What the loyalty server stand-in printed so far (run.sh names its log).
		/// </summary>
		public string StandInLog()
		{
			// The variable names the log file written by the server process.
			var path = Environment.GetEnvironmentVariable("LOYALTY_STANDIN_LOG");
			Assert.False(string.IsNullOrEmpty(path), "LOYALTY_STANDIN_LOG names no file: run the tests with tests/run.sh");
			// ReadWrite sharing lets the file be read while the server still holds it open for
			// writing.
			using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// Waits until no background UpdateOrder holds the controller's busy flag.
		/// </summary>
		public void WaitForBackgroundUpdate()
		{
			// Reads the controller's private static counter by reflection; zero means no
			// background update is running.
			var busy = typeof(PosJalneLioController).GetField("updateOrderAsyncInProgress", BindingFlags.NonPublic | BindingFlags.Static);
			Assert.True(Eventually(() => (int)busy.GetValue(null) == 0));
		}

		/// <summary>
		/// Each order gets a new id, and its one item's sum equals the order sum.
		/// </summary>
		public static JalneLioOrderInfo Order(decimal sum = 1000, string parentOrderId = null)
		{
			return new JalneLioOrderInfo
			{
				OrderId = Guid.NewGuid().ToString(),
				OrganizationExternalId = Org,
				ParentOrderId = parentOrderId,
				FullSum = sum,
				Sum = sum,
				Number = 7,
				OpenTime = DateTimeOffset.Now,
				Items = new[] { new JalneLioOrderItemInfo { ProductCode = "p1", ProductName = "Soup", Amount = 1, Sum = sum, SumAfterDiscount = sum } }
			};
		}

		/// <summary>
		/// Polls the condition for up to the given time.
		/// </summary>
		public static bool Eventually(Func<bool> condition, int seconds = 20)
		{
			var until = DateTime.Now.AddSeconds(seconds);
			// The condition is checked before each 100 ms sleep. With the default 20 seconds that
			// makes about 200 checks, and the method returns false once the deadline has passed.
			while (!condition())
			{
				if (DateTime.Now > until)
				{
					return false;
				}

				Thread.Sleep(100);
			}

			return true;
		}
	}
}
