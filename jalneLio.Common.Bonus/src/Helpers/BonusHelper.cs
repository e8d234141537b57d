using jalneLio.Common.Bonus.Interfaces;
using Module.Common;
using Alrilix.Common;

namespace jalneLio.Common.Bonus.Helpers
{
    /// <summary>
    /// Computes bonus amounts for one order from rank ratios. The values are fixed at construction.
    /// </summary>
    public sealed class BonusHelper
    {
        private readonly decimal ratio;
        private readonly decimal orderSumForBonus;

        private readonly decimal fullSumBefore;
        private readonly decimal beforeBonusRatio;
        private readonly decimal currentBonusRatio;

        /// <summary>
        /// Базовый конструктор
        /// </summary>
        /// <param name="orderSumForBonus">Сумма с которой будет считаться бонус</param>
        /// <param name="fullSumBefore">Сумма суммы всех заказов</param>
        /// <param name="ratio">Отношение суммы заказа к бонусу</param>
        public BonusHelper(decimal orderSumForBonus, decimal fullSumBefore, decimal ratio, decimal beforeBonusRatio, decimal currentBonusRatio)
        {
            this.orderSumForBonus = orderSumForBonus;
            this.fullSumBefore = fullSumBefore;
            this.ratio = ratio;
            this.beforeBonusRatio = beforeBonusRatio;
            this.currentBonusRatio = currentBonusRatio;
        }

        /// <summary>
        /// Сумма бонуса, которая будет начислена за заказ.
        /// </summary>
        public decimal OrderBonusSum
        {
            get
            {
                return Util.GetSumByRatio(this.orderSumForBonus, this.ratio);
            }
        }

        /// <summary>
        /// Получает значение, указывающие, что будет повышение уровня.
        /// </summary>
        public bool IsLevelUp
        {
            get
            {
                // Strictly greater. Equal ratios mean no level up.
                return this.currentBonusRatio > this.beforeBonusRatio;
            }
        }

        /// <summary>
        /// Сумма бонусов, которые будут начислены в связи с повышением уровня.
        /// </summary>
        public decimal LevelUpBonusSum
        {
            get
            {
                // Only the ratio gain is applied, and it is applied to the earlier total. With
                // ratios 0.05 and 0.07 the gain is 0.02. If the current ratio is lower, a negative
                // difference is passed on.
                var diff = this.currentBonusRatio - this.beforeBonusRatio;

                return Util.GetSumByRatio(this.fullSumBefore, diff);
            }
        }
    }
}
