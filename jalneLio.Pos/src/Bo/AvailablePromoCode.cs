/*
 * Holds one promo code that is ready to hand out, and when it was registered.
 */
using System;
using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Pos.Bo
{
	public class AvailablePromoCode : BaseEntity
	{
		public virtual string Code { get; set; }
		public virtual DateTime WhenRegistered { get; set; }
	}
}
