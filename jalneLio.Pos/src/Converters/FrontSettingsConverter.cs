/*
 * Translates front settings in both directions. GetFrontSettingDto builds the DTO for the front
 * from the bonus settings and, when asked, adds the organization's card masks. ToBo turns a
 * received DTO back into a FrontSettings object. The code lifetime is kept as whole minutes in the
 * object and as a TimeSpan in the DTO.
 */
using System;
using System.Linq;
using jalneLio.Common.Bonus.Interfaces;
using jalneLio.Service.Contracts.Front.Data.CardMask;
using Alrilix.Common;
using FrontSettingsDto = jalneLio.Service.Contracts.Front.Data.FrontSettings;
using CardMaskInfoDto = jalneLio.Service.Contracts.Front.Data.CardMask.CardMaskInfo;

namespace jalneLio.Pos.Converters
{
	public static class FrontSettingsConverter
	{
		public static FrontSettingsDto GetFrontSettingDto(this IBonusSettings bonusSettings, IWithCardMasks organization, bool fillCardMasks)
		{
			if (bonusSettings == null)
				throw new ArgumentNullException("bonusSettings");

			var front = new FrontSettingsDto();

			front.BarcodePrefix = CommonVariables.BarcodePrefix.ToString();
			// bonusSettings.FrontSettings is read without a check, so a null value throws
			// NullReferenceException here.
			front.MinDenominationForChange = bonusSettings.FrontSettings.MinDenominationForChange;
			// For example, 30 minutes becomes a TimeSpan of 00:30:00.
			front.PromoCodeLifetime = TimeSpan.FromMinutes(bonusSettings.FrontSettings.NotActivatedCodeTtlInMinutes);
			front.SuggestReplenishForChange = bonusSettings.FrontSettings.SuggestReplenishForChange;
			// Because of short-circuiting, organization is read only when fillCardMasks is true,
			// so it may be null otherwise. The DTO gets null, not an empty array, when masks are
			// skipped or missing.
			front.CardMasks = !fillCardMasks || organization.CardMasks == null
				? null
				: organization.CardMasks.Select(
					cardMask =>
					new CardMaskInfoDto
					{
						MaskType = Convert(cardMask.MaskType),
						CardNumberMask = cardMask.CardNumberMask
					}
					).ToArray();

			return front;
		}

		/// <summary>
		/// Maps each mask type to the DTO member of the same name; any other value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private static CardMaskInfoType Convert(CardMaskType cardMaskType)
		{
			switch (cardMaskType)
			{
				case CardMaskType.Exact:
					return CardMaskInfoType.Exact;
				case CardMaskType.CaseInsensitiveExact:
					return CardMaskInfoType.CaseInsensitiveExact;
				case CardMaskType.ExceptLast:
					return CardMaskInfoType.ExceptLast;
				case CardMaskType.WithoutLetters:
					return CardMaskInfoType.WithoutLetters;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public static FrontSettings ToBo(this FrontSettingsDto frontSettings)
		{
			if (frontSettings == null)
				throw new ArgumentNullException("frontSettings");

			return new FrontSettings
			{
				MinDenominationForChange = frontSettings.MinDenominationForChange,
				NotActivatedCodeTtlInMinutes = (int)frontSettings.PromoCodeLifetime.TotalMinutes,
				SuggestReplenishForChange = frontSettings.SuggestReplenishForChange
			};
		}
	}
}
