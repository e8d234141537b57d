using System;

namespace jalneLio.Common.Bonus.Interfaces
{
    /// <summary>
    /// Настройки Front
    /// </summary>
    public sealed class FrontSettings
    {
        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="settings">Настройки для копирования</param>
        public FrontSettings(FrontSettings settings)
        {
            // A null source is rejected rather than producing default settings.
            if (settings == null)
                throw new ArgumentNullException("settings");

            // Every property is copied by hand. A new property must be added here too. The TTL is
            // added as minutes to the promo code registration time when the receipt text is built.
            NotActivatedCodeTtlInMinutes = settings.NotActivatedCodeTtlInMinutes;
            SuggestReplenishForChange = settings.SuggestReplenishForChange;
            MinDenominationForChange = settings.MinDenominationForChange;
        }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public FrontSettings()
        {
        }

        /// <summary>
        /// Время жизни неактивированного кода в минутах
        /// </summary>
        public int NotActivatedCodeTtlInMinutes { get; set; }

        /// <summary>
        /// Предлагать пополнить карту в случае, если не хватает наличных для сдачи.
        /// </summary>
        public bool SuggestReplenishForChange { get; set; }

        /// <summary>
        /// Минимальная купюра, сдачу которой полагается выдавать наличными
        /// </summary>
        public int MinDenominationForChange { get; set; }
    }
}
