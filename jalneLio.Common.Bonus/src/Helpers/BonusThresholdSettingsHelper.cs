/*
 * Renders bonus-program texts for one order. The constructor picks the customer's current and next
 * rank from the threshold items by the customer's total of orders. ApplyTemplateMacrodefs then
 * replaces the {…} macros in a comment, footer or SMS text with rank names, percentages,
 * thresholds, bonus sums and payment limits. It computes these from that rank choice, the order
 * and the server-side values. CreateHelper is the usual entry point: it packs the server's
 * balance, bonus, total and guest name, plus the promo-code activation link when the order has a
 * promo code.
 */
using System;
using System.Globalization;
using System.Linq;
using jalneLio.Common.Bonus.Interfaces;
using Module.Common;
using Alrilix.Common;
using Alrilix.Common.Currency;
using Alrilix.Common.Helpers;
using Service.Localization.Strings.Services.JalneLio.Common.Bonus;

namespace jalneLio.Common.Bonus.Helpers
{
    public sealed class BonusThresholdSettingsHelper
    {
        public const decimal MaxThreshold = 100000000000m;

        private readonly ServerDependMacrodefsValues serverDependMacrodefsValues;
        private readonly BonusRankResetInfo bonusRankResetInfo;
        private readonly IBaseJalneLioOrder order;

        private readonly string organizationName;
        private readonly TimeZoneInfo organizationTimeZone;
        private readonly ICurrency currency;
        private readonly IBonusSettings bonusSettings;
        private readonly DateTime? promoCodeRegistrationTime;

        /// <summary>
        /// organizationTimeZone and bonusRankResetInfo are stored without a null check. A null
        /// bonusRankResetInfo makes {RankExpiredDate} and {ConfirmSum} render empty.
        /// </summary>
        public BonusThresholdSettingsHelper(
            IBonusThresholdSettings settings,
            IBaseJalneLioOrder order,
            IBonusSettings bonusSettings,
            bool isUserBinded,
            string organizationName,
            TimeZoneInfo organizationTimeZone,
            ICurrency currency,
            ServerDependMacrodefsValues serverDependMacrodefsValues,
            BonusRankResetInfo bonusRankResetInfo,
            DateTime? promoCodeRegistrationTime)
        {
            // FrontSettings must be present because ApplyTemplateMacrodefs reads the lifetime of
            // an unactivated promo code from it on every non-blank render.
            if (bonusSettings == null)
            {
                throw new ArgumentNullException("bonusSettings");
            }

            if (bonusSettings.FrontSettings == null)
            {
                throw new ArgumentException("BonusSettings: FrontSettings can't be null");
            }

            Settings = settings ?? throw new ArgumentNullException("settings");
            this.order = order ?? throw new ArgumentNullException("order");
            this.organizationName = organizationName ?? throw new ArgumentNullException("organizationName");
            this.currency = currency ?? throw new ArgumentNullException("currency");
            this.serverDependMacrodefsValues = serverDependMacrodefsValues ?? throw new ArgumentNullException("serverDependMacrodefsValues");
            this.bonusRankResetInfo = bonusRankResetInfo;
            this.bonusSettings = bonusSettings;
            this.promoCodeRegistrationTime = promoCodeRegistrationTime;

            this.organizationTimeZone = organizationTimeZone;

            this.IsUserBinded = isUserBinded;
            this.ShowComment = true;
            Items = settings.GetItems();
            // First() throws on an empty item list. The first item is the fallback rank when the
            // total is below every threshold, and the second one is then the next rank.
            CurrentSettings = Items.First();
            NextSettings = Items.Length > 1 ? Items[1] : null;

            // Items are scanned in array order, and the scan stops at the first threshold above
            // the total, so an item placed after a higher threshold is never reached. A threshold
            // equal to the total counts as reached. Example with thresholds 0, 1000, 5000 and
            // total 1200: i=0 and i=1 pass, leaving current at 1000 and next at 5000, and i=2
            // breaks.
            for (int i = 0; i < Items.Length; i++)
            {
                if (Items[i].Threshold > serverDependMacrodefsValues.FullOrdersSum)
                {
                    break;
                }

                CurrentSettings = Items[i];
                // Once the last item is reached NextSettings becomes null. That marks the maximum
                // rank, both for the footer choice and for the next-rank macros.
                NextSettings = (i + 1 < Items.Length) ? Items[i + 1] : null;
            }
        }

