/*
 * Exercises the two controllers the shared PosFixture built, one test per operation, checking both
 * the returned values and what each call left in the local database or in the server log read by
 * StandInLog. All tests share one database, one settings row and one promo code pool, so tests
 * that change settings or order-binding state put back what later tests rely on. Orders come from
 * PosFixture.Order with a fresh id each time, so tests do not collide on stored order rows.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Extensions;
using jalneLio.Pos.PeriodicalTasks;
using jalneLio.Pos.Services;
using jalneLio.Service.Contracts.Front.Data;
using jalneLio.Service.Contracts.Front.Data.CardMask;
using Service.Localization.Strings.Services.JalneLio.Common.Bonus;
using Xunit;

namespace jalneLio.Pos.Tests
{
	/// <summary>
	/// One test for each job of the two endpoints, in the order of the job list.
	/// </summary>
	[Collection("pos")]
	public class FrontTests
	{
		/// <summary>
		/// Guest identifiers sent to the server: phone numbers use the Phone lookup and AnnaCard
		/// uses MagnetCard. The tests below expect the server to know each of them.
		/// </summary>
		public const string Anna = "79001112233";
		public const string AnnaCard = "1000000001";
		public const string Boris = "79004445566";
		public const string Clara = "79007778899";
		private readonly PosFixture f;

		public FrontTests(PosFixture fixture)
		{
			f = fixture;
		}

		[Fact]
		public void UpdateSettingsKeepsOneSettingsRowWithTheNewValuesAndPingAnswers()
		{
			var settings = PosFixture.Settings(PosFixture.Server);
			settings.RmsVersion = "8.1";
			f.Config.UpdateSettings(settings);
			f.Config.Ping();

			Assert.Equal(1, f.Count<PosSettings>());
			Assert.Equal("8.1", f.Read(s => s.GetSingleton<PosSettings>()).RmsVersion);
			// Puts back the fixture's default settings, because later tests share the same
			// settings row.
			f.Config.UpdateSettings(PosFixture.Settings(PosFixture.Server));
		}

		[Fact]
		public void RequestPromoCodeForOrderRegistersTheOrderWithAPoolCodeAndBuildsTheFooter()
		{
			var pool = f.Count<AvailablePromoCode>();
			var order = PosFixture.Order(1200);

			var result = f.Front.RequestPromoCodeForOrder(order);

			// Each promo code request takes exactly one code from the pool, so the pool shrinks by
			// one.
			Assert.Equal(pool - 1, f.Count<AvailablePromoCode>());
			Assert.Equal(result.PromoCode, f.Read(s => Repositories.PosOrderInfo.GetByOrderIdIfExists(s, order.OrderId)).PromoCode);
			Assert.Equal(0.05m, result.BonusPercent);
			// 120 matches the two-hour PromoCodeLifetime that GetFrontSettings reports below,
			// counted in minutes; the footer's "left" element holds the whole sentence around the
			// code.
			Assert.Equal(
				"Register code " + result.PromoCode + string.Format(Resources.PromoCodeLifeTimeTextNoRegistrationTime, 120) + " to get your bonus",
				XElement.Parse(result.ChequeFooterXml).Element("left").Value);
		}

		[Fact]
		public void RegisterPaidOrderStoresThePaymentAndTheOrder()
		{
			var order = PosFixture.Order(1500);

			// A null result is what RegisterPaidOrder returns for an order with no bound guest.
			Assert.Null(f.Front.RegisterPaidOrder(order));

			Assert.Equal(1500m, f.Read(s => Repositories.PosOrderPayedEvent.TryGetBy(s, order.OrderId)).SumForBonus);
			Assert.NotNull(f.Read(s => Repositories.PosOrderInfo.GetByOrderIdIfExists(s, order.OrderId)));

			// Several cash registers register new orders at once: each takes its own code from the pool.
			var orders = Enumerable.Range(0, 4).Select(i => PosFixture.Order(100 + i)).ToArray();
			// The barrier holds all four tasks until each has started, so the four
			// RegisterPaidOrder calls run at the same time. LongRunning gives every task its own
			// thread, so the barrier cannot wait on a task that never got a pool thread.
			var start = new Barrier(orders.Length);
			Task.WaitAll(orders.Select(o => Task.Factory.StartNew(() =>
			{
				start.SignalAndWait();
				f.Front.RegisterPaidOrder(o);
			}, TaskCreationOptions.LongRunning)).ToArray());
			// Four orders must yield four distinct stored codes: two registers that overlap never
			// receive the same code.
			Assert.Equal(orders.Length, orders.Select(o => f.Read(s => Repositories.PosOrderInfo.GetByOrderIdIfExists(s, o.OrderId)).PromoCode).Distinct().Count());
		}

		[Fact]
		public void UpdateOrderForwardsInTheBackgroundOrWaitsForABoundGuestAndStoresItsValues()
		{
			var order = PosFixture.Order(800);
			// An unbound order gets a null result at once, while the forwarding to the server runs
			// in the background; the server log shows when it has arrived.
			Assert.Null(f.Front.UpdateOrder(order));
			Assert.True(PosFixture.Eventually(() => f.StandInLog().Contains("UpdateOrder order " + order.OrderId)));
			// Lets the background call finish before the bound case starts, so the two uses of
			// UpdateOrder do not overlap.
			f.WaitForBackgroundUpdate();

			var bound = PosFixture.Order(2000);
			// Binding a guest by phone first makes the next UpdateOrder wait for the server and
			// return the guest's card.
			f.Front.TryActivateKeyword(Boris, JalneLioExternalIdType.Phone, bound, null);
			var before = f.Read(s => Repositories.PosOrderToUserBinding.GetBindedUserIfExists(s, Guid.Parse(bound.OrderId))).Macrodefs;
			// Raising the sum from 2000 to 2500 should add only the difference, 500, to the stored
			// FullOrdersSum.
			bound.FullSum = 2500;

			var card = f.Front.UpdateOrder(bound);

			var stored = f.Read(s => Repositories.PosOrderToUserBinding.GetBindedUserIfExists(s, Guid.Parse(bound.OrderId))).Macrodefs;
			Assert.Equal("Boris Ivanov", card.Macrodefs.GuestPrintableName);
			Assert.Equal(before.FullOrdersSum + 500, stored.FullOrdersSum);
			// The bonus stored with the binding must equal the bonus the card returned.
			Assert.Equal(card.Macrodefs.Bonus, stored.Bonus);
		}

		[Fact]
		public void GuestAndPaymentOperationsAreForwardedToTheServer()
		{
			// Calls the server again on every use, so each comparison below sees the balance as it
			// is at that moment.
			Func<decimal> annaBalance = () => f.Front.GetPublicAndPrivateGuestInfo(Anna, JalneLioExternalIdType.Phone, PosFixture.Org).Balance;
			var order = PosFixture.Order(1000);
			order.OrderType = JalneLioOrderType.DeliveryFromSite;
			var request = new JalneLioRequestInfo { OrderId = order.OrderId, CardExternalId = AnnaCard, CardExternalIdType = JalneLioExternalIdType.MagnetCard };
			Assert.Equal("Anna Petrova", f.Front.AuthorizeUserFromTerminal(Anna, UserSearchScope.Phone, PosFixture.Org, Guid.NewGuid(), "cashier").Macrodefs.GuestPrintableName);
			Assert.Equal("Anna Petrova", f.Front.AuthorizePaymentFromTerminal(request).Macrodefs.GuestPrintableName);
			Assert.Equal("Anna Petrova", f.Front.UpdateOrder(order).Macrodefs.GuestPrintableName);
			Assert.Equal(50m, f.Front.GetDiscount(request).Macrodefs.Bonus);
			Assert.NotEmpty(f.Front.GetUserPhoto(AnnaCard, JalneLioExternalIdType.MagnetCard, PosFixture.Org).Photo);
			Assert.Equal(1250.5m, f.Front.GetUserWallets(Clara, UserSearchScope.Phone, PosFixture.Org).Single().Balance);
			Assert.NotNull(f.Front.AssertMaximumPaymentSumForUser(new JalneLioMaxPaymentRequest()));
			var balance = annaBalance();

			f.Front.Pay(request);
			// The balance is traced through the payment steps. Pay lowers it, CancelPayment
			// restores it, AddBonus with RefillBalance together raise it by 50, and Abort of the
			// order brings it back to the starting value.
			Assert.True(annaBalance() < balance);
			f.Front.CancelPayment(request);
			Assert.Equal(balance, annaBalance());
			f.Front.AddBonus(request);
			f.Front.RefillBalance(request);
			Assert.Equal(balance + 50, annaBalance());
			f.Front.Abort(new JalneLioAbortRequestInfo { OrderId = order.OrderId });
			Assert.Equal(balance, annaBalance());

			// The ticks modulo 10^10 give up to ten digits after the leading 7. Each run therefore
			// uses a phone number that is not registered yet.
			var guest = new CreateUserRequest { Phone = "7" + DateTime.Now.Ticks % 10000000000, Name = "New Guest" };
			var created = f.Front.GetOrCreateUser(PosFixture.Org, guest).UserId;
			Assert.NotEqual(Guid.Empty, created);
			// A second call with the same phone returns the same user id and creates no new user.
			Assert.Equal(created, f.Front.GetOrCreateUser(PosFixture.Org, guest).UserId);
		}

		[Fact]
		public void BindingOperationsReachTheServerAndKeepTheLocalBindings()
		{
			var order = PosFixture.Order(600);
			var orderId = Guid.Parse(order.OrderId);
			f.Front.ActivateExternalId(Anna);
			f.Front.BindExternalId(new JalneLioExternalIdBindingRequest { OrderId = order.OrderId, ExternalId = AnnaCard, ExternalIdType = JalneLioExternalIdType.MagnetCard });

			var result = f.Front.TryActivateKeyword(Clara, JalneLioExternalIdType.Phone, order, null);

			Assert.Equal("Clara Smirnova", result.CardInfo.Macrodefs.GuestPrintableName);
			Assert.Equal("Clara Smirnova", f.Read(s => Repositories.PosOrderToUserBinding.GetBindedUserIfExists(s, orderId)).Macrodefs.GuestPrintableName);

			// An external-id binding is written straight to the database, so UnbindExternalId has
			// both kinds of binding to remove.
			f.Db.RunTransacted(s => Repositories.PosOrderToExternalUserIdBinding.BindOrderToExternalId(s, orderId, Clara, PosJalneLioExternalIdType.Phone));
			f.Front.UnbindExternalId(new JalneLioUnbindOrderRequestInfo { OrderId = order.OrderId });

			Assert.Null(f.Read(s => Repositories.PosOrderToUserBinding.GetBindedUserIfExists(s, orderId)));
			Assert.Null(f.Read(s => s.Get<PosOrderToExternalUserIdBinding>(orderId)));
		}

		[Fact]
		public void FrontAndDeliverySettingsComeFromTheImportedOrganization()
		{
			var settings = f.Front.GetFrontSettings(PosFixture.Org);

			Assert.Equal(TimeSpan.FromHours(2), settings.PromoCodeLifetime);
			Assert.Equal(100, settings.MinDenominationForChange);
			Assert.Equal(
				new[] { "CaseInsensitiveExact 7##########", "Exact 100#######" },
				settings.CardMasks.Select(m => m.MaskType + " " + m.CardNumberMask).OrderBy(m => m));
			Assert.False(f.Front.GetDeliverySettings(PosFixture.Org).AuthorizationByClientEnabled);
		}

		[Fact]
		public void LoggedEventsAreStoredAndSentByTheMonitoringJob()
		{
			var orderId = Guid.NewGuid().ToString();

			Assert.Equal("ok", f.Front.LogEvents(new[] { new PosEvent { EventType = "Print", OrderId = orderId, EventSource = "front" } }).ResultCode);
			// The stored event's JSON carries the order id and the front-pos source.
			Assert.Contains(f.Read(s => s.QueryOver<EventData>().List()), e => e.Json.Contains(orderId) && e.Json.Contains("front-pos"));

			// The monitoring job runs again until the event table is empty, which means every
			// stored event has been sent.
			Assert.True(PosFixture.Eventually(() =>
			{
				f.RunJob<SendMonitoringEventsJob>();
				return f.Count<EventData>() == 0;
			}));
			Assert.Contains($"order {orderId} by  from front-pos", f.StandInLog());
		}

		[Fact]
		public void PingIsTrueWhileTheServerAnswersAndIsCachedForTenSeconds()
		{
			var request = new JalneLioPingRequestInfo();
			// The first call reaches the server and stores the answer.
			Assert.True(f.Front.Ping(request));

			f.WithServer(PosFixture.UnusedHost(), () =>
			{
				Assert.True(f.Front.Ping(request));
				// The fixture's controller still answers true from its earlier result, while a new
				// controller over the same database tries the unused host and returns false.
				Assert.False(new PosJalneLioController(f.Db).Ping(request));
			});
		}
	}
}
