/*
 * Serves the point-of-sale front as a WCF service. Most calls forward the request to a remote
 * service through ServiceClientUtil, using the PosSettings singleton read from the local database.
 * Order, promo code and paid-order data are stored locally through NHibernate sessions and
 * repositories. Many public methods begin a PosEventBuilder event, mark it with any exception
 * before rethrowing, and pass it to EventLogger in a finally block, so each attempt is recorded
 * whether it succeeded or not. One instance serves concurrent calls, so the cached ping result
 * sits behind a reader-writer lock, promo code requests behind a static lock, and background order
 * updates behind a static interlocked flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using jalneLio.Common.Bonus;
using jalneLio.Common.Bonus.Helpers;
using jalneLio.Common.Domain;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Common.Domain.DAL;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Contracts;
using jalneLio.Pos.Converters;
using jalneLio.Pos.Extensions;
using jalneLio.Service.Contracts.Front;
using jalneLio.Service.Contracts.Front.Data;
using jalneLio.Service.Contracts.Front.Data.Guests;
using jalneLio.Service.Contracts.Front.Data.PromoActions;
using jalneLio.Service.Contracts.Front.Exceptions;
using NHibernate;
using Alrilix.Common;
using Alrilix.Common.Helpers;
using BonusThresholdSettingsHelper = jalneLio.Common.Bonus.Helpers.BonusThresholdSettingsHelper;

namespace jalneLio.Pos.Services
{
	/// <summary>
	/// InstanceContextMode.Single with ConcurrencyMode.Multiple means one object handles all calls
	/// in parallel, so every instance field is read and written from several threads at once.
	/// UseSynchronizationContext = false lets calls run on pool threads rather than the thread that
	/// opened the host.
	/// </summary>
	[ServiceBehavior(
	    InstanceContextMode = InstanceContextMode.Single,
	    UseSynchronizationContext = false,
	    ConcurrencyMode = ConcurrencyMode.Multiple)]
	[CallbackBehavior(UseSynchronizationContext = false)]
	public class PosJalneLioController : IJalneLioService
	{
	    /// <summary>
	    /// Source of every database transaction in this class; the same manager is handed to
	    /// EventLogger in the constructor.
	    /// </summary>
	    private readonly ISessionManager sessionManager;
		private static readonly global::Common.Logging.ILog Log = global::Common.Logging.LogManager.GetLogger(typeof(PosJalneLioController));

	    /// <summary>
	    /// Persists event builders together with the PosSettings passed alongside them, and saves
	    /// events sent by the front in LogEvents.
	    /// </summary>
	    private readonly EventLogger eventLogger;
	    /// <summary>
	    /// Static, so it is shared by every instance in the process. RequestPromoCodeForOrder holds
	    /// it so that the order lookup, promo code draw and save run for one request at a time.
	    /// </summary>
	    private static readonly object CodesLock = new object();
        
        /// <summary>
        /// Guards lastPingResult and lastPing. NoRecursion forbids re-entering a lock already held,
        /// but Ping's move from upgradeable read to write lock is still allowed.
        /// </summary>
        private readonly ReaderWriterLockSlim pingLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

        /// <summary>
        /// Null until the first ping completes, which makes IsPingNeeded return true on the first
        /// call.
        /// </summary>
        private bool? lastPingResult;
        private DateTime lastPing;
        
        public PosJalneLioController(ISessionManager sessionManager)
        {
            this.sessionManager = sessionManager;
            eventLogger = new EventLogger(sessionManager);
            // Subscribes to the process-wide UnhandledException event, so the app domain keeps a
            // reference to this instance for as long as it runs.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        public void ActivateExternalId(string activationCode)
        {
	        Log.Debug(string.Format("Requesting ActivateExternalId for {0}", activationCode));
            // Run is used for calls without a result and Call for calls that return one; the last
            // argument is an operation name passed to ServiceClientUtil.
            ServiceClientUtil.Run(GetPosSettings(), service => service.ActivateExternalId(activationCode), "ActivateExternalId");
	    }
        
        public JalneLioOperationResult Abort(JalneLioAbortRequestInfo requestInfo)
        {
            Log.Debug($"Requesting Abort for {requestInfo}");
            var ps = GetPosSettings();
            // No event scope is known for an abort, so "unknown" is passed in its place and the
            // event is filed under "Refund".
            var eventBuilder = PosEventBuilder.BeginEvent("Refund", requestInfo.OrderId, "unknown", "Abort");

            try
            {
                // The finally block still runs after the result is computed, so the event is
                // logged on success as well as on failure.
                return ServiceClientUtil.Call(ps, service => service.Abort(requestInfo), "Abort");
            }
            catch (Exception ex)
            {
                // The error is recorded on the event before the bare throw rethrows the exception
                // with its original stack trace.
                eventBuilder.SetError(ex);
                throw;
            }
            finally
            {
                eventLogger.Log(ps, eventBuilder);
            }
        }

		/// <summary>
		/// Returns true when no result has been cached yet or the last ping started at least 10
		/// seconds ago. Duration makes the age positive even if the local clock moved backwards.
		/// Example: a last ping at 12:00:00 and a check at 12:00:07 gives 7 s, so the cached value
		/// is used; at 12:00:10 a new ping is made.
		/// </summary>
		private bool IsPingNeeded()
	    {
	        if (!lastPingResult.HasValue)
	        {
	            return true;
	        }

	        return (DateTime.Now - lastPing).Duration() >= TimeSpan.FromSeconds(10);
	    }
        
        /// <summary>
        /// Turns any exception from the remote ping into false, so failures are cached for 10
        /// seconds just like successes.
        /// </summary>
        private bool PingInternal()
        {
	        try
	        {
	            ServiceClientUtil.Run<IPingService>(GetPosSettings(), service => service.Ping(), "Ping");
	            return true;
	        }
	        catch (Exception)
	        {
	            return false;
	        }
	    }

        /// <summary>
        /// Calls the remote ping at most once per 10-second window and otherwise answers from the
        /// cache. Only one thread at a time can hold an upgradeable read lock, so concurrent
        /// callers wait here while one pings, then find a fresh cached result.
        /// </summary>
        public bool Ping(JalneLioPingRequestInfo requestInfo)
        {
            pingLock.EnterUpgradeableReadLock();

            try
            {
                if (!IsPingNeeded())
                {
                    return (lastPingResult.HasValue && lastPingResult.Value);
                }

                // Taken while the upgradeable read lock is still held. The write lock must be
                // released first, which the nested finally blocks guarantee.
                pingLock.EnterWriteLock();
                try
                {
                    // Checked again under the write lock, so a result stored in the meantime is
                    // reused instead of pinging twice.
                    if (IsPingNeeded())
                    {
                        // The timestamp is taken before the remote call, so the 10-second window
                        // counts from the start of the ping, not from its end.
                        lastPing = DateTime.Now;
                        lastPingResult = PingInternal();
                    }
                }
                finally
                {
                    pingLock.ExitWriteLock();
                }

                // Returns the value just stored, where false means the remote ping threw.
                return (lastPingResult.HasValue && lastPingResult.Value);
            }
            finally
            {
                pingLock.ExitUpgradeableReadLock();
            }
        }

	    public void BindExternalId(JalneLioExternalIdBindingRequest bindingRequest)
	    {
	        Log.Debug(string.Format("Requesting BindExternalId for {0}", bindingRequest));
	        ServiceClientUtil.Run(GetPosSettings(), service => service.BindExternalId(bindingRequest), "BindExternalId");
	    }

	    public void UnbindExternalId(JalneLioUnbindOrderRequestInfo requestInfo)
	    {
	        Log.Debug(string.Format("Requesting unbind user from order for {0}", requestInfo));
	        // The remote unbind runs first. If it throws, the local bindings below are left
	        // untouched.
	        ServiceClientUtil.Run(GetPosSettings(), service => service.UnbindExternalId(requestInfo), "UnBindExternalId");

			sessionManager.RunTransacted(session =>
			{
				// Guid.Parse throws FormatException for an OrderId that is not a GUID, and by then
				// the remote unbind has already gone through.
				Guid orderId = Guid.Parse(requestInfo.OrderId);
				// Removes both the external-id binding and the user binding of the order, inside
				// one transaction.
				Repositories.PosOrderToExternalUserIdBinding.UnbindOrderFromExternalId(session, orderId);
				Repositories.PosOrderToUserBinding.UnbindOrder(session, orderId);
			});
	    }

	  	/// <summary>
	  	/// Makes no remote call. It stores the order and its paid event locally and returns null to
	  	/// the caller on success.
	  	/// </summary>
	  	public JalneLioOperationResult RegisterPaidOrder(
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")] JalneLioOrderInfo orderInfo)
	    {
	        Log.Debug(string.Format("Requesting RegisterPaidOrder for {0}", orderInfo));
	        var ps = GetPosSettings();
	        var eventBuilder = PosEventBuilder.BeginEventWithoutEventScope("Close", orderInfo.OrderId, nameof(RegisterPaidOrder));

            try
            {
                // Saves the order snapshot, including its promo code, and creates or refreshes the
                // paid event keyed by OrderId.
                CreateOrUpdatePosOrderPayedEvent(orderInfo);

	            return null;
	        }
	        catch (Exception ex)
	        {
	            eventBuilder.SetError(ex);
	            throw;
            }
            finally
            {
                eventLogger.Log(ps, eventBuilder);
            }
	    }
	    
	    /// <summary>
	    /// Has an empty body, so callers get a normal return and nothing is stored or forwarded.
	    /// </summary>
	    public void RegisterOrderDividedByCashRegisters(OrderDividedByCashRegistersInfo order)
	    {
	    }

	    /// <summary>
	    /// Reads the settings singleton in its own transaction on every call, so a changed settings
	    /// row applies to the next request without a restart.
	    /// </summary>
	    private PosSettings GetPosSettings()
	    {
	        return sessionManager.CallTransacted(
	            session =>
	                {
	                    return session.TryGetSingleton<PosSettings>();
	                });
	    }

	    /// <summary>
	    /// Forwards directly with no event logging and no operation name.
	    /// </summary>
	    public JalneLioOperationResult RefillBalance(JalneLioRequestInfo requestInfo)
	    {
	        Log.Debug(string.Format("Requesting RefillBalance for {0}", requestInfo));
            return ServiceClientUtil.Call(
                GetPosSettings(),
                service => service.RefillBalance(requestInfo));
	    }

		/// <summary>
		/// Forwards to the remote AddBonus and records a "Close" event. A typed
		/// JalneLioServiceFault is only recorded. Any other exception also stores a local binding
		/// of the order to the card's external id before it is rethrown.
		/// </summary>
		public JalneLioOperationResult AddBonus(JalneLioRequestInfo requestInfo)
		{
			Log.Debug($"Requesting AddBonus for {requestInfo}");
			var settings = GetPosSettings();
			var eventBuilder = PosEventBuilder.BeginEventWithoutEventScope("Close", requestInfo.OrderId, nameof(AddBonus));

			try
			{
				return ServiceClientUtil.Call(
					GetPosSettings(),
					service => service.AddBonus(requestInfo));
			}
			catch (FaultException<JalneLioServiceFault> fault)
			{
				// This catch takes faults the remote service returned deliberately, so no local
				// binding is written for them.
				eventBuilder.SetError(fault);
				throw;
			}
			catch (Exception ex)
			{
				eventBuilder.SetError(ex);
			    sessionManager.RunTransacted(session =>
			    {
			        // The card type is mapped so that RfidCard stays RfidCard and every other
			        // JalneLioExternalIdType value is stored as ClientQrCode.
			        Repositories.PosOrderToExternalUserIdBinding.BindOrderToExternalId(session, new Guid(requestInfo.OrderId),
			            requestInfo.CardExternalId, requestInfo.CardExternalIdType == JalneLioExternalIdType.RfidCard
			                                            ? PosJalneLioExternalIdType.RfidCard
			                                            : PosJalneLioExternalIdType.ClientQrCode);
			    });
				// Rethrows the original exception once the binding transaction has finished.
				throw;
			}
			finally
			{
				eventLogger.Log(settings, eventBuilder);
			}
		}

	    public JalneLioUserPhoto GetUserPhoto(
	        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")] string externalId,
	        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")] JalneLioExternalIdType externalIdType,
	        string organizationExternalId)
	    {
            // RFID card tracks are masked in the log line; other id types are written as they are.
            Log.Debug(string.Format(
                "Requesting user photo for extId {0} of type {1}, org {2}",
                MaskExternalId(externalId, externalIdType),
                externalIdType,
                organizationExternalId));
            return ServiceClientUtil.Call(
                GetPosSettings(),
                service => service.GetUserPhoto(externalId, externalIdType, organizationExternalId));
	    }

	  	public JalneLioOperationResult Pay([System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")] JalneLioRequestInfo requestInfo)
	    {
	        Log.Debug(string.Format("Requesting pay for {0}", requestInfo));

            var ps = GetPosSettings();
            // The event scope comes from the payment type code, so events are grouped by payment
            // type.
            var eventBuilder = PosEventBuilder.BeginEvent("Pay", requestInfo.OrderId, eventLogger.GetEventScope(requestInfo.PaymentTypeCode), nameof(Pay));

            try
	        {
	            return ServiceClientUtil.Call(
	                ps,
	                service => service.Pay(requestInfo));
	        }
	        catch (Exception ex)
	        {
	            eventBuilder.SetError(ex);
	            throw;
	        }
	        finally
	        {
                eventLogger.Log(ps, eventBuilder);
	        }
	    }

	    public void CancelPayment(
	        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")] JalneLioRequestInfo requestInfo)
	    {
	        Log.Debug(string.Format("Requesting cancel payment for {0}", requestInfo));

            var ps = GetPosSettings();
            // The event is filed as "Reset" without an event scope.
            var eventBuilder = PosEventBuilder.BeginEventWithoutEventScope("Reset", requestInfo.OrderId, nameof(CancelPayment));

            try
	        {
	            ServiceClientUtil.Run(GetPosSettings(), service => service.CancelPayment(requestInfo), "CancelPayment");
	        }
	        catch (Exception ex)
	        {
	            eventBuilder.SetError(ex);
	            throw;
	        }
	        finally
	        {
                eventLogger.Log(ps, eventBuilder);
	        }
	    }

        public JalneLioCardInfo AuthorizePaymentFromTerminal(JalneLioRequestInfo orderInfo)
        {
            Log.Debug($"Requesting AuthorizePaymentFromTerminal for orderInfo {orderInfo}");

            var ps = GetPosSettings();
            // The event scope comes from the card's external-id type.
            var eventBuilder = PosEventBuilder.BeginEvent("Checkin", orderInfo.OrderId, eventLogger.GetEventScope(orderInfo.CardExternalIdType), nameof(AuthorizePaymentFromTerminal));

            try
            {
                return ServiceClientUtil.Call(
                    ps,
                    service => service.AuthorizePaymentFromTerminal(orderInfo));
            }
            catch (Exception ex)
            {
                eventBuilder.SetError(ex);
                throw;
            }
            finally
            {
                eventLogger.Log(ps, eventBuilder);
            }
        }
        
		/// <summary>
		/// The front has no order id at this point, so the "Checkin" event uses "unknown" and a
		/// scope derived from userSearchScope.
		/// </summary>
		public JalneLioCardInfo AuthorizeUserFromTerminal(string externalId, UserSearchScope userSearchScope, string organizationExternalId, Guid terminalId, string operatorName)
	    {
            // The external id is masked when the search scope includes bonus cards.
            Log.Debug($"Requesting AuthorizeUserFromTerminal for extId {MaskExternalId(externalId, userSearchScope)} of type {userSearchScope}, org {organizationExternalId}, terminalId {terminalId}, operatorName {operatorName}");

			var ps = GetPosSettings();
	        var eventBuilder = PosEventBuilder.BeginEvent("Checkin", "unknown", eventLogger.GetEventScope(userSearchScope), nameof(AuthorizeUserFromTerminal));
            
	        try
	        {
	            return ServiceClientUtil.Call(
	                GetPosSettings(),
	                service => service.AuthorizeUserFromTerminal(externalId, userSearchScope, organizationExternalId, terminalId, operatorName));
	        }
	        catch (Exception ex)
	        {
	            eventBuilder.SetError(ex);
	            throw;
	        }
	        finally
	        {
                eventLogger.Log(ps, eventBuilder);
	        }
	    }

        /// <summary>
        /// Stores the guest values returned by the remote service as the order's user binding. Null
        /// macrodefs store nothing. orderExternalId must parse as a GUID, and the write runs in its
        /// own transaction.
        /// </summary>
        private void ProcessServerDependMacrodefs(ServerDependMacrodefsValues macrodefs, string orderExternalId)
        {
            if (macrodefs == null)
            {
                return;
            }

            sessionManager.RunTransacted(session =>
            {
                Repositories.PosOrderToUserBinding.BindOrderToUser(session, Guid.Parse(orderExternalId), macrodefs.ToBo());
            });
        }

        /// <summary>
        /// Activates a keyword remotely, then saves the card's macrodefs against the order. The
        /// result and its CardInfo are dereferenced without checks, while null Macrodefs simply
        /// store nothing.
        /// </summary>
        public KeywordActivationResult TryActivateKeyword(
            string externalId,
            JalneLioExternalIdType externalIdType,
            JalneLioOrderInfo orderInfo,
            string paymentCode)
        {
            Log.Debug(
                $"Requesting try activate keyword extId {MaskExternalId(externalId, externalIdType)} of type {externalIdType}, org {orderInfo.OrganizationExternalId}");
            
            KeywordActivationResult result = ServiceClientUtil.Call(
                GetPosSettings(),
                service => service.TryActivateKeyword(externalId, externalIdType, orderInfo, paymentCode));

            ProcessServerDependMacrodefs(result.CardInfo.Macrodefs, orderInfo.OrderId);

            return result;
        }

		/// <summary>
		/// Inserts or updates the local order keyed by OrderId. A promo code is chosen only for a
		/// new order; an existing order keeps the code it already has. Every other field is
		/// overwritten from the DTO on each call.
		/// </summary>
		private PosOrderInfo CreateOrUpdateJalneLioOrder(JalneLioOrderInfo dto)
		{
	        return sessionManager.CallTransacted(session =>
		    {
		        var order = Repositories.PosOrderInfo.GetByOrderIdIfExists(session, dto.OrderId);
	            bool isNew = order == null;
		        if (isNew)
		        {
		            Log.Debug($"New {nameof(PosOrderInfo)} for orderId [{dto.OrderId}]");
			        string promoCode = null;
			        // A divided order reuses the promo code of its family so that all parts share
			        // one code.
			        if (!String.IsNullOrEmpty(dto.ParentOrderId))
			        {
				        // The parent's own code comes first, then the first sibling with a
				        // non-empty code. Example: if order B has ParentOrderId A and A is stored
				        // with code X, B gets X. If A is not stored but sibling C with parent A
				        // has code Y, B gets Y.
				        promoCode = Repositories.PosOrderInfo.GetByOrderIdIfExists(session, dto.ParentOrderId)?.PromoCode
				                    ?? Repositories.PosOrderInfo.GetOrdersByParent(session, dto.ParentOrderId).FirstOrDefault(o => !String.IsNullOrEmpty(o.PromoCode))?.PromoCode;
				        Log.Debug($"Try get promocode from the divided order [{promoCode}]");
			        }
			        
			        if (string.IsNullOrEmpty(promoCode))
			        {
				        // Draws a code from the local pool. A null from GetAndBlock means the pool
				        // is empty and raises InvalidOperationException, so the order is not
				        // saved.
				        promoCode = Repositories.AvailablePromoCode.GetAndBlock(session)
				                    ?? throw new InvalidOperationException("Promocodes pool is empty.");
				        Log.Debug($"New promo code [{promoCode}]");
			        }
		            
					order = new PosOrderInfo { PromoCode = promoCode };
				}

			    order.OrderId = dto.OrderId;
			    // WhenRegistered is reset to the current local time on every save, not only on
			    // insert.
			    order.WhenRegistered = DateTime.Now;
			    order.FullSum = dto.FullSum;
			    order.RestarauntSectionName = dto.RestarauntSectionName;
			    order.TableNumber = dto.TableNumber;
			    order.Number = dto.Number;
			    order.FiscalChequeNumber = dto.FiscalChequeNumber;
			    order.GuestsCount = dto.GuestsCount;
			    order.WaiterName = dto.WaiterName;
			    order.CashierName = dto.CashierName;
			    order.OpenTime = dto.OpenTime;
			    order.PrechequeTime = dto.PrechequeTime;
			    order.CloseTime = dto.CloseTime;
			    // The enum is stored by its numeric value.
			    order.OrderType = (int) dto.OrderType;
			    order.Conception = dto.Conception;
			    order.ParentOrderId = dto.ParentOrderId;
			    order.LegalEntityCode = dto.LegalEntityCode;
				// Set back to false on every save, whether the order is new or updated.
				order.IsSent = false;

                // Replaces the whole item list with the DTO's items.
                SetItems(order, dto);

		        if (isNew)
		        {
					Repositories.PosOrderInfo.Add(session, order);
		        }
		        else
		        {
					Repositories.PosOrderInfo.Update(session, order);
		        }

		        return order;
		    });
		}

	    /// <summary>
	    /// Rebuilds the order's item list from the DTO. An existing collection is cleared and
	    /// refilled in place rather than swapped for a new list.
	    /// </summary>
	    private static void SetItems(PosOrderInfo order, JalneLioOrderInfo dto)
	    {
	        if (order.Items != null)
	        {
	            order.Items.Clear();
	        }
	        else
	        {
	            order.Items = new List<PosOrderItem>();
	        }

	        // Null DTO items leave the order with an empty list.
	        if (dto.Items == null) { return; }

	        foreach (var item in dto.Items)
	        {
				// An empty Id gets a new sequential Guid. CanBePayedWithJalneLio defaults to true
				// when the front sends null.
				var boItem = new PosOrderItem
				{
					Id = (item.Id == Guid.Empty) ? Util.NewSequentialGuid() : item.Id,
					Amount = item.Amount,
					CanBePayedWithJalneLio = item.CanBePayedWithJalneLio ?? true,
					ProductCode = item.ProductCode,
					ProductName = item.ProductName,
					ProductCategory = item.ProductCategory,
					Sum = item.Sum,
					SumAfterDiscount = item.SumAfterDiscount,
					Comment = item.Comment,
					FixedPrice = item.FixedPrice,
					PrintTime = item.PrintTime,
					Extracharge = item.Extracharge,
					Discount = item.Discount
				};

				// Items are added in the order the DTO lists them.
				order.Items.Add(boItem);
			}
	    }

        /// <summary>
        /// Builds the guest values printed on the cheque. With cached macrodefs it copies their
        /// balance, bonus, total and printable name. Without them balance and bonus are zero, the
        /// name is null and the total is this order's FullSum. Example: no binding and FullSum 1500
        /// give Balance 0, Bonus 0 and FullOrdersSum 1500.
        /// </summary>
        private static ServerDependMacrodefsValues GetServerDependMacrodefsValues(PosOrderInfo order, PosServerDependMacrodefsValues cachedMacrodefs)
        {
            return new ServerDependMacrodefsValues
            {
                Balance = cachedMacrodefs != null ? cachedMacrodefs.Balance : decimal.Zero,
                Bonus = cachedMacrodefs != null ? cachedMacrodefs.Bonus : decimal.Zero,
                FullOrdersSum = cachedMacrodefs != null ? cachedMacrodefs.FullOrdersSum : order.FullSum,
                GuestPrintableName = cachedMacrodefs != null ? cachedMacrodefs.GuestPrintableName : null,
            };
        }

        /// <summary>
        /// Under CodesLock and inside one transaction, checks the organization, saves the order
        /// with its promo code, and builds the result with the bonus percent and a cheque footer.
        /// The remote service is asked only when no local result was assigned.
        /// </summary>
        public PromoCodeRequestResult RequestPromoCodeForOrder(
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")] JalneLioOrderInfo orderInfo)
        {
            Log.Debug(string.Format("Requesting promo code for order {0}", orderInfo));
	        var ps = GetPosSettings();
	        PromoCodeRequestResult result = null;
	        var eventBuilder = PosEventBuilder.BeginEventWithoutEventScope("PromoCodeRequest", orderInfo.OrderId, nameof(RequestPromoCodeForOrder));

            try
	        {
	            lock (CodesLock)
                {
                    sessionManager.RunTransacted(session =>
                    {
                        // Throws JalneLioException with JalneLioNotActive when the organization is
                        // flagged inactive; a null flag counts as active.
                        var bonusSettings = AssertOrganizationActive(session);

                        // Saves through its own CallTransacted call, not through the session of
                        // the surrounding lambda.
                        PosOrderInfo order = CreateOrUpdateJalneLioOrder(orderInfo);

                        var orderToUserBinding = Repositories.PosOrderToUserBinding.GetBindedUserIfExists(session, new Guid(order.OrderId));
                        var macrodefs = ServerDependMacrodefsValuesConverter.ToCommonBo(
                            GetServerDependMacrodefsValues(order, orderToUserBinding != null ? orderToUserBinding.Macrodefs : null));
                        // The activation URI is built from the web interface URL in the bonus
                        // settings and the current culture, and only when the order has a promo
                        // code.
                        if (!string.IsNullOrEmpty(order.PromoCode))
                        {
                            var webResources = new WebResources(CultureInfo.CurrentCulture, bonusSettings.WebInterfaceUrl);
                            macrodefs.PromocodeActivationUri = webResources.GetPromocodeActivationUri(order.PromoCode).ToString();
                        }

                        // Missing threshold settings only log a warning, and the footer then
                        // becomes an empty string.
                        var bonusThresholdSettings = session.TryGetSingleton<PosBonusThresholdSettings>();
                        if (bonusThresholdSettings == null)
                        {
                            Log.Warn("bonusThresholdSettings has null value");
                        }

                        var settingsHelper = bonusThresholdSettings == null
                            ? null
                            : new BonusThresholdSettingsHelper(
                                bonusThresholdSettings,
                                order,
                                bonusSettings,
                                isUserBinded: orderToUserBinding != null,
                                organizationName: bonusSettings.Name,
                                TimeZoneInfo.Local,
                                bonusSettings.GetCurrency(),
                                macrodefs,
                                null,
                                null);
                        if (settingsHelper != null)
                        {
                            // The comment part of the footer is shown only when a user is bound to
                            // the order.
                            settingsHelper.ShowComment = orderToUserBinding != null;
                        }

                        result = new PromoCodeRequestResult
                        {
                            PromoCode = order.PromoCode,
                            BonusPercent = bonusSettings.DefaultBonusPercent,
                            ChequeFooterXml = settingsHelper != null
                                ? ChequeBuilder.CreateCommentWithFooter(settingsHelper, false).ToChequeText()
                                : string.Empty,
                        };
                    });
                }

                // Result is null only if the transaction returned without the lambda assigning it;
                // an exception thrown inside the lambda goes to the catch below instead.
                return result
                    ?? ServiceClientUtil.Call(
	                       ps,
	                       service => service.RequestPromoCodeForOrder(orderInfo));
	        }
	        catch (Exception ex)
	        {
	            eventBuilder.SetError(ex);
	            throw;
	        }
	        finally
	        {
                eventLogger.Log(ps, eventBuilder);
	        }
        }

		/// <summary>
		/// Always returns an empty array.
		/// </summary>
		public JalneLioOrderMobilePaymentInfo[] GetMobilePaymentsForCurrentOrders(string organizationExternalId, DateTime since)
		{
			// Not supported for single-pos
			return Enumerable.Empty<JalneLioOrderMobilePaymentInfo>().ToArray();
		}

        /// <summary>
        /// Orders without a bound user, other than DeliveryFromSite orders, are updated in the
        /// background and the caller gets null at once. Otherwise the remote update runs
        /// synchronously, its macrodefs are stored, and its result is returned.
        /// </summary>
        public JalneLioCardInfo UpdateOrder(
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")] JalneLioOrderInfo orderInfo)
	    {
            Log.Debug($"Requesting UpdateOrder for {orderInfo}");

            var ps = GetPosSettings();
            var eventBuilder = PosEventBuilder.BeginEventWithoutEventScope("Update", orderInfo.OrderId, nameof(UpdateOrder));

            try
            {
                return sessionManager.CallTransacted(session =>
	            {
	                var userBinding = Repositories.PosOrderToUserBinding.GetBindedUserIfExists(session, Guid.Parse(orderInfo.OrderId));
	                if (userBinding == null && orderInfo.OrderType != JalneLioOrderType.DeliveryFromSite)
	                {
	                    // Throws JalneLioException if a background update is already running; the
	                    // request is not queued.
	                    UpdateOrderAsyncOrThrowOnBusy(orderInfo);
	                    return null;
	                }

	                var result = ServiceClientUtil.Call(ps, service => service.UpdateOrder(orderInfo), "UpdateOrder");

	                // A null remote result is returned as null and nothing is stored.
	                if (result == null) { return null; }

	                ProcessServerDependMacrodefs(result.Macrodefs, orderInfo.OrderId);

	                return result;
	            });
            }
            catch(Exception ex)
            {
                eventBuilder.SetError(ex);
                throw;
            }
            finally
            {
                eventLogger.Log(ps, eventBuilder);
            }
	    }

	    /// <summary>
	    /// Runs on the background task started by UpdateOrderAsyncOrThrowOnBusy. Every exception is
	    /// logged and swallowed, because no caller waits for this work.
	    /// </summary>
	    private void UpdateOrderAsync(PosSettings settings, JalneLioOrderInfo orderInfo)
	    {
	        try
	        {
		        var result = ServiceClientUtil.Call(settings, service => service.UpdateOrder(orderInfo), "UpdateOrderAsync");
		        
		        if (result == null) { return; }

		        ProcessServerDependMacrodefs(result.Macrodefs, orderInfo.OrderId);

	        }
	        catch (Exception e)
	        {
	            Log.Error($"UpdateOrderAsync fail: {e}");
	        }
	    }

	    /// <summary>
	    /// Only one background order update may run at a time across all instances, because the
	    /// flag is static. CompareExchange sets it from 0 to 1 atomically. A caller that finds it
	    /// already at 1 gets a JalneLioException and is not queued.
	    /// </summary>
	    private void UpdateOrderAsyncOrThrowOnBusy(JalneLioOrderInfo orderInfo)
	    {
	        // Увеличиваем счетчик, получая оригинальное значение счетчика 
	        if (Interlocked.CompareExchange(ref updateOrderAsyncInProgress, 1, 0) != 0)
	        {
	            // оригинальное значение счетчика не 0 - не смогли увеличить 
	            Log.Debug("Request rejected: another async operation already in progress");
	            throw new JalneLioException("Request rejected: another async operation already in progress");
	        }

	        // LongRunning hints the scheduler to give the work a dedicated thread. PosSettings is
	        // read inside the task, at the moment the update actually runs.
	        Task.Factory.StartNew(
	                () =>
	                {
	                    var settings = GetPosSettings();
	                    UpdateOrderAsync(settings, orderInfo);
	                },
	                TaskCreationOptions.LongRunning)
	            // Сбрасываем счетчик
	            .ContinueWith(t => Interlocked.Exchange(ref updateOrderAsyncInProgress, 0));
	    }

		/// <summary>
		/// 0 means idle and 1 means a background update is running. It is static, so it covers
		/// every instance in the process, and the ContinueWith above resets it even when the task
		/// faults.
		/// </summary>
		private static int updateOrderAsyncInProgress;

	  	public JalneLioCardInfo GetDiscount(
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")] JalneLioRequestInfo requestInfo)
	    {
            Log.Debug(string.Format("Requesting GetDiscount for {0}", requestInfo));

	        // Forwards with no event logging.
	        return ServiceClientUtil.Call(
	            GetPosSettings(),
	            service => service.GetDiscount(requestInfo));
	    }

	    /// <summary>
	    /// Forwards with no logging at all.
	    /// </summary>
	    public JalneLioMaxPaymentResult AssertMaximumPaymentSumForUser(JalneLioMaxPaymentRequest request)
	    {
            return ServiceClientUtil.Call(
                GetPosSettings(),
                service => service.AssertMaximumPaymentSumForUser(request));
        }

        public JalneLioPublicAndPrivateGuestInfo GetPublicAndPrivateGuestInfo(
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")] string externalId,
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")] JalneLioExternalIdType externalIdType,
            string organizationExternalId)
	    {
            Log.Debug(string.Format("Requesting GetPublicAndPrivateGuestInfo for externalId={0}, externalIdType={1}, organizationExternalId={2}", MaskExternalId(externalId, externalIdType), externalIdType, organizationExternalId));

            return ServiceClientUtil.Call(
                GetPosSettings(),
                service => service.GetPublicAndPrivateGuestInfo(externalId, externalIdType, organizationExternalId));
	    }

        /// <summary>
        /// The id is only checked for null; the reply is always built from the single local
        /// PosBonusSettings, which must be active.
        /// </summary>
        public FrontSettings GetFrontSettings(string organizationExternalId)
        {
            if (organizationExternalId == null)
            {
                throw new ArgumentNullException(nameof(organizationExternalId));
            }

            var bonusSettings = GetValidBonusSettings();

            // The same settings object is passed for both settings parameters, and card masks are
            // filled in.
            return FrontSettingsConverter.GetFrontSettingDto(bonusSettings, bonusSettings, fillCardMasks: true);
        }
        
        /// <summary>
        /// Like GetFrontSettings, the id is only checked for null, and the single local bonus
        /// settings supply the value.
        /// </summary>
        public DeliverySettings GetDeliverySettings(string organizationExternalId)
        {
            if (organizationExternalId == null)
            {
                throw new ArgumentNullException(nameof(organizationExternalId));
            }
            
            var bonusSettings = GetValidBonusSettings();

            return new DeliverySettings
                   {
	                   AuthorizationByClientEnabled = bonusSettings.DeliverySettings.AuthorizationByClientEnabled
	               };
        }
        
        public CreateUserResult GetOrCreateUser(string organizationExternalId, CreateUserRequest userInfo)
        {
            return ServiceClientUtil.Call(
                GetPosSettings(),
                service => service.GetOrCreateUser(organizationExternalId, userInfo));
        }
        
        /// <summary>
        /// Every call throws NotImplementedException.
        /// </summary>
        public void CreateOrderForDeliveryFromSiteWorkflow(JalneLioOrderInfo orderInfo)
		{
			throw new NotImplementedException();
		}
		

		/// <summary>
		/// Uses GetSingleton rather than TryGetSingleton. It throws JalneLioException with
		/// JalneLioNotActive when IsActive is false. This checks IsActive, while
		/// AssertOrganizationActive checks IsOrganizationActive.
		/// </summary>
		private PosBonusSettings GetValidBonusSettings()
        {
	        var bonusSettings =
		        sessionManager.CallTransacted(session =>
			        session.GetSingleton<PosBonusSettings>());

	        if (!bonusSettings.IsActive)
	        {
                throw new JalneLioException("BonusSettings is not active", JalneLioFaultReason.JalneLioNotActive);
            }

	        return bonusSettings;
		}

        /// <summary>
        /// Works on the caller's session so the check is part of the caller's transaction.
        /// </summary>
        private static PosBonusSettings AssertOrganizationActive(ISession session)
        {
            var bonusSettings = session.GetSingleton<PosBonusSettings>();
            if (!(bonusSettings.IsOrganizationActive ?? true))
            {
                Log.Warn("Organization is not active");
                throw new JalneLioException("Organization is not active", JalneLioFaultReason.JalneLioNotActive);
            }

            return bonusSettings;
        }
        
        /// <summary>
        /// Saves the order first, then inserts or updates the single paid event stored for that
        /// OrderId. Calling it again for the same order overwrites SumForBonus and WhenPayed
        /// instead of adding a second event.
        /// </summary>
        private void CreateOrUpdatePosOrderPayedEvent(JalneLioOrderInfo orderInfo)
	    {
	        sessionManager.RunTransacted(session =>
	        {
                Log.Debug("Saving...");

                CreateOrUpdateJalneLioOrder(orderInfo);

                var existingEvent = Repositories.PosOrderPayedEvent.TryGetBy(session, orderInfo.OrderId);
                bool isNew = existingEvent == null;
                PosOrderPayedEvent posOrderPayedEvent = existingEvent ?? new PosOrderPayedEvent();

                posOrderPayedEvent.ExternalOrderId = orderInfo.OrderId;
                // The bonus base is the request's Sum, not the order's FullSum.
                posOrderPayedEvent.SumForBonus = orderInfo.Sum;
                posOrderPayedEvent.WhenPayed = DateTime.Now;

                if (isNew)
                {
	                Repositories.PosOrderPayedEvent.Add(session, posOrderPayedEvent);
                }
                else
                {
	                Repositories.PosOrderPayedEvent.Update(session, posOrderPayedEvent);
                }
            });
        }

        
        /// <summary>
        /// Only RfidCard ids are masked; every other type is returned unchanged.
        /// </summary>
        private static string MaskExternalId(string externalId, JalneLioExternalIdType externalIdType)
	    {
	        switch (externalIdType)
            {
	            case JalneLioExternalIdType.RfidCard:
	                return CardUtils.MaskCardTrack(externalId);
	            default: 
	                return externalId;
	        }
	    }
        
        private static string MaskExternalId(string externalId, UserSearchScope userSearchScope)
        {
            // A bit test, so any scope that includes the OnlyBonusCards flag, alone or combined
            // with other flags, is masked.
            return (userSearchScope & UserSearchScope.OnlyBonusCards) > 0 
                ? CardUtils.MaskCardTrack(externalId) 
                : externalId;
        }

        public void UploadFrontSelfDiagnosticInfoData(FrontSelfDiagnosticInfo data)
	    {
            // Forwards the diagnostic data without event logging.
            ServiceClientUtil.Run(
                GetPosSettings(),
                service => service.UploadFrontSelfDiagnosticInfoData(data),
                nameof(UploadFrontSelfDiagnosticInfoData));
	    }

		public UserWallet[] GetUserWallets(string externalId, UserSearchScope userSearchScope, string organizationExternalId)
		{
			// The external id is masked when the scope includes bonus cards.
			Log.Debug($"GetUserWallets for extId {MaskExternalId(externalId, userSearchScope)} of type {userSearchScope}, org {organizationExternalId}");
            return ServiceClientUtil.Call(
				GetPosSettings(),
				service => service.GetUserWallets(externalId, userSearchScope, organizationExternalId));
		}

		/// <summary>
		/// Null or empty input returns the "event list is empty" result without touching the
		/// database. Otherwise each event's source is tagged and all events are saved.
		/// </summary>
		public SendPosEventsResult LogEvents(PosEvent[] posEvents)
        {
            if (posEvents == null || posEvents.Length == 0)
            {
                return CreatePosEventsHandleResult(Alrilix.Service.Api.Common.Diagnostic.SendPosEventsResult.CreateEventListIsEmpty());
            }

            // ToList copies only references, so the suffix is appended to the caller's event
            // objects. Example: "front" becomes "front-pos".
            posEvents.ToList().ForEach(ev => ev.EventSource += "-pos");

		    eventLogger.SaveEventsToDb(posEvents);

            return CreatePosEventsHandleResult(Alrilix.Service.Api.Common.Diagnostic.SendPosEventsResult.CreateOk(string.Empty));
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception, in which case exc is null and null is what
            // gets logged.
            var exc = e.ExceptionObject as Exception;
            Log.ErrorFormat("Unexpected error. {0}", exc);
            WriteToEventLog(exc);
        }

        /// <summary>
        /// A failure to read PosSettings is logged, and the exception is still written with null
        /// settings rather than being dropped.
        /// </summary>
        private void WriteToEventLog(Exception exc)
        {
            if (eventLogger == null) { return; }
            PosSettings settings = null;
            try
            {
                settings = GetPosSettings();
            }
            catch (Exception e)
            {
                Log.ErrorFormat(
                    string.Format("PosEvent logging. Error on {0}", nameof(GetPosSettings)),
                    e);
            }

            eventLogger.LogUnhandledException(settings, exc);
        }

        private SendPosEventsResult CreatePosEventsHandleResult(Alrilix.Service.Api.Common.Diagnostic.SendPosEventsResult handleResult)
        {
            // Copies only the result code and message into the contract type.
            return new SendPosEventsResult
                   {
                       ResultCode = handleResult.ResultCode,
                       Message = handleResult.Message,
                   };
        }

		/// <summary>
		/// Always throws NotImplementedException; per its message it is kept only for
		/// compatibility, and callers should use AuthorizeUser.
		/// </summary>
		public JalneLioCardInfo Authorize(string externalId, JalneLioExternalIdType externalIdType,
			string organizationExternalId)
		{
			throw new NotImplementedException("Оставлен для совместимости. Новый метод AuthorizeUser. Удалить, когда все клиенты обновятся на версию не ниже 3.2");
		}

		/// <summary>
		/// Always throws NotImplementedException; per its message, callers should use
		/// AuthorizeUserFromTerminal or AuthorizePaymentFromTerminal instead.
		/// </summary>
		public JalneLioCardInfo AuthorizeUser(string externalId, UserSearchScope userSearchScope, string organizationExternalId)
		{
			throw new NotImplementedException("Оставлен для совместимости. Новый метод AuthorizeUserFromTerminal или AuthorizePaymentFromTerminal. Удалить, когда все клиенты обновятся на версию не ниже 3.8.5");
		}
	}
}
