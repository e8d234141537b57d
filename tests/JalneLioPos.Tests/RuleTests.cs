/*
 * Exercises the POS rules through the shared PosFixture: settings refusals, promo-code pool
 * handling, background order updates, card binding when offline, monitoring-event retention,
 * error-statistics throttling, upgrade-script bookkeeping and receipt footer text. Tests that
 * change shared database state undo it in finally blocks. WithInactive switches an activity flag
 * back on, and the pool test refills the pool, so later tests in the "pos" collection see the
 * usual state. Tests that need a missing or silent server swap the address through f.WithServer
 * for the length of one lambda.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using jalneLio.Common.Bonus.Helpers;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Common.Domain.DAL;
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Common.Hibernate.DBManagement;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Extensions;
using jalneLio.Pos.PeriodicalTasks;
using jalneLio.Pos.PeriodicalTasks.Replication;
using jalneLio.Service.Contracts.Front.Data;
using jalneLio.Service.Contracts.Front.Exceptions;
using Alrilix.Common.Currency;
using Service.Localization.Strings.Services.JalneLio.Common.Bonus;
using Xunit;

namespace jalneLio.Pos.Tests
{
	/// <summary>
	/// The rules, branches and error paths that the jobs rest on.
	/// </summary>
	[Collection("pos")]
	public class RuleTests
	{
		/// <summary>
		/// Collection fixture shared by every test in the "pos" collection, so anything changed
		/// through it stays changed for later tests unless restored.
		/// </summary>
		private readonly PosFixture f;

		public RuleTests(PosFixture fixture)
		{
			f = fixture;
		}

		/// <summary>
		/// Clears IsOrganizationActive when organization is true, otherwise IsActive, on the
		/// singleton PosBonusSettings in its own transaction. It then runs body and afterwards sets
		/// the flag to true even if body throws, so the flag ends active whatever it was before.
		/// </summary>
		private void WithInactive(bool organization, Action body)
		{
			Action<bool> set = active => f.Db.RunTransacted(s =>
			{
				var settings = s.GetSingleton<PosBonusSettings>();
				if (organization)
				{
					settings.IsOrganizationActive = active;
				}
				else
				{
					settings.IsActive = active;
				}
			});
			set(false);
			try
			{
				body();
			}
			finally
			{
				set(true);
			}
		}

		/// <summary>
		/// Passes only when call throws JalneLioException with Reason JalneLioNotActive; any other
		/// exception type or reason fails the test.
		/// </summary>
		private static void AssertNotActive(Action call)
		{
			Assert.Equal(JalneLioFaultReason.JalneLioNotActive, Assert.Throws<JalneLioException>(call).Detail.Reason);
		}

		[Fact]
		public void UpdateSettingsRefusesAnOrganizationChangeAndNoSettings()
		{
			Assert.Throws<JalneLioException>(() => f.Config.UpdateSettings(PosFixture.Settings(PosFixture.Server, "org-2")));
			Assert.Throws<ArgumentNullException>(() => f.Config.UpdateSettings(null));
			Assert.Equal(PosFixture.Org, f.Read(s => s.GetSingleton<PosSettings>()).OrganizationId);
		}

		[Fact]
		public void PromoCodeRequestIsRefusedForAnInactiveOrganizationAndFailsOnAnEmptyPool()
		{
			var order = PosFixture.Order();
			WithInactive(true, () => AssertNotActive(() => f.Front.RequestPromoCodeForOrder(order)));

			// Empties the pool with raw SQL; the finally block refills it by running the pool job
			// with CodesBatchSize set to PoolSize.
			f.Db.ExecuteNativeUpdate("DELETE FROM AvailablePromoCode");
			try
			{
				Assert.Equal("Promocodes pool is empty.", Assert.Throws<InvalidOperationException>(() => f.Front.RequestPromoCodeForOrder(order)).Message);
				// A refused request must leave no PosOrderInfo behind for the order.
				Assert.Null(f.Read(s => Repositories.PosOrderInfo.GetByOrderIdIfExists(s, order.OrderId)));
			}
			finally
			{
				f.RunJob<RequestPromoCodesPoolJob>(("CodesBatchSize", PosFixture.PoolSize.ToString()));
			}
		}

		[Fact]
		public void SplitOrdersTakeTheParentsCodeOrElseASiblingsCode()
		{
			var pool = f.Count<AvailablePromoCode>();
			var parent = PosFixture.Order();
			var code = f.Front.RequestPromoCodeForOrder(parent).PromoCode;
			// An order carrying the parent's OrderId gets the parent's code instead of drawing a
			// new one.
			Assert.Equal(code, f.Front.RequestPromoCodeForOrder(PosFixture.Order(300, parent.OrderId)).PromoCode);

			// This parent id never requested a code, so the first sibling draws one and the second
			// reuses it.
			var absentParent = Guid.NewGuid().ToString();
			var first = f.Front.RequestPromoCodeForOrder(PosFixture.Order(400, absentParent)).PromoCode;
			Assert.Equal(first, f.Front.RequestPromoCodeForOrder(PosFixture.Order(500, absentParent)).PromoCode);
			// Four requests draw only two codes: one for the parent and one shared by the siblings
			// of the absent parent.
			Assert.Equal(pool - 2, f.Count<AvailablePromoCode>());
		}

		[Fact]
		public void BackgroundOrderUpdateRefusesASecondOneWhileTheFirstIsInFlight()
		{
			// Port 0 lets the OS choose a free port; the listener accepts connections but never
			// answers, so the background update hangs.
			var hanging = new TcpListener(IPAddress.Loopback, 0);
			hanging.Start();
			try
			{
				f.WithServer($"http://127.0.0.1:{((IPEndPoint)hanging.LocalEndpoint).Port}/", () =>
				{
					// UpdateOrder returns null at once and carries on in the background.
					Assert.Null(f.Front.UpdateOrder(PosFixture.Order()));
					var accepted = hanging.AcceptTcpClientAsync();
					// Waiting for the accepted connection proves the first update is in flight
					// before the second call is made.
					Assert.True(accepted.Wait(20000), "the background update did not call");
					using (accepted.Result)
					{
						Assert.Contains("already in progress", Assert.Throws<JalneLioException>(() => f.Front.UpdateOrder(PosFixture.Order())).Message);
					}
				});
			}
			finally
			{
				// Stopping the listener drops the hung call, so the background update fails and
				// logs "UpdateOrderAsync fail".
				hanging.Stop();
			}

			f.WaitForBackgroundUpdate();
			Assert.True(f.Logged("UpdateOrderAsync fail"));
		}

		[Fact]
		public void AddBonusBindsTheCardLocallyOnlyWhenTheServerCannotBeReached()
		{
			Func<JalneLioExternalIdType, JalneLioRequestInfo> request = type =>
				new JalneLioRequestInfo { OrderId = Guid.NewGuid().ToString(), CardExternalId = "1000000002", CardExternalIdType = type };
			Func<JalneLioRequestInfo, PosOrderToExternalUserIdBinding> binding = r => f.Read(s => s.Get<PosOrderToExternalUserIdBinding>(Guid.Parse(r.OrderId)));
			var rfid = request(JalneLioExternalIdType.RfidCard);
			var magnet = request(JalneLioExternalIdType.MagnetCard);
			// No CardExternalIdType is set, and the server does not know this card.
			var unknown = new JalneLioRequestInfo { OrderId = Guid.NewGuid().ToString(), CardExternalId = "nobody" };

			// With the host unreachable AddBonus throws, yet both cards are still bound locally.
			f.WithServer(PosFixture.UnusedHost(), () =>
			{
				Assert.ThrowsAny<Exception>(() => f.Front.AddBonus(rfid));
				Assert.ThrowsAny<Exception>(() => f.Front.AddBonus(magnet));
			});
			Assert.Throws<FaultException<JalneLioServiceFault>>(() => f.Front.AddBonus(unknown));

			Assert.Equal("1000000002 RfidCard", binding(rfid).ExternalUserId + " " + binding(rfid).ExternalIdType);
			// A MagnetCard request is stored with type ClientQrCode, while an RfidCard keeps its
			// type.
			Assert.Equal(PosJalneLioExternalIdType.ClientQrCode, binding(magnet).ExternalIdType);
			Assert.Null(binding(unknown));
		}

		[Fact]
		public void FrontAndDeliverySettingsAreRefusedWhenInactiveOrWithoutOrganization()
		{
			// Only IsActive is cleared here, unlike the organization flag in the pool test.
			WithInactive(false, () =>
			{
				AssertNotActive(() => f.Front.GetFrontSettings(PosFixture.Org));
				AssertNotActive(() => f.Front.GetDeliverySettings(PosFixture.Org));
			});
			Assert.Throws<ArgumentNullException>(() => f.Front.GetFrontSettings(null));
			Assert.Throws<ArgumentNullException>(() => f.Front.GetDeliverySettings(null));
		}

		[Fact]
		public void MonitoringEventsStayStoredWhenTheServerCannotBeReached()
		{
			f.Front.LogEvents(new[] { new PosEvent { EventType = "Print", EventSource = "front" } });
			var stored = f.Count<EventData>();

			f.WithServer(PosFixture.UnusedHost(), () => Assert.ThrowsAny<Exception>(() => f.RunJob<SendMonitoringEventsJob>()));

			Assert.Equal(stored, f.Count<EventData>());
		}

		[Fact]
		public void AnErrorTypeIsRecordedOnceInSixHours()
		{
			// A unique id keeps matches to this test's own errors.
			var nobody = "nobody-" + Guid.NewGuid();
			// Runs the job first so statistics counted before this test are already sent.
			f.RunJob<StatisticsReplicationJob>();
			Assert.Throws<FaultException<JalneLioServiceFault>>(() => f.Front.ActivateExternalId(nobody));
			Assert.Throws<FaultException<JalneLioServiceFault>>(() => f.Front.ActivateExternalId(nobody));

			f.RunJob<StatisticsReplicationJob>();

			var upload = f.StandInLog().Split('\n').Last(l => l.Contains("UploadStatistics"));
			// Two identical failures appear only once in the last UploadStatistics line.
			Assert.Single(Regex.Matches(upload, Regex.Escape(nobody)).Cast<Match>());
		}

		/// <summary>
		/// Counts every hook call, so one full run (before and after the schema update) adds 2.
		/// </summary>
		private sealed class Script : IUpgradeScript
		{
			public int Runs;

			public string Code { get; set; }

			public void UpgradeBeforeSchemaUpdated(ISessionManager sessionManager)
			{
				Runs++;
			}

			public void UpgradeAfterSchemaUpdated(ISessionManager sessionManager)
			{
				Runs++;
			}
		}

		private sealed class Registry : IUpgradesRegistry
		{
			public IUpgradeScript[] UpgradeScripts { get; set; }

			public IUpgradeScript[] AlwaysRunnableUpgradeScripts { get; set; }
		}

		[Fact]
		public void FreshDatabaseMarksUpgradeScriptsWithoutRunningThemAndLaterRunsOnlyNewOnes()
		{
			// Gives each run a fresh, uniquely named database.
			var connectionString = PosFixture.DbConfig["db.connection_string"].Replace("jalneLioPos_Tests", "jalneLioPos_Upgrades" + Guid.NewGuid().ToString("N"));
			var old = new Script { Code = "Old" };
			var always = new Script { Code = "Always" };
			var added = new Script { Code = "Added" };
			PosFixture.Upgrade(connectionString, new Registry { UpgradeScripts = new[] { old }, AlwaysRunnableUpgradeScripts = new[] { always } });
			PosFixture.Upgrade(connectionString, new Registry { UpgradeScripts = new[] { old, added }, AlwaysRunnableUpgradeScripts = new[] { always } });

			// After both upgrades Old never ran, while Always and Added each reached two hook
			// calls.
			Assert.Equal(new[] { 0, 2, 2 }, new[] { old.Runs, always.Runs, added.Runs });
			var db = new HibernateSessionManager(PosFixture.SessionFactoryPath, connectionString, 60, false);
			// The single DBVersion row lists Old too, although it never ran.
			var executed = db.CallTransacted(s => s.QueryOver<DBVersion>().List().Single().ExecutedScripts.OrderBy(c => c).ToArray());
			Assert.Equal(new[] { "Added", "Always", "Old" }, executed);
		}

		[Fact]
		public void ReceiptFooterNamesAnUnnamedGuestAndStatesTheCodeLifetime()
		{
			// Base rank starts at 0 with 5%, Gold at 5000 with 10%.
			var thresholds = new PosBonusThresholdSettings
			{
				FooterForUnknownUser = "{PromoCode}",
				FooterForKnownUser = "{UserName}: closed",
				BillFooterForKnownUser = "{UserName}: open",
				FooterForKnownUserWithMaxRank = "{UserName}: top",
				Items = new List<PosBonusThresholdSettingsItem>
				{
					new PosBonusThresholdSettingsItem { Name = "Base", Threshold = 0, BonusRatio = 0.05m },
					new PosBonusThresholdSettingsItem { Name = "Gold", Threshold = 5000, BonusRatio = 0.1m }
				}
			};
			var bonusSettings = new PosBonusSettings { Name = "Cafe", FrontSettings = new jalneLio.Common.Bonus.Interfaces.FrontSettings { NotActivatedCodeTtlInMinutes = 90 } };
			// Builds the footer for one order: bound picks the known-user footers, ordersSum
			// becomes FullOrdersSum and closed sets CloseTime. The function returns the text of
			// each child element of the cheque.
			Func<bool, decimal, DateTimeOffset?, DateTime?, bool, string[]> footer = (bound, ordersSum, closed, registered, testOrganization) =>
			{
				var order = new PosOrderInfo { PromoCode = "CODE1", FullSum = 1000, CloseTime = closed };
				var helper = new BonusThresholdSettingsHelper(thresholds, order, bonusSettings, bound, "Cafe", TimeZoneInfo.Local,
					JalneLioCurrencyHelper.DefaultCurrency, new jalneLio.Common.Bonus.Interfaces.ServerDependMacrodefsValues { FullOrdersSum = ordersSum }, null, registered);
				return XElement.Parse(ChequeBuilder.CreateCommentWithFooter(helper, testOrganization).ToChequeText()).Elements().Select(e => e.Value).ToArray();
			};
			var now = DateTime.Now;

			Assert.Equal(new[] { "CODE1" + string.Format(Resources.PromoCodeLifeTimeTextNoRegistrationTime, 90) }, footer(false, 0, null, null, false));
			// With a registration time the lifetime line ends 90 minutes later, e.g. 10:00:00
			// gives "11:30:00".
			Assert.Equal(new[] { "CODE1", string.Format(Resources.PromoCodeLifeTimeText, now.AddMinutes(90).ToString("H:mm:ss dd.MM.yyyy"), 90) }, footer(false, 0, null, now, false));
			Assert.Equal(Resources.DefaultGuestName + ": closed", footer(true, 0, DateTimeOffset.Now, null, false).Single());
			Assert.Equal(Resources.DefaultGuestName + ": open", footer(true, 0, null, null, false).Single());
			// A sum of 6000 reaches Gold, the top rank, so the max-rank footer is printed.
			Assert.Equal(Resources.DefaultGuestName + ": top", footer(true, 6000, DateTimeOffset.Now, null, false).Single());
			Assert.Contains(Resources.BraratroBizIsTestOrganizationFooter, footer(true, 0, null, null, true).Last());
			// Empty rank-reset info turns {RankExpiredDate} into an empty string.
			Assert.Equal(string.Empty, TemplateMacrodefsHelper.ApplyTemplateMacroDefs("{RankExpiredDate}", "Cafe", jalneLio.Common.Bonus.Interfaces.BonusRankResetInfo.Empty, "Base"));

			// The comment and the footer of one order print the same bonus sum.
			thresholds.Items[0].CommentText = "{BonusSum}";
			thresholds.FooterForUnknownUser = "{BonusSum}";
			var texts = footer(false, 0, null, null, false);
			// Both the comment and the footer are printed, and they match.
			Assert.Equal(2, texts.Length);
			Assert.Equal(texts[0], texts[1]);

			// A guest below the lowest threshold holds the first rank, below the top one.
			thresholds.Items[0].Threshold = 1000;
			Assert.Equal(Resources.DefaultGuestName + ": closed", footer(true, 0, DateTimeOffset.Now, null, false).Last());
		}
	}
}
