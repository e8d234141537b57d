using System;
using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Common.Bonus.Interfaces
{
    /// <summary>
    /// FrontSettings must not be null, or BonusThresholdSettingsHelper throws. MaxPaymentPercent is
    /// multiplied by the order sum as is.
    /// </summary>
    public interface IBonusSettings : IEntity<Guid>
    {
        /// <summary>
        /// Параметры Front
        /// </summary>
        FrontSettings FrontSettings { get; }

        DeliverySettings DeliverySettings { get; }

        /// <summary>
        /// Процент от счета, который может быть оплачен бонусами
        /// </summary>
        decimal MaxPaymentPercent { get; }
    }
}
