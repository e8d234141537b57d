/*
 * A payment of an external order, with the sum counted for bonus and the payment time;
 * PosOrderPayedEventRepository looks it up by ExternalOrderId.
 */
using System;
using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Pos.Bo
{
	public class PosOrderPayedEvent : BaseEntity
	{
		public PosOrderPayedEvent()
		{
		}

		public PosOrderPayedEvent(Guid id) : base(id)
		{
		}

		public virtual string ExternalOrderId { get; set; }
		public virtual decimal SumForBonus { get; set; }
		public virtual DateTime WhenPayed { get; set; }

		public override string ToString()
		{
			// For example, ExternalOrderId "A1" and SumForBonus 150 give
			// "extId:A1,sum:150,whenPayed:" followed by the date in the current culture's format.
			return $"extId:{ExternalOrderId},sum:{SumForBonus},whenPayed:{WhenPayed}";
		}
	}
}
