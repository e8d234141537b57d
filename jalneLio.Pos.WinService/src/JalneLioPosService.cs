/*
 * Runs the POS back end as a Windows service. On start it waits for the database, applies upgrade
 * scripts, builds one NHibernate session manager, starts a Quartz scheduler and two WCF hosts, and
 * on stop shuts those hosts and the scheduler down. The session manager created during start is
 * shared by the job factory and by both WCF controllers, so all of them use the same connection
 * string and command timeout. The steps run strictly in sequence, so jobs and WCF services start
 * only after the database is reachable and upgraded. An installer class registers the service to
 * run as LocalSystem with automatic start, and starts it once installation is committed.
 */
using jalneLio.Common.Domain.DAL;
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Common.Hibernate.DBManagement;
using jalneLio.Pos.PeriodicalTasks;
using jalneLio.Pos.Services;
using jalneLio.Pos.Upgrades;
using jalneLio.Pos.WinService.Quartz;
using NLog;
using Alrilix.Common;
using Alrilix.Common.Wcf;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.ServiceModel;
using System.Threading.Tasks;
using System.ServiceProcess;

namespace jalneLio.Pos.WinService
{
	class JalneLioPosService : ServiceWithStartCancellation
	{
		private readonly ILogger log = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Assigned only after start has built the scheduler; it stays null if start failed or was
		/// cancelled earlier, which StopServices checks for.
		/// </summary>
		private SchedulerHost schedulerHost;
		/// <summary>
		/// Assigned only after both hosts are created; null means there is nothing to close on
		/// stop.
		/// </summary>
		private ServiceHost[] wcfServiceHosts;

		public JalneLioPosService()
		{
			InitializeComponent();
		}

		protected override void StartServices()
		{
			try
			{
				log.Info("=== Start Alrilix POS Service. Version: " + PosVersion.CurrentVersion);

				// Connection strings and the timeout come from a custom App.config section read as
				// name/value pairs; a missing section ends start through the catch below.
				var dbSettings = ConfigurationManager.GetSection("databaseConfiguration") as NameValueCollection;
				if (dbSettings == null)
				{
					throw new ArgumentException("App.config must contains 'databaseConfiguration' section.");
				}

				var masterConnectionString = dbSettings.Get("db.connection_string.master");
				var connectionString = dbSettings.Get("db.connection_string");
				// int.Parse throws if the key is missing or not a whole number, and that also
				// lands in the catch.
				var commandTimeout = int.Parse(dbSettings.Get("db.command_timeout"));

				log.Info("Wait for db connection..");
				var dbInitializer = new DbInitializer(masterConnectionString, connectionString);
				// Blocks until the database can be reached and initialised, or until cancellation
				// is requested through the base class token.
				dbInitializer.WaitConnectionAndInitDb(CancellationToken.Token);

				// Cancellation during the wait ends start here without upgrading, so the scheduler
				// and WCF fields stay null.
				if (CancellationToken.IsCancellationRequested)
				{
					return;
				}

				log.Info("Run upgrade scripts..");
				var updater = new DatabaseManager
				{
					SessionFactoryConfigPath = @"Config\NHibernate\MainSessionFactory.xml",
					ConnectionString = connectionString,
					CommandTimeout = commandTimeout,
					UpgradesRegistry = new UpgradesRegistry()
				};
				updater.UpgradeDataBase();

				log.Info("Create NHibernate session manager..");
				// Uses the same mapping file, connection string and timeout as the upgrader; this
				// single instance is handed to the job factory and to both controllers.
				var sessionManager = new HibernateSessionManager(@"Config\NHibernate\MainSessionFactory.xml", connectionString, commandTimeout, false);

				log.Info("Create Quartz scheduler..");
				var jobFactory = new BaseJobFactory
				{
					SessionManager = sessionManager,
					BatchProcessingSize = 100,
					ThrowIfPropertyNotFound = true
				};

				// Declares one scheduler named posScheduler, whose jobs come from the
				// quartz.config XML file; SchedulerHost turns this into Quartz settings.
				var schedulerInfos = new[]
				{
					new SchedulerInfo
					{
						Name = "posScheduler",
						ConfigFile = @"~/Config\quartz\quartz.config",
						JobFactory = jobFactory
					}
				};
				schedulerHost = new SchedulerHost(schedulerInfos);

				log.Info("Start Quartz jobs..");
				schedulerHost.StartAll();

				log.Info("Start WCF services..");
				wcfServiceHosts = new[]
				{
					new ServiceHost(new JalneLioPosConfigurationController { SessionManager = sessionManager }),
					new ServiceHost(new PosJalneLioController(sessionManager))
				};

				wcfServiceHosts.StartAll();

				log.Info(string.Format("=== Alrilix POS service host ready. Version: {0}", PosVersion.CurrentVersion));
			}
			catch (Exception ex)
			{
				log.Error(string.Format("Fatal error. Exception {0}", ex));
				// In console mode the process exits at once with code -1000; as a service, Stop is
				// queued on a separate task so StartServices can return before the service is
				// stopped.
				if (Environment.UserInteractive)
				{
					Environment.Exit(-1000);
				}
				else
				{
					Task.Factory.StartNew(Stop);
				}
			}
		}

		/// <summary>
		/// Closes the WCF hosts first and then shuts Quartz down; each field is set to null
		/// afterwards, so a second call skips it.
		/// </summary>
		protected override void StopServices()
		{
			try
			{
				if (wcfServiceHosts != null)
				{
					// Allows the WCF hosts up to one minute to close.
					wcfServiceHosts.StopAllSafe(TimeSpan.FromMinutes(1));
					wcfServiceHosts = null;
				}

				if (schedulerHost != null)
				{
					log.Info("Stop quartz");
					schedulerHost.StopAll();
					schedulerHost = null;
				}

				log.Info("jalneLio POS service stopped successfully");
			}
			catch (Exception ex)
			{
				log.Error(string.Format("Fatal error. Exception {0}", ex));
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) { 
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>Required designer variable.</summary>
		private IContainer components = null;

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.ServiceName = "JalneLioPosService";
		}
		#endregion
	}

	[RunInstaller(true)]
	public class JalneLioPosServiceInstaller : System.Configuration.Install.Installer
	{
		private const string ServiceName = "jalneLioService";
		private const string ServiceDisplayName = "jalneLio POS Server";

		private readonly ServiceProcessInstaller process;
		private readonly ServiceInstaller service;

		public JalneLioPosServiceInstaller()
		{
			InitializeComponent();

			// Runs the service under the LocalSystem account.
			process = new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem };
			service = new ServiceInstaller
			{
				ServiceName = ServiceName,
				DisplayName = ServiceDisplayName,
				StartType = ServiceStartMode.Automatic
			};

			this.Installers.Add(process);
			this.Installers.Add(service);
			this.Committed += JalneLioPosServiceInstaller_Committed;
		}

		/// <summary>
		/// Starts the newly installed service right after installation commits, using the same name
		/// the installer registered.
		/// </summary>
		static void JalneLioPosServiceInstaller_Committed(object sender, System.Configuration.Install.InstallEventArgs e)
		{
			var controller = new ServiceController(ServiceName);
			controller.Start();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
