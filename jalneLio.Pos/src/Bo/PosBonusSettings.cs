/*
 * Bonus settings for one organization, read through IBonusSettings and IWithCardMasks. Order-sum
 * limits, payment percentages and promo-code length are plain values here. The front and delivery
 * options live in nested objects, which the converters build from service DTOs with ToBo.
 */
using System;
using System.Collections.Generic;
using jalneLio.Common.Bonus.Interfaces;
using jalneLio.Common.Domain.BO.DB;
using Alrilix.Common.Currency;

namespace jalneLio.Pos.Bo
{
	public class PosBonusSettings : BaseEntity, IBonusSettings, IWithCardMasks
	{
		public virtual string ExternalId { get; set; }
		public virtual string Name { get; set; }

		public virtual decimal MinOrderSumForBonus { get; set; }
		public virtual decimal DefaultBonusPercent { get; set; }
		public virtual decimal RequiredChequeSum { get; set; }
		public virtual decimal MaxPaymentPercent { get; set; }
		public virtual decimal MinBalanceForPayment { get; set; }
		public virtual bool AllowPartialPayment { get; set; }
		public virtual bool AllowPaymentWithoutPhoto { get; set; }
		public virtual int PromoCodeLength { get; set; }
		public virtual bool IsActive { get; set; }
		public virtual bool? IsOrganizationActive { get; set; }
		public virtual DateTime? FirstActivation { get; set; }
		public virtual bool RequireUserInfo { get; set; } 

		public virtual FrontSettings FrontSettings { get; set; }

		public virtual DeliverySettings DeliverySettings { get; set; }

		public virtual ICollection<ICardMask> CardMasks { get; set; }

		public virtual string WebInterfaceUrl { get; set; }

		public PosBonusSettings()
		{
			// Both constructors start with an empty set, so masks can be added at once. The setter
			// can still assign null, and FrontSettingsConverter checks for that.
			CardMasks = new HashSet<ICardMask>();
		}

		public PosBonusSettings(Guid id): base(id)
		{
			CardMasks = new HashSet<ICardMask>();
		}

		public virtual ICurrency GetCurrency()
		{
			// The currency comes from the shared default, whatever these settings hold.
			return JalneLioCurrencyHelper.DefaultCurrency;
		}
	}
}
