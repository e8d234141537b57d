using System;

namespace jalneLio.Common.Bonus.Interfaces
{
    /// <summary>
    /// Настройки С.О.
    /// </summary>
    public sealed class DeliverySettings
    {
        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="settings">Настройки для копирования</param>
        public DeliverySettings(DeliverySettings settings)
        {
            // A null source is rejected rather than producing default settings.
            if (settings == null)
                throw new ArgumentNullException("settings");

            // Copies property by property. A property added to the class must also be copied here,
            // or copies lose it.
            AuthorizationByClientEnabled = settings.AuthorizationByClientEnabled;
        }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public DeliverySettings()
        {
        }

        /// <summary>
        /// Разрешить заказчику авторизоваться
        /// </summary>
        public bool AuthorizationByClientEnabled { get; set; }
    }
}