        /// <summary>
        /// userCultureName matters only when the order has a promo code; it sets the culture of the
        /// activation link.
        /// </summary>
        public static BonusThresholdSettingsHelper CreateHelper(
            IBonusThresholdSettings settings,
            IBaseJalneLioOrder order, // Заказ для проверки критерия
            IBonusSettings bonusSettings, // Системные настройки
            bool isUserBinded, // Привязан ли заказчик к системе
            string organizationName, // Название системы
            TimeZoneInfo organizationTimeZone, // Временная зона системы
            ICurrency currency, // валюта системы
            string userCultureName, // язык для веб-страницы
            BonusRankResetInfo bonusRankResetInfo,
            decimal balance,
            decimal bonus,
            decimal fullOrdersSum,
            string guestPrintableName,
            DateTime? promoCodeRegistrationTime)
        {
            var data = new ServerDependMacrodefsValues
            {
                Balance = balance,
                Bonus = bonus,
                FullOrdersSum = fullOrdersSum,
                GuestPrintableName = guestPrintableName
            };

            if (order.PromoCode != null)
            {
                var webResources = new WebResources(new CultureInfo(userCultureName), CommonVariables.JalneLioWebInterfaceUrl);

                // The activation URI later becomes {UrlQRCode: …} markup for {PromoQRCode}.
                // Without a promo code it stays null and that macro renders empty.
                data.PromocodeActivationUri = webResources.GetPromocodeActivationUri(order.PromoCode).ToString();
            }

            return new BonusThresholdSettingsHelper(settings, order, bonusSettings, isUserBinded, organizationName, organizationTimeZone, currency, data, bonusRankResetInfo, promoCodeRegistrationTime);
        }

        public IBonusThresholdSettingsItem[] Items { get; }

        public IBonusThresholdSettingsItem CurrentSettings { get; }

        public IBonusThresholdSettingsItem NextSettings { get; }

        /// <summary>
        /// Throws when the customer already holds the last rank; ApplyTemplateMacrodefs calls it
        /// only after checking NextSettings.
        /// </summary>
        private decimal GetNextRatio()
        {
            if (this.NextSettings == null) 
                throw new InvalidOperationException("nextSettings==null");

            return this.NextSettings.BonusRatio;
        }

        private decimal GetCurrentRatio()
        {
            return this.CurrentSettings.BonusRatio;
        }

        private bool AllowLevelUp
        {
            get { return this.Settings.AllowLevelUp; }
        }

        private decimal GetSumForBonuses()
        {
            return this.order.FullSum;
        }

        public bool ShouldSendSms
        {
            get { return this.CurrentSettings.SendSms; }
        }

        /// <summary>
        /// Macros are substituted first, then cheque markup is stripped. A text that yields QR
        /// markup becomes an empty SMS, and only a font prefix at the very start of the text is
        /// removed.
        /// </summary>
        public string ApplyTemplateMacrodefsForSms(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");

            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;

            return ChequeBuilder.CleanMarkupForSms(ApplyTemplateMacrodefs(text));
        }

        public string ApplyTemplateMacrodefs(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // Blank text returns before BonusSum is assigned, so BonusSum keeps the value from the
            // previous non-blank render.
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }

            var currentRatio = this.GetCurrentRatio();
            // These defaults are printed at the maximum rank, where there is no next threshold or
            // ratio.
            var levelUp = "0";
            var nextBonusRatio = "0";
            var nextThreshold = "0";

