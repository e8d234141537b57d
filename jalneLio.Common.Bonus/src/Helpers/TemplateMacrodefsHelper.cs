/*
 * Fills the rank-reset macros {RankExpiredDate} and {ConfirmSum} in a StringBuilder. It also
 * offers a reduced macro pass for texts that need only the organization name, rank name, rank
 * percent and those two macros.
 */
using System;
using System.Text;
using jalneLio.Common.Bonus.Interfaces;


namespace jalneLio.Common.Bonus.Helpers
{
    public static class TemplateMacrodefsHelper
    {
        internal static StringBuilder ApplyRankExpiredDateAndSum(this StringBuilder input, BonusRankResetInfo bonusRankResetInfo)
        {
            var resultDate = string.Empty;

            if (bonusRankResetInfo == null)
            {
                return input.Replace("{RankExpiredDate}", string.Empty).Replace("{ConfirmSum}", string.Empty);
            }
            else
            {
                // An unlimited TTL leaves the date empty; BonusRankResetInfo.Empty, spanning
                // MinValue to MaxValue, counts as unlimited. An expiry on the same calendar day
                // prints only HH:mm, otherwise dd/MM/yyyy.
                if (!bonusRankResetInfo.IsTtlUnlimited)
                {
                    bool isTheSameDay = (bonusRankResetInfo.ExpiredDate.Date - bonusRankResetInfo.Now.Date).Days == 0;

                    resultDate = bonusRankResetInfo.ExpiredDate.ToString(isTheSameDay ? "HH:mm" : "dd/MM/yyyy");
                }
            }

            // The sum is rounded up to a whole number, e.g. 149.2 gives 150. Values above
            // Int32.MaxValue throw OverflowException.
            var noRankResetConfirm = (bonusRankResetInfo.MinOrderSumToHoldCurrentRank > Decimal.Zero) ?// Если равно нулю или меньше, то значит подтверждения не требуется
                Convert.ToInt32(Math.Ceiling(bonusRankResetInfo.MinOrderSumToHoldCurrentRank)).ToString() :
                string.Empty;

            return
                input
                .Replace("{RankExpiredDate}", resultDate)
                .Replace("{ConfirmSum}", noRankResetConfirm);
        }


        /// <summary>
        /// input must not be null. {Pcur} stays in the text when currentRankBonus is null, and a
        /// value of 0.05 prints as 5.
        /// </summary>
        public static string ApplyTemplateMacroDefs(string input, string organizationName, BonusRankResetInfo bonusRankResetInfo, string rankName, decimal? currentRankBonus = null)
        {
            var result = ApplyRankExpiredDateAndSum(
                new StringBuilder(input, input.Length * 2)
                .Replace("{EnterpriseNamе}", organizationName)
                .Replace("{RangCur}", rankName), bonusRankResetInfo);

            if (currentRankBonus != null)
            {
                result.Replace("{Pcur}", (currentRankBonus.Value * 100).ToString("0"));
            }

            return result.ToString();
        }
    }
}
