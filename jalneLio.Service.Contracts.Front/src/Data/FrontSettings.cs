/*
 * Settings the front reads as one data contract: barcode prefix, minimum denomination for change,
 * promo code lifetime, the replenish-for-change flag and the card masks.
 */
using System;
using System.Runtime.Serialization;
using jalneLio.Service.Contracts.Front.Data.CardMask;

namespace jalneLio.Service.Contracts.Front.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class FrontSettings
	{
		/// <summary>
		/// A string here, while CommonVariables.BarcodePrefix is a char.
		/// </summary>
		[DataMember]
		public string BarcodePrefix { get; set; }

		[DataMember]
		public int MinDenominationForChange { get; set; }

		[DataMember]
		public TimeSpan PromoCodeLifetime { get; set; }

		[DataMember]
		public bool SuggestReplenishForChange { get; set; }

		[DataMember]
		public CardMaskInfo[] CardMasks { get; set; }
	}
}
