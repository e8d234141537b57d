// Stand-in for the central loyalty server for local runs/tests: guests, orders bound to them and the
// front operations that the POS service forwards, answered from the requests and this in-memory state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using jalneLio.Service.Contracts.Front;
using jalneLio.Service.Contracts.Front.Data;
using jalneLio.Service.Contracts.Front.Data.Guests;
using jalneLio.Service.Contracts.Front.Data.PromoActions;
using jalneLio.Service.Contracts.Front.Exceptions;
using jalneLio.Service.Contracts.Replication;
using jalneLio.Service.Contracts.Replication.Data;

namespace LoyaltyServerStandIn
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
	public partial class LoyaltyServer : IJalneLioService, IPingService, IJalneLioReplicationService
	{
		private class OrderState
		{
			public decimal Sum;
			public Guest Guest;
			public decimal Paid;
			public decimal BonusAdded;
			public decimal Refilled;
			public string PromoCode;
		}

		private readonly object sync = new object();
		private readonly StandInData data;
		private readonly Dictionary<string, Guest> guests = new Dictionary<string, Guest>();
		private readonly Dictionary<string, OrderState> orders = new Dictionary<string, OrderState>();
		private readonly HashSet<string> issuedCodes = new HashSet<string>();
		private readonly Random random = new Random();
		private long revision;

		public LoyaltyServer(StandInData data)
		{
			this.data = data;
			revision = data.Revision;
			data.Guests.ForEach(AddGuest);
		}

		private JalneLioOrganizationReplicationInfo Organization => data.Organization;

		public void Ping()
		{
			Run(() => "Ping", () => { });
		}

		public void ActivateExternalId(string activationCode)
		{
			Guest guest = null;
			Run(() => $"ActivateExternalId {activationCode}: guest {guest?.Id}", () => { guest = Resolve(activationCode); });
		}

		public JalneLioCardInfo AuthorizeUserFromTerminal(string externalId, UserSearchScope userSearchScope, string organizationExternalId, Guid terminalId, string operatorName)
		{
			return Run(() => $"AuthorizeUserFromTerminal {externalId} scope {userSearchScope} org {organizationExternalId} terminal {terminalId} operator {operatorName}", () =>
			{
				CheckOrganization(organizationExternalId);
				return CardInfo(Resolve(externalId), null);
			});
		}

		public JalneLioCardInfo AuthorizePaymentFromTerminal(JalneLioRequestInfo orderInfo)
		{
			return Run(() => $"AuthorizePaymentFromTerminal order {orderInfo.OrderId} card {orderInfo.CardExternalId} ({orderInfo.CardExternalIdType})", () => BindCard(orderInfo));
		}

		public JalneLioCardInfo GetDiscount(JalneLioRequestInfo requestInfo)
		{
			return Run(() => $"GetDiscount order {requestInfo.OrderId} card {requestInfo.CardExternalId} ({requestInfo.CardExternalIdType})", () => BindCard(requestInfo));
		}

		public void BindExternalId(JalneLioExternalIdBindingRequest bindingRequest)
		{
			Run(() => $"BindExternalId order {bindingRequest.OrderId} {bindingRequest.ExternalIdType} {bindingRequest.ExternalId}", () => { Bind(bindingRequest.OrderId, Resolve(bindingRequest.ExternalId)); });
		}

		public void UnbindExternalId(JalneLioUnbindOrderRequestInfo requestInfo)
		{
			Run(() => $"UnbindExternalId order {requestInfo.OrderId}", () =>
			{
				var order = Order(requestInfo.OrderId);
				if (order.Paid > 0)
				{
					throw new JalneLioException($"Order {requestInfo.OrderId} has a payment of {order.Paid}; cancel it first");
				}

				Unbind(order);
			});
		}

		public KeywordActivationResult TryActivateKeyword(string externalId, JalneLioExternalIdType externalIdType, JalneLioOrderInfo orderInfo, string paymentCode)
		{
			return Run(() => $"TryActivateKeyword {externalIdType} {externalId} order {orderInfo.OrderId} sum {orderInfo.FullSum} payCode {paymentCode}", () =>
			{
				var order = Record(orderInfo);
				var guest = Resolve(externalId);
				Bind(orderInfo.OrderId, guest);
				return new KeywordActivationResult { CardInfo = CardInfo(guest, order) };
			});
		}

		public JalneLioCardInfo UpdateOrder(JalneLioOrderInfo orderInfo)
		{
			return Run(() => $"UpdateOrder order {orderInfo.OrderId} number {orderInfo.Number} sum {orderInfo.FullSum} items {orderInfo.Items?.Length ?? 0}", () =>
			{
				var order = Record(orderInfo);
				return order.Guest == null ? null : CardInfo(order.Guest, order);
			});
		}

		public PromoCodeRequestResult RequestPromoCodeForOrder(JalneLioOrderInfo orderInfo)
		{
			return Run(() => $"RequestPromoCodeForOrder order {orderInfo.OrderId} sum {orderInfo.FullSum}", () =>
			{
				var order = Record(orderInfo);
				order.PromoCode = order.PromoCode ?? NewCode();
				var footer = (order.Guest == null ? data.ChequeSettings.FooterForUnknownUser : data.ChequeSettings.FooterForKnownUser) ?? string.Empty;
				var lines = footer.Replace("{PromoCode}", order.PromoCode).Replace("{UserName}", order.Guest?.Name).Split('\n');
				return new PromoCodeRequestResult
				{
					PromoCode = order.PromoCode,
					BonusPercent = (Tier(order.Guest)?.BonusRatio ?? 0) * 100,
					ChequeFooterXml = new XElement("split", lines.Select(line => new XElement("left", line))).ToString(SaveOptions.DisableFormatting)
				};
			});
		}

		public JalneLioOperationResult Pay(JalneLioRequestInfo requestInfo)
		{
			decimal amount = 0;
			Guest guest = null;
			return Run(() => $"Pay order {requestInfo.OrderId} card {requestInfo.CardExternalId} payType {requestInfo.PaymentTypeCode}: paid {amount}, balance {guest?.Balance}", () =>
			{
				guest = Resolve(requestInfo.CardExternalId);
				var order = Bind(requestInfo.OrderId, guest);
				var payable = Math.Round(order.Sum * Organization.MaxPaymentPercent, 2, MidpointRounding.AwayFromZero) - order.Paid;
				amount = Math.Min(payable, guest.Balance);
				if (amount <= 0 || guest.Balance < Organization.MinBalanceForPayment || (amount < payable && !Organization.AllowPartialPayment))
				{
					throw new JalneLioException($"Order {requestInfo.OrderId} can't be paid: payable {payable}, balance {guest.Balance}");
				}

				guest.Balance -= amount;
				order.Paid += amount;
				revision++;
				return new JalneLioOperationResult();
			});
		}

		public void CancelPayment(JalneLioRequestInfo requestInfo)
		{
			decimal refund = 0;
			Run(() => $"CancelPayment order {requestInfo.OrderId} card {requestInfo.CardExternalId}: refunded {refund}", () =>
			{
				var order = Order(requestInfo.OrderId);
				refund = order.Paid;
				Credit(order, order.Paid);
				order.Paid = 0;
				Unbind(order);
			});
		}

		public JalneLioOperationResult Abort(JalneLioAbortRequestInfo requestInfo)
		{
			decimal refund = 0;
			return Run(() => $"Abort order {requestInfo.OrderId}: balance change {refund}", () =>
			{
				var order = Order(requestInfo.OrderId);
				refund = order.Paid - order.BonusAdded - order.Refilled;
				Credit(order, refund);
				order.Paid = order.BonusAdded = order.Refilled = 0;
				Unbind(order);
				return new JalneLioOperationResult();
			});
		}

		public JalneLioOperationResult RefillBalance(JalneLioRequestInfo requestInfo)
		{
			decimal amount = 0;
			return Run(() => $"RefillBalance order {requestInfo.OrderId} card {requestInfo.CardExternalId}: refilled {amount}", () =>
			{
				var order = Bind(requestInfo.OrderId, Resolve(requestInfo.CardExternalId));
				var step = Organization.FrontSettings?.MinDenominationForChange ?? 0;
				amount = (step > 0 ? Math.Ceiling(order.Sum / step) * step - order.Sum : 0) - order.Refilled;
				order.Refilled += amount;
				Credit(order, amount);
				return new JalneLioOperationResult();
			});
		}

		public JalneLioOperationResult AddBonus(JalneLioRequestInfo requestInfo)
		{
			decimal amount = 0;
			return Run(() => $"AddBonus order {requestInfo.OrderId} card {requestInfo.CardExternalId}: added {amount}", () =>
			{
				var order = Bind(requestInfo.OrderId, Resolve(requestInfo.CardExternalId));
				amount = OrderBonus(order) - order.BonusAdded;
				order.BonusAdded += amount;
				Credit(order, amount);
				return new JalneLioOperationResult();
			});
		}

		public JalneLioUserPhoto GetUserPhoto(string externalId, JalneLioExternalIdType externalIdType, string organizationExternalId)
		{
			return Run(() => $"GetUserPhoto {externalIdType} {externalId} org {organizationExternalId}", () =>
			{
				CheckOrganization(organizationExternalId);
				var guest = Resolve(externalId);
				return new JalneLioUserPhoto { UserId = guest.Id, Photo = guest.Photo };
			});
		}

		public JalneLioPublicAndPrivateGuestInfo GetPublicAndPrivateGuestInfo(string externalId, JalneLioExternalIdType externalIdType, string organizationExternalId)
		{
			return Run(() => $"GetPublicAndPrivateGuestInfo {externalIdType} {externalId} org {organizationExternalId}", () =>
			{
				CheckOrganization(organizationExternalId);
				var guest = Resolve(externalId);
				return new JalneLioPublicAndPrivateGuestInfo { UserId = guest.Id, Name = guest.Name, Balance = guest.Balance };
			});
		}

		public UserWallet[] GetUserWallets(string externalId, UserSearchScope userSearchScope, string organizationExternalId)
		{
			return Run(() => $"GetUserWallets {externalId} scope {userSearchScope} org {organizationExternalId}", () =>
			{
				CheckOrganization(organizationExternalId);
				return new[] { new UserWallet { Name = Organization.Name, Balance = Resolve(externalId).Balance } };
			});
		}

		public CreateUserResult GetOrCreateUser(string organizationExternalId, CreateUserRequest userInfo)
		{
			var created = false;
			return Run(() => $"GetOrCreateUser org {organizationExternalId} phone {userInfo?.Phone} name {userInfo?.Name}: {(created ? "created" : "found")}", () =>
			{
				CheckOrganization(organizationExternalId);
				if (Key(userInfo?.Phone).Length == 0)
				{
					throw new JalneLioException("A guest is found or created by phone, and the request has none");
				}

				Guest guest;
				if (!guests.TryGetValue(Key(userInfo.Phone), out guest))
				{
					guest = new Guest { Id = Guid.NewGuid(), Name = userInfo.Name, Phone = userInfo.Phone };
					AddGuest(guest);
					created = true;
				}

				return new CreateUserResult { UserId = guest.Id };
			});
		}

		public JalneLioMaxPaymentResult AssertMaximumPaymentSumForUser(JalneLioMaxPaymentRequest request)
		{
			return Run(() => "AssertMaximumPaymentSumForUser", () => new JalneLioMaxPaymentResult());
		}

		public void UploadFrontSelfDiagnosticInfoData(FrontSelfDiagnosticInfo info)
		{
			Run(() => $"UploadFrontSelfDiagnosticInfoData {(info == null ? "empty" : "received")}", () => { });
		}

		public SendPosEventsResult LogEvents(PosEvent[] posEvents)
		{
			var events = posEvents ?? new PosEvent[0];
			return Run(
				() => $"LogEvents {events.Length}: " + string.Join("; ", events.Select(e => $"{e.EventType}/{e.EventScope} order {e.OrderId} by {e.SourceMethodName} from {e.EventSource}{(string.IsNullOrEmpty(e.Message) ? string.Empty : " error " + e.Message.Split('\n')[0])}")),
				() => new SendPosEventsResult { ResultCode = "ok", Message = string.Empty });
		}

		/// <summary>
		/// The contract declares these operations with results and a JalneLioServiceFault. This
		/// class answers none of them: each throws NotSupportedException outside Run, so the call
		/// is neither locked nor logged. With IncludeExceptionDetailInFaults on, the exception
		/// reaches the caller as a FaultException&lt;ExceptionDetail&gt;, not as the declared
		/// fault.
		/// </summary>
		public bool Ping(JalneLioPingRequestInfo requestInfo) => throw NotForwarded();

		public JalneLioOperationResult RegisterPaidOrder(JalneLioOrderInfo orderInfo) => throw NotForwarded();

		public void RegisterOrderDividedByCashRegisters(OrderDividedByCashRegistersInfo order) => throw NotForwarded();

		public JalneLioOrderMobilePaymentInfo[] GetMobilePaymentsForCurrentOrders(string organizationExternalId, DateTime since) => throw NotForwarded();

		public FrontSettings GetFrontSettings(string organizationExternalId) => throw NotForwarded();

		public DeliverySettings GetDeliverySettings(string organizationExternalId) => throw NotForwarded();

		public void CreateOrderForDeliveryFromSiteWorkflow(JalneLioOrderInfo orderInfo) => throw NotForwarded();

		public JalneLioCardInfo Authorize(string externalId, JalneLioExternalIdType externalIdType, string organizationExternalId) => throw NotForwarded();

		public JalneLioCardInfo AuthorizeUser(string externalId, UserSearchScope userSearchScope, string organizationExternalId) => throw NotForwarded();

		private static Exception NotForwarded() => new NotSupportedException("The POS service answers this operation itself and never forwards it");

		private T Run<T>(Func<string> call, Func<T> body)
		{
			lock (sync)
			{
				try
				{
					var result = body();
					Print($"{call()} -> {Describe(result)}");
					return result;
				}
				catch (Exception ex)
				{
					Print($"{call()} -> refused: {ex.Message}");
					throw;
				}
			}
		}

		private void Run(Func<string> call, Action body)
		{
			Run(call, () =>
			{
				body();
				return "ok";
			});
		}

		private static void Print(string line)
		{
			Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {line}");
		}

		private static string Describe(object result)
		{
			switch (result)
			{
				case null:
					return "null";
				case JalneLioCardInfo card:
					return Describe(card.Macrodefs);
				case KeywordActivationResult keyword:
					return Describe(keyword.CardInfo);
				case ServerDependMacrodefsValues values:
					return $"guest '{values.GuestPrintableName}' balance {values.Balance} bonus {values.Bonus} orders sum {values.FullOrdersSum}";
				case JalneLioPublicAndPrivateGuestInfo guest:
					return $"guest {guest.UserId} '{guest.Name}' balance {guest.Balance}";
				case JalneLioUserPhoto photo:
					return $"guest {photo.UserId} photo {photo.Photo?.Length ?? 0} bytes";
				case UserWallet[] wallets:
					return string.Join(", ", wallets.Select(w => $"wallet '{w.Name}' {w.Balance}"));
				case CreateUserResult user:
					return $"guest {user.UserId}";
				case PromoCodeRequestResult promo:
					return $"code {promo.PromoCode} bonus {promo.BonusPercent}% footer {promo.ChequeFooterXml}";
				case PromoCodesPool pool:
					return $"{pool.Codes.Count} codes {string.Join(",", pool.Codes.Take(5))}{(pool.Codes.Count > 5 ? ",..." : string.Empty)}";
				case SendPosEventsResult events:
					return events.ResultCode;
				case NomenclatureReplicationPackage package:
					return package.ToString();
				default:
					return "ok";
			}
		}

		private static string Key(string externalId)
		{
			return new string((externalId ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
		}

		private void AddGuest(Guest guest)
		{
			foreach (var id in (guest.Cards ?? new string[0]).Concat(new[] { guest.Phone }).Where(id => Key(id).Length > 0))
			{
				guests[Key(id)] = guest;
			}
		}

		private Guest Resolve(string externalId)
		{
			Guest guest;
			if (!guests.TryGetValue(Key(externalId), out guest))
			{
				throw new JalneLioException($"Guest '{externalId}' is not known");
			}

			return guest;
		}

		private void CheckOrganization(string organizationExternalId)
		{
			if (!string.IsNullOrEmpty(organizationExternalId) && organizationExternalId != Organization.OrganizationExternalId)
			{
				throw new JalneLioException($"Organization '{organizationExternalId}' is not known");
			}
		}

		private OrderState Order(string orderId)
		{
			if (string.IsNullOrEmpty(orderId))
			{
				throw new JalneLioException("The request names no order");
			}

			Guid id;
			var key = Guid.TryParse(orderId, out id) ? id.ToString() : orderId;
			OrderState order;
			if (!orders.TryGetValue(key, out order))
			{
				orders.Add(key, order = new OrderState());
			}

			return order;
		}

		private OrderState Record(JalneLioOrderInfo orderInfo)
		{
			CheckOrganization(orderInfo.OrganizationExternalId);
			return SetSum(orderInfo.OrderId, orderInfo.FullSum);
		}

		private OrderState SetSum(string orderId, decimal sum)
		{
			var order = Order(orderId);
			if (order.Sum != sum)
			{
				order.Sum = sum;
				Credit(order, 0);
			}

			return order;
		}

		private OrderState Bind(string orderId, Guest guest)
		{
			var order = Order(orderId);
			if (order.Guest != guest)
			{
				order.Guest = guest;
				revision++;
			}

			return order;
		}

		private void Unbind(OrderState order)
		{
			if (order.Guest != null)
			{
				order.Guest = null;
				revision++;
			}
		}

		/// <summary>
		/// Credits the bound guest (zero when only the order changed) and raises the revision, since
		/// the values served with the order bindings change.
		/// </summary>
		private void Credit(OrderState order, decimal amount)
		{
			if (order.Guest != null)
			{
				order.Guest.Balance += amount;
				revision++;
			}
		}

		private JalneLioCardInfo BindCard(JalneLioRequestInfo requestInfo)
		{
			var guest = Resolve(requestInfo.CardExternalId);
			return CardInfo(guest, Bind(requestInfo.OrderId, guest));
		}

		private JalneLioCardInfo CardInfo(Guest guest, OrderState order)
		{
			return new JalneLioCardInfo { Macrodefs = Macrodefs(guest, order) };
		}

		private ServerDependMacrodefsValues Macrodefs(Guest guest, OrderState order)
		{
			return new ServerDependMacrodefsValues
			{
				GuestPrintableName = guest.Name,
				Balance = guest.Balance,
				Bonus = order == null ? 0 : OrderBonus(order),
				FullOrdersSum = OrdersSum(guest)
			};
		}

		private decimal OrdersSum(Guest guest)
		{
			return orders.Values.Where(o => guest != null && o.Guest == guest).Sum(o => o.Sum);
		}

		/// <summary>
		/// The tier with the highest threshold that the guest's bound orders reach.
		/// </summary>
		private ChequeSettingsItem Tier(Guest guest)
		{
			var ordersSum = OrdersSum(guest);
			return data.ChequeSettings.Items.Where(i => i.Threshold <= ordersSum).OrderBy(i => i.Threshold).LastOrDefault();
		}

		private decimal OrderBonus(OrderState order)
		{
			return Math.Round((order.Sum - order.Paid) * (Tier(order.Guest)?.BonusRatio ?? 0), 2, MidpointRounding.AwayFromZero);
		}

		private string NewCode()
		{
			var length = Organization.PromoCodeLength > 0 ? Organization.PromoCodeLength : 6;
			string code;
			do
			{
				code = new string(Enumerable.Range(0, length).Select(i => (char)('0' + random.Next(10))).ToArray());
			}
			while (!issuedCodes.Add(code));

			return code;
		}
	}
}