            // Set on every call, so the comment and the footer of one order print the same sum.
            this.BonusSum = IsUserBinded ? serverDependMacrodefsValues.Bonus : Util.GetSumByRatio(GetSumForBonuses(), currentRatio);

            decimal levelUpSum = 0.0m;
            if (NextSettings != null)
            {
                var nextRatio = GetNextRatio();
                // The amount still to spend to reach the next rank, never below zero: next
                // threshold 5000 with total 1200 gives 3800. A next ratio of 0.07 prints as 7.
                levelUp = currency.MoneyToString(Math.Max(0.0M, NextSettings.Threshold - serverDependMacrodefsValues.FullOrdersSum));
                nextBonusRatio = (nextRatio * 100).ToString("0");
                nextThreshold = currency.MoneyToString(NextSettings.Threshold);

                // With level-up disabled, {LevelUpSum} prints zero. A bound customer gets the
                // ratio difference, e.g. 0.07 - 0.05 = 0.02, applied by Util.GetSumByRatio to the
                // total of past orders. An unbound customer sees the next ratio applied to the
                // next threshold instead.
                if (AllowLevelUp)
                {
                    // Доплачиваемый бонус
                    if (IsUserBinded)
                    {
                        var bonusHelper = new BonusHelper(
                            GetSumForBonuses(),
                            serverDependMacrodefsValues.FullOrdersSum,
                            currentRatio,
                            this.CurrentSettings.BonusRatio,
                            this.NextSettings.BonusRatio);

                        levelUpSum = bonusHelper.LevelUpBonusSum;
                    }
                    else
                    {
                        levelUpSum = Util.GetSumByRatio(NextSettings.Threshold, nextRatio);
                    }
                }
            }

            var guestName = string.IsNullOrWhiteSpace(serverDependMacrodefsValues.GuestPrintableName) ? Resources.DefaultGuestName : serverDependMacrodefsValues.GuestPrintableName;
            var currentRang = this.CurrentSettings.Name ?? "";
            var nextRang = NextSettings?.Name ?? string.Empty;

            // The bonus-payable sum is the smallest of three limits: the items allowed for bonus
            // payment, MaxPaymentPercent used as a multiplier of the order sum, and the wallet
            // balance. Example: payable items 800, factor 0.5 on 1000 gives 500, balance 300, so
            // 300 can be paid and {ExtraPaymentSum} is 700.
            var levelMaxPart = bonusSettings.MaxPaymentPercent * order.FullSum;
            var availableForBonus = this.order.Items.Where(item => item.CanBePayedWithJalneLio).Sum(item => item.SumAfterDiscount);
            var canBePaidSum = Math.Min(Math.Min(availableForBonus, levelMaxPart), serverDependMacrodefsValues.Balance);

            var template = new System.Text.StringBuilder(text, text.Length * 2);
            // This markup matches ChequeBuilder's UrlQrCodeRegex, which turns the line into a
            // qrcode element.
            var qrCode = serverDependMacrodefsValues.PromocodeActivationUri != null ? string.Format("{{UrlQRCode: {0}}}", serverDependMacrodefsValues.PromocodeActivationUri) : string.Empty;


            // время жизни промокода до его регистрации в минутах
            var localLife = bonusSettings.FrontSettings.NotActivatedCodeTtlInMinutes;

            string codeWithTime;
            if (promoCodeRegistrationTime != null)
            {
                // Expiry is the registration time plus the lifetime in minutes, converted from
                // this machine's local zone to the organization's zone. The converted wall-clock
                // ticks are rewrapped as Local kind. With a registration time the lifetime text
                // follows the code on its own line; without one it is appended directly.
                var validUntil = new DateTime(TimeZoneInfo.ConvertTime(promoCodeRegistrationTime.Value.AddMinutes(localLife), TimeZoneInfo.Local, organizationTimeZone).Ticks, DateTimeKind.Local);
                codeWithTime = order.PromoCode + Environment.NewLine + string.Format(Resources.PromoCodeLifeTimeText, validUntil.ToString("H:mm:ss dd.MM.yyyy"), localLife);
            }
            else
            {
                codeWithTime = order.PromoCode + string.Format(Resources.PromoCodeLifeTimeTextNoRegistrationTime, localLife);
            }

