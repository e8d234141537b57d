// Stand-in for the central loyalty server for local runs/tests: the replication operations that the
// POS service's jobs call, served from the data file and the in-memory state of LoyaltyServer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using jalneLio.Service.Contracts.Replication.Data;

namespace LoyaltyServerStandIn
{
	public partial class LoyaltyServer
	{
		private readonly Dictionary<Guid, PromoCodesPool> pools = new Dictionary<Guid, PromoCodesPool>();

		public NomenclatureReplicationPackage GetNomenclatureReplicationPackageWithNullIfNotChanged(ReplicationRequest request)
		{
			return Run(() => $"GetNomenclatureReplicationPackageWithNullIfNotChanged {request} (current rev {revision})", () =>
			{
				CheckReplicationOrganization(request.OrganizationExternalId);
				if (request.Revision == revision)
				{
					return null;
				}

				return new NomenclatureReplicationPackage
				{
					Revision = revision,
					Organization = Organization,
					Users = new List<JalneLioUserReplicationInfo>(),
					ChequeSettings = data.ChequeSettings,
					OrderToUserBindings = orders
						.Where(o => o.Value.Guest != null && Guid.TryParse(o.Key, out _))
						.Select(o => new OrderToUserBinding { OrderId = Guid.Parse(o.Key), UserId = o.Value.Guest.Id, Macrodefs = Macrodefs(o.Value.Guest, o.Value) })
						.ToArray()
				};
			});
		}

		public void ProcessEvents(EventsReplicationPackage package)
		{
			var registeredOrders = package.RegisteredOrders ?? new List<RegisteredOrder>();
			var payedEvents = package.PayedEvents ?? new List<OrderPayedEvent>();
			var bindings = package.OrderBindings ?? new List<OrderToExternalUserIdBinding>();
			Run(
				() => $"ProcessEvents org {package.OrganizationExternalId}: orders {registeredOrders.Count} [{string.Join(", ", registeredOrders.Select(o => $"{o.OrderId} sum {o.FullSum} code {o.PromoCode} items {o.Items?.Count ?? 0}"))}]"
					+ $" paid {payedEvents.Count} [{string.Join(", ", payedEvents.Select(e => $"{e.ExternalOrderId} sum {e.SumForBonus}"))}]"
					+ $" bindings {bindings.Count} [{string.Join(", ", bindings.Select(b => $"{b.ExternalOrderId} {b.ExternalIdType} {b.ExternalUserId}{(guests.ContainsKey(Key(b.ExternalUserId)) ? string.Empty : " (unknown guest)")}"))}]",
				() =>
				{
					CheckReplicationOrganization(package.OrganizationExternalId);
					foreach (var order in registeredOrders)
					{
						SetSum(order.OrderId, order.FullSum);
					}

					foreach (var binding in bindings)
					{
						Guest guest;
						if (guests.TryGetValue(Key(binding.ExternalUserId), out guest))
						{
							Bind(binding.ExternalOrderId.ToString(), guest);
						}
					}
				});
		}

		public PromoCodesPool RequestPromoCodesPool(PromoCodesPoolRequest request)
		{
			return Run(() => $"RequestPromoCodesPool {request}", () =>
			{
				CheckReplicationOrganization(request.OrganizationId);
				PromoCodesPool pool;
				if (!pools.TryGetValue(request.RequestId, out pool))
				{
					pool = new PromoCodesPool { Codes = Enumerable.Range(0, Math.Max(request.Size, 0)).Select(i => NewCode()).ToList() };
					pools.Add(request.RequestId, pool);
				}

				return pool;
			});
		}

		public void UploadStatistics(PosStatistics statistics)
		{
			Run(
				() => $"UploadStatistics {statistics}, last front call {statistics.LastFrontCallDate}: calls [{string.Join(", ", (statistics.SynCallInfos ?? new List<PosSyncCallInfo>()).Select(c => $"{c.MethodName} {c.CallDuration.TotalMilliseconds:0} ms"))}]"
					+ $" errors [{string.Join(", ", (statistics.ErrorInfos ?? new List<PosErrorInfo>()).Select(e => $"{e.ErrorType} {e.Details}"))}]",
				() => CheckReplicationOrganization(statistics.OrganizationExternalId));
		}

		private void CheckReplicationOrganization(string organizationExternalId)
		{
			if (organizationExternalId != Organization.OrganizationExternalId)
			{
				throw new FaultException<JalneLioReplicationServiceFault>(
					new JalneLioReplicationServiceFault("Organization '{0}' is not known", organizationExternalId),
					new FaultReason($"Organization '{organizationExternalId}' is not known"));
			}
		}
	}
}
