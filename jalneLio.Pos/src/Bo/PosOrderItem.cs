/*
 * One order line: product data, quantity, sums before and after discount, the discount and extra
 * charge, and whether it may be paid with JalneLio, exposed through IBaseJalneLioOrderItem. It
 * carries its own Guid Id rather than deriving from BaseEntity.
 */
using System;
using jalneLio.Common.Bonus.Interfaces;

namespace jalneLio.Pos.Bo
{
	public class PosOrderItem : IBaseJalneLioOrderItem
	{
		public virtual Guid Id { get; set; }

		public virtual string ProductCode { get; set; }
		public virtual string ProductName { get; set; }
		public virtual string ProductCategory { get; set; }
		public virtual decimal Amount { get; set; }
		public virtual decimal Sum { get; set; }
		public virtual decimal SumAfterDiscount { get; set; }
		public virtual bool CanBePayedWithJalneLio { get; set; }
		public virtual string Comment { get; set; }
		public virtual decimal FixedPrice { get; set; }
		public virtual DateTimeOffset? PrintTime { get; set; }
		public virtual decimal Extracharge { get; set; }
		public virtual decimal Discount { get; set; }
	}
}
