using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	/// <summary>
	/// Order data sent to the service: ids, sums, table, staff names, times, order type,
	/// conception, legal entity code and the items.
	/// </summary>
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class JalneLioOrderInfo
	{
		/// <summary>
		/// The order id that the request, binding, abort and unbind contracts also name.
		/// </summary>
		[DataMember]
		public string OrderId { get; set; }

		[DataMember]
		public string OrganizationExternalId { get; set; }

		[DataMember]
		public string ParentOrderId { get; set; }

		[DataMember]
		public decimal FullSum { get; set; }

		[DataMember]
		public decimal Sum { get; set; }

		/// <summary>
		/// DataMember takes the property name, so this spelling is part of the serialized contract,
		/// and renaming it changes the wire name.
		/// </summary>
		[DataMember]
		public string RestarauntSectionName { get; set; }

		[DataMember]
		public int TableNumber { get; set; }

		[DataMember]
		public int Number { get; set; }

		/// <summary>
		/// Nullable, so an order can be sent without a fiscal cheque number.
		/// </summary>
		[DataMember]
		public int? FiscalChequeNumber { get; set; }

		[DataMember]
		public int GuestsCount { get; set; }

		[DataMember]
		public string WaiterName { get; set; }

		[DataMember]
		public string CashierName { get; set; }

		[DataMember]
		public DateTimeOffset OpenTime { get; set; }

		/// <summary>
		/// OpenTime is always set; PrechequeTime and CloseTime are nullable and may be absent.
		/// </summary>
		[DataMember]
		public DateTimeOffset? PrechequeTime { get; set; }

		[DataMember]
		public DateTimeOffset? CloseTime { get; set; }

		[DataMember]
		public JalneLioOrderType OrderType { get; set; }

		[DataMember]
		public string Conception { get; set; }

		[DataMember]
		public string LegalEntityCode { get; set; }

		[DataMember]
		public JalneLioOrderItemInfo[] Items { get; set; }

		/// <summary>
		/// Gives a log line of id, organization, number, Sum and type, with Sum written in the
		/// current culture.
		/// </summary>
		public override string ToString()
		{
			return $"ordId:{OrderId};org:{OrganizationExternalId};num:{Number};sum:{Sum};type:{OrderType}";
		}
	}
}
