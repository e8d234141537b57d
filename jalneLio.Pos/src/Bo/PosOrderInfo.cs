/*
 * An order as the point of sale records it: identifiers, promo code, totals, table and staff data,
 * timing and line items, exposed to common bonus code through IBaseJalneLioOrder. IsSent is the
 * flag that PosOrderInfoRepository.GetNotSent filters on, taking rows where it is false.
 * ParentOrderId is the value GetOrdersByParent matches.
 */
using System;
using System.Collections.Generic;
using jalneLio.Common.Bonus.Interfaces;
using jalneLio.Common.Domain.BO.DB;
using System.Linq;

namespace jalneLio.Pos.Bo
{
	public class PosOrderInfo : BaseEntity, IBaseJalneLioOrder
	{
		public virtual string OrderId { get; set; }
		public virtual string PromoCode { get; set; }
		public virtual DateTime WhenRegistered { get; set; }
		public virtual decimal FullSum { get; set; }
		public virtual IList<PosOrderItem> Items { get; set; }
		public virtual string RestarauntSectionName { get; set; }
		public virtual int TableNumber { get; set; }
		public virtual int Number { get; set; }
		public virtual int? FiscalChequeNumber { get; set; }
		public virtual int GuestsCount { get; set; }
		public virtual string WaiterName { get; set; }
		public virtual string CashierName { get; set; }
		public virtual DateTimeOffset OpenTime { get; set; }
		public virtual DateTimeOffset? PrechequeTime { get; set; }
		public virtual DateTimeOffset? CloseTime { get; set; }
		public virtual int OrderType { get; set; }

		public virtual string Conception { get; set; }
		public virtual string ParentOrderId { get; set; }

		public virtual string LegalEntityCode { get; set; }

		public virtual bool IsSent { get; set; }

		/// <summary>
		/// Builds a new list on every read, so edits to that list never reach Items; a null Items
		/// yields an empty list rather than null.
		/// </summary>
		IList<IBaseJalneLioOrderItem> IBaseJalneLioOrder.Items => Items?.Cast<IBaseJalneLioOrderItem>().ToList() ?? new List<IBaseJalneLioOrderItem>();
	}
}