            // Replacements run in this order over the whole buffer, so a substituted value that
            // itself contains a later macro is replaced too. Macros not listed here, such as
            // {RegLink} or {RebateSum}, are left in the text. The rank-reset macros are filled
            // last.
            return
                template
                .Replace("{EnterpriseNamе}", organizationName)
                .Replace("{RangCur}", currentRang)
                .Replace("{OrderSumLeft}", levelUp)
                .Replace("{PromoCode}", codeWithTime)
                .Replace("{UserName}", guestName)
                .Replace("{Pcur}", (currentRatio * 100).ToString("0"))
                .Replace("{Scur}", currency.MoneyToString(CurrentSettings.Threshold))
                .Replace("{Pnext}", nextBonusRatio)
                .Replace("{Snext}", nextThreshold)
                .Replace("{RangNext}", nextRang)
                .Replace("{BonusSum}", currency.MoneyToString(BonusSum))
                .Replace("{LevelUpSum}", currency.MoneyToString(levelUpSum))
                .Replace("{BonusInWallet}", currency.MoneyToString(serverDependMacrodefsValues.Balance))
                .Replace("{BonusAdded}", currency.MoneyToString(serverDependMacrodefsValues.Bonus))
                .Replace("{ExtraPaymentSum}", currency.MoneyToString(order.FullSum - canBePaidSum))
                .Replace("{CanBePaidSum}", currency.MoneyToString(canBePaidSum))
                .Replace("{PromoQRCode}", qrCode)
                .ApplyRankExpiredDateAndSum(bonusRankResetInfo)
                .ToString();
        }

        /// <summary>
        /// Raw footer templates. ChequeBuilder.CreateCommentWithFooter picks one by IsUserBinded,
        /// NextSettings and IsOrderClosed and renders it through ApplyTemplateMacrodefs.
        /// </summary>
        public string FooterForUnknownUser
        {
            get { return this.Settings.FooterForUnknownUser; }
        }

        public string FooterForKnownUser
        {
            get { return this.Settings.FooterForKnownUser; }
        }

        public string FooterForKnownUserWithMaxRank
        {
            get { return this.Settings.FooterForKnownUserWithMaxRank; }
        }

        public string BillFooterForKnownUser
        {
            get { return this.Settings.BillFooterForKnownUser; }
        }

        public string BillFooterForKnownUserWithMaxRank
        {
            get { return this.Settings.BillFooterForKnownUserWithMaxRank; }
        }

        public decimal FullOrdersSum
        {
            get { return this.serverDependMacrodefsValues.FullOrdersSum; }
        }

        /// <summary>
        /// A closed order selects the cheque footers; an open one selects the bill footers.
        /// </summary>
        public bool IsOrderClosed
        {
            get { return this.order.CloseTime.HasValue; }
        }

        /// <summary>
        /// Decides whether {BonusSum} shows the server's bonus or one computed from the order, and
        /// whether the unknown-user footer is used.
        /// </summary>
        public bool IsUserBinded { get; }

        /// <summary>
        /// Starts true. When set false, CreateCommentWithFooter skips the rank's CommentText and
        /// renders only the footer.
        /// </summary>
        public bool ShowComment { get; set; }

        /// <summary>
        /// Rewritten by each non-blank render: the server bonus for a bound customer, otherwise the
        /// order's FullSum applied to the current ratio.
        /// </summary>
        public decimal BonusSum { get; set; }

        private IBonusThresholdSettings Settings { get; }
    }
}
