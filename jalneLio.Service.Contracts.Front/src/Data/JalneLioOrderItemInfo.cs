/*
 * One line of an order: product, amount, sums before and after discount, fixed price, extra
 * charge, discount, comment and print time.
 */
using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class JalneLioOrderItemInfo
	{
		[DataMember]
		public Guid Id { get; set; }

		[DataMember]
		public string ProductCode { get; set; }

		[DataMember]
		public string ProductName { get; set; }

		[DataMember]
		public string ProductCategory { get; set; }

		[DataMember]
		public decimal Amount { get; set; }

		[DataMember]
		public decimal Sum { get; set; }

		[DataMember]
		public decimal SumAfterDiscount { get; set; }

		/// <summary>
		/// Nullable, so besides true and false the flag can be left unset.
		/// </summary>
		[DataMember]
		public bool? CanBePayedWithJalneLio { get; set; }

		[DataMember]
		public string Comment { get; set; }

		[DataMember]
		public decimal FixedPrice { get; set; }

		/// <summary>
		/// Nullable, so a line can be sent without a print time.
		/// </summary>
		[DataMember]
		public DateTimeOffset? PrintTime { get; set; }

		[DataMember]
		public decimal Extracharge { get; set; }

		[DataMember]
		public decimal Discount { get; set; }
	}
}
