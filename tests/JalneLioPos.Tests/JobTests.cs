/*
 * Runs each replication and housekeeping job on demand through PosFixture.RunJob against the
 * shared database. Each test then checks the rows the job left behind, or the lines it wrote to
 * the server log or to the log files. Some tests first drain or empty a table, so the earlier
 * state of the shared database does not matter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Extensions;
using jalneLio.Pos.PeriodicalTasks;
using jalneLio.Pos.PeriodicalTasks.Replication;
using Xunit;

namespace jalneLio.Pos.Tests
{
	/// <summary>
	/// The replication and housekeeping jobs, each run through BaseJobFactory.
	/// </summary>
	[Collection("pos")]
	public class JobTests
	{
		private readonly PosFixture f;

		public JobTests(PosFixture fixture)
		{
			f = fixture;
		}

		/// <summary>
		/// Sets the stored organization name. With forgetRevision it also sets ImportedRevision to
		/// -1, so the next import takes any package as new.
		/// </summary>
		private void SetOrganizationName(string name, bool forgetRevision = false)
		{
			f.Db.RunTransacted(s =>
			{
				s.GetSingleton<PosBonusSettings>().Name = name;
				if (forgetRevision)
				{
					s.GetSingleton<DBVersion>().ImportedRevision = -1;
				}
			});
		}

		[Fact]
		public void ImportNomenclatureJobAppliesANewPackageAndSkipsAnUnchangedOne()
		{
			SetOrganizationName("Local", forgetRevision: true);
			f.RunJob<ImportNomenclatureJob>();
			// The applied package overwrites the local name and sets a positive revision.
			Assert.Equal("Stand-in Cafe", f.Read(s => s.GetSingleton<PosBonusSettings>()).Name);
			Assert.True(f.Read(s => s.GetSingleton<DBVersion>()).ImportedRevision > 0);
			Assert.Equal(new[] { "Base", "Silver", "Gold" }, f.Read(s => s.GetSingleton<PosBonusThresholdSettings>().Items.Select(i => i.Name).ToArray()));

			SetOrganizationName("Local");
			f.RunJob<ImportNomenclatureJob>();
			// With the revision unchanged the package is skipped, so the local name stays.
			Assert.Equal("Local", f.Read(s => s.GetSingleton<PosBonusSettings>()).Name);
			// Puts the imported name back for later tests.
			SetOrganizationName("Stand-in Cafe");
		}

		/// <summary>
		/// True when no unsent orders, no payment events and no external-id bindings are waiting to
		/// be exported.
		/// </summary>
		private bool NothingToExport()
		{
			return f.Read(s => s.QueryOver<PosOrderInfo>().Where(o => !o.IsSent).RowCount()) == 0
				&& f.Count<PosOrderPayedEvent>() == 0
				&& f.Count<PosOrderToExternalUserIdBinding>() == 0;
		}

		[Fact]
		public void ExportEventsJobSendsOrdersThenPaymentsWithinItsBudget()
		{
			// Runs the job until earlier tests' leftovers are gone, so the counts below cover only
			// these three orders.
			Assert.True(PosFixture.Eventually(() =>
			{
				f.RunJob<ExportEventsJob>();
				return NothingToExport();
			}));
			var orders = new[] { PosFixture.Order(100), PosFixture.Order(200), PosFixture.Order(300) };
			foreach (var order in orders)
			{
				f.Front.RegisterPaidOrder(order);
			}

			f.RunJob<ExportEventsJob>();

			Assert.All(orders, o => Assert.True(f.Read(s => Repositories.PosOrderInfo.GetByOrderIdIfExists(s, o.OrderId)).IsSent));
			// One run marks all three orders sent but removes only the first payment, leaving two.
			Assert.Equal(2, f.Count<PosOrderPayedEvent>());
			Assert.Null(f.Read(s => Repositories.PosOrderPayedEvent.TryGetBy(s, orders[0].OrderId)));
			f.RunJob<ExportEventsJob>();
			Assert.True(NothingToExport());
			// The second run sends both remaining payments in one call, with the second order's
			// payment first.
			Assert.Contains($"paid 2 [{orders[1].OrderId} sum 200", f.StandInLog());
		}

		[Fact]
		public void RequestPromoCodesPoolJobFillsTheEmptyPoolOnce()
		{
			// Emptying the pool makes the first run request a full batch.
			f.Db.ExecuteNativeUpdate("DELETE FROM AvailablePromoCode");

			f.RunJob<RequestPromoCodesPoolJob>(("CodesBatchSize", PosFixture.PoolSize.ToString()));
			f.RunJob<RequestPromoCodesPoolJob>(("CodesBatchSize", PosFixture.PoolSize.ToString()));

			var codes = f.Read(s => s.QueryOver<AvailablePromoCode>().List().Select(c => c.Code).ToList());
			// After both runs the pool holds exactly PoolSize codes with none repeated, and every
			// pool request is marked processed.
			Assert.Equal(PosFixture.PoolSize, codes.Distinct().Count());
			Assert.Equal(0, f.Read(s => s.QueryOver<PromoCodesRequest>().Where(r => !r.IsProcessed).RowCount()));
		}

		[Fact]
		public void StatisticsReplicationJobUploadsTheNamedCalls()
		{
			// The first run uploads the statistics gathered so far, so the next upload covers the
			// ActivateExternalId call.
			f.RunJob<StatisticsReplicationJob>();
			f.Front.ActivateExternalId(FrontTests.Anna);

			f.RunJob<StatisticsReplicationJob>();

			// Takes the latest upload line in the server log.
			var upload = f.StandInLog().Split('\n').Last(l => l.Contains("UploadStatistics"));
			Assert.Matches(@"calls \[.*ActivateExternalId \d+ ms", upload);
			// The uploaded statistics, errors included, describe themselves as a WCF service does.
			new XsdDataContractExporter().Export(typeof(jalneLio.Service.Contracts.Replication.Data.PosStatistics));
		}

		[Fact]
		public void ClearExpiredDataJobDeletesOldSentOrdersOldBindingsAndProcessedRequests()
		{
			// Builds an order that is already sent, with one item, and with the given registration
			// time.
			Func<DateTime, PosOrderInfo> order = registered => new PosOrderInfo
			{
				OrderId = Guid.NewGuid().ToString(),
				WhenRegistered = registered,
				OpenTime = DateTimeOffset.Now,
				IsSent = true,
				Items = new List<PosOrderItem> { new PosOrderItem { Id = Guid.NewGuid(), ProductCode = "p1" } }
			};
			var old = order(DateTime.Now.AddDays(-4));
			// The two orders fall on either side of the age limit: one is 4 days old, the other 2.
			var recent = order(DateTime.Now.AddDays(-2));
			var binding = new PosOrderToUserBinding { Id = Guid.NewGuid(), WhenCreated = DateTime.Now.AddDays(-15), Macrodefs = new PosServerDependMacrodefsValues() };
			f.Db.RunTransacted(s =>
			{
				s.Save(old);
				s.Save(recent);
				s.Save(binding);
				s.Save(new PromoCodesRequest { IsProcessed = true, Size = 1, WhenCreated = DateTime.Now });
			});

			f.RunJob<ClearExpiredDataJob>();

			Assert.Null(f.Read(s => s.Get<PosOrderInfo>(old.Id)));
			// The old order's items are deleted with it.
			Assert.Equal(0, f.Read(s => Convert.ToInt32(s.CreateSQLQuery("SELECT COUNT(*) FROM PosOrderItem WHERE OrderId = :id").SetParameter("id", old.Id).UniqueResult())));
			Assert.NotNull(f.Read(s => s.Get<PosOrderInfo>(recent.Id)));
			Assert.Null(f.Read(s => s.Get<PosOrderToUserBinding>(binding.Id)));
			Assert.Equal(0, f.Read(s => s.QueryOver<PromoCodesRequest>().Where(r => r.IsProcessed).RowCount()));
		}

		[Fact]
		public void ClearExpiredPromoCodesDeletesCodesOlderThanTwoDays()
		{
			// The two codes sit at 49 and 47 hours, one on each side of the 48-hour limit.
			var old = new AvailablePromoCode { Code = "old", WhenRegistered = DateTime.Now.AddHours(-49) };
			var recent = new AvailablePromoCode { Code = "recent", WhenRegistered = DateTime.Now.AddHours(-47) };
			f.Db.RunTransacted(s =>
			{
				s.Save(old);
				s.Save(recent);
			});

			f.RunJob<ClearExpiredPromoCodes>();

			Assert.Null(f.Read(s => s.Get<AvailablePromoCode>(old.Id)));
			Assert.NotNull(f.Read(s => s.Get<AvailablePromoCode>(recent.Id)));
		}

		[Fact]
		public void LogCompressorJobZipsOldLogsAndKeepsTheCurrentOne()
		{
			var logs = Path.Combine(PosFixture.BaseDir, "Logs");
			// Writing through NLog makes sure the current log file exists.
			NLog.LogManager.GetCurrentClassLogger().Info("current log");
			var old = Path.Combine(logs, "JalneLioPosService.20200101.log");
			File.WriteAllText(old, "old log");

			f.RunJob<LogCompressorJob>();

			Assert.False(File.Exists(old));
			Assert.True(File.Exists(Path.Combine(logs, "JalneLioPosService.log")));
			// The old file is replaced by a zip of the same name that holds one entry named like
			// the file.
			using (var zip = ZipFile.OpenRead(Path.ChangeExtension(old, ".zip")))
			using (var reader = new StreamReader(zip.GetEntry(Path.GetFileName(old)).Open()))
			{
				Assert.Equal("old log", reader.ReadToEnd());
			}
		}

		[Fact]
		public void ComputerInformationLogJobLogsTheMachineAndItsAddresses()
		{
			f.RunJob<ComputerInformationLogJob>();

			// The job's output arrives through Common.Logging and is captured by the fixture's
			// adapter.
			Assert.True(f.Logged($"ComputerName:{Environment.MachineName}, IpAddresses:"));
			Assert.False(f.Logged("Cannot get ip addresses"));
		}
	}
}
