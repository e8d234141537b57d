/*
 * Periodically gathers unsent registered orders, payment events and order-to-user bindings from
 * the local database, sends them to the replication service in one package, then cleans them up
 * locally. The reads run in one transaction and share a single item budget. The remote call runs
 * outside any transaction. Cleanup runs in a second transaction only after the call returns. Any
 * exception raised while converting, sending or cleaning up is logged and swallowed, so the job
 * itself does not throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Services;
using jalneLio.Service.Contracts.Front.Data;
using jalneLio.Service.Contracts.Replication;
using jalneLio.Service.Contracts.Replication.Data;
using NHibernate;
using Alrilix.Common;
using Quartz;
using Repositories = jalneLio.Pos.Bo.Repositories;

namespace jalneLio.Pos.PeriodicalTasks.Replication
{
    public sealed class ExportEventsJob : AbstractReplicationJob
    {
        protected override void Execute(
                IJobExecutionContext context,
                PosSettings posSettings)
        {
            IList<PosOrderPayedEvent> events = null;
            IList<PosOrderInfo> orders = null;
            IList<PosOrderToExternalUserIdBinding> bindings = null;
            var organizationId = posSettings.OrganizationId;
            // Without an organization id nothing is read or sent.
            if (string.IsNullOrEmpty(organizationId))
                return;
            // The budget defaults to 30 and is shared in order: orders, then events, then
            // bindings. For example, with a budget of 30, 25 unsent orders leave 5 slots for
            // events; if 30 orders come back, events and bindings are never queried.
            int itemsLeft = AppSetting.Get("replicationConfiguration", "maxSendItemsCount", 30);
            SessionManager.RunTransacted(session =>
            {
                orders = Repositories.PosOrderInfo.GetNotSent(session, itemsLeft);
                itemsLeft -= orders.Count;
                // This return leaves only the lambda, so the lists not yet queried stay null and
                // the method carries on with the ones already fetched.
                if (itemsLeft <= 0)
                    return;
                events = Repositories.PosOrderPayedEvent.GetNotSent(session, itemsLeft);
                itemsLeft -= events.Count;
                if (itemsLeft <= 0)
                    return;
                bindings = Repositories.PosOrderToExternalUserIdBinding.GetNotSent(session, itemsLeft);
            });
            // Null lists and empty lists both count as nothing to send.
            if (!HasDataForSend(events, orders, bindings))
                return;

            try
            {
                // Events and bindings may be null and are carried into the package as null; orders
                // is used without a null check.
                var package =
                    new EventsReplicationPackage()
                    {
                        OrganizationExternalId = organizationId, 
                        PayedEvents = events?.Select(ConvertPosOrderPayedEvent).ToList(),
                        RegisteredOrders = orders.Select(ConvertPosOrderInfo).ToList(), 
                        OrderBindings = bindings?.Select(ConvertPosOrderToExternalUserIdBinding).ToList()
                    };
                Log.Debug($"Send {package}");
                ServiceClientUtil.Run<IJalneLioReplicationService>(posSettings, s => s.ProcessEvents(package), "EventsReplication");
                // This runs only if ProcessEvents returned without throwing. If the call fails,
                // the catch skips it and the rows remain unsent locally.
                SessionManager.RunTransacted(session =>
                {
                    // Events and bindings are deleted outright, while orders are kept and only
                    // flagged as sent.
                    if (package.PayedEvents != null)
                        Delete(session, nameof(PosOrderPayedEvent), "Id", package.PayedEvents.Select(p => p.Id));
                    if (package.RegisteredOrders != null)
                        MarkOrdersAsSent(session, orders);
                    // The binding's ExternalOrderId was filled from the local binding's Id during
                    // conversion, so this deletes by the local Id.
                    if (package.OrderBindings != null)
                        Delete(session, nameof(PosOrderToExternalUserIdBinding), "Id", package.OrderBindings.Select(b => b.ExternalOrderId));
                });
            }
            catch (Exception ex)
            {
                Log.Error("Error uploading or deleting events", ex);
            }
        }

        /// <summary>
        /// Returns true if at least one argument is non-null and has any element. The three typed
        /// lists fit the params array because they are passed as sequences of BaseEntity.
        /// </summary>
        private static bool HasDataForSend(params IEnumerable<BaseEntity>[] lists)
        {
            return lists.Any(list => list != null && list.Any());
        }

        /// <summary>
        /// Marks each order sent and queues an update in the caller's session, which commits or
        /// rolls back with the caller's transaction.
        /// </summary>
        private static void MarkOrdersAsSent(ISession session, IEnumerable<PosOrderInfo> orders)
        {
            foreach (var order in orders)
            {
                order.IsSent = true;
                session.Update(order);
            }
        }

        /// <summary>
        /// The table and column names are interpolated into the SQL text, and only the id is bound
        /// as a parameter. A separate DELETE statement is executed for each id.
        /// </summary>
        private static void Delete(ISession session, string tableName, string constraintColumnName, IEnumerable<Guid> ids)
        {
            string sql = $"DELETE FROM {tableName} WHERE {constraintColumnName} = :id";
            foreach (var id in ids)
                session.CreateSQLQuery(sql).SetParameter("id", id).ExecuteUpdate();
        }

        private static OrderPayedEvent ConvertPosOrderPayedEvent(PosOrderPayedEvent order)
        {
            return new OrderPayedEvent
            {
                Id = order.Id,
                ExternalOrderId = order.ExternalOrderId,
                SumForBonus = order.SumForBonus,
                WhenPayed = order.WhenPayed
            };
        }

        /// <summary>
        /// Only MagnetCard maps to MagnetCard; any other local id type is sent as Phone.
        /// </summary>
        private static OrderToExternalUserIdBinding ConvertPosOrderToExternalUserIdBinding(PosOrderToExternalUserIdBinding binding)
        {
            return new OrderToExternalUserIdBinding()
            {
                ExternalOrderId = binding.Id,
                ExternalUserId = binding.ExternalUserId,
                ExternalIdType = binding.ExternalIdType == PosJalneLioExternalIdType.MagnetCard ? JalneLioExternalIdType.MagnetCard : JalneLioExternalIdType.Phone
            };
        }

        /// <summary>
        /// An OpenTime no later than DateTimeOffset.MinValue is replaced by WhenRegistered. A null
        /// item list stays null rather than becoming empty.
        /// </summary>
        private static RegisteredOrder ConvertPosOrderInfo(PosOrderInfo order)
        {
            return new RegisteredOrder
            {
                Id = order.Id,
                OpenTime = order.OpenTime > DateTimeOffset.MinValue ? order.OpenTime : order.WhenRegistered,
                PrechequeTime = order.PrechequeTime,
                CloseTime = order.CloseTime,
                FullSum = order.FullSum,
                OrderId = order.OrderId,
                OrderType = order.OrderType,
                Conception = order.Conception,
                ParentOrderId = order.ParentOrderId,
                PromoCode = order.PromoCode,
                WhenRegistered = order.WhenRegistered,
                RestarauntSectionName = order.RestarauntSectionName,
                TableNumber = order.TableNumber,
                Number = order.Number,
                FiscalChequeNumber = order.FiscalChequeNumber,
                GuestsCount = order.GuestsCount,
                WaiterName = order.WaiterName,
                CashierName = order.CashierName,
                LegalEntityCode = order.LegalEntityCode,
                Items = order.Items == null ? null : 
                    order.Items
                        .Select(i => new RegisteredOrderItem
                                     {
                                        Id = i.Id,
                                        Amount = i.Amount,
                                        CanBePayedWithJalneLio = i.CanBePayedWithJalneLio,
                                        ProductCode = i.ProductCode,
                                        ProductName = i.ProductName,
                                        ProductCategory = i.ProductCategory,
                                        Sum = i.Sum,
                                        SumAfterDiscount = i.SumAfterDiscount,
                                        Extracharge = i.Extracharge,
                                        Discount = i.Discount,
                                        Comment = i.Comment,
                                        FixedPrice = i.FixedPrice,
                                        PrintTime = i.PrintTime
                                     }
                        ).ToList()
            };
        }
    }
}
