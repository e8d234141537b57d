namespace jalneLio.Common.Bonus.Interfaces
{
    /// <summary>
    /// A blank GuestPrintableName is replaced by the default guest name. A null
    /// PromocodeActivationUri makes {PromoQRCode} empty.
    /// </summary>
    public sealed class ServerDependMacrodefsValues
    {
        /// <summary>
        /// Бонус пользователя
        /// </summary>
        public decimal Bonus { get; set; }

        /// <summary>
        /// Баланс пользователя
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// Имя, которое будет выводиться в чеке
        /// </summary>
        public string GuestPrintableName { get; set; }

        /// <summary>
        /// Сумма в заказах заказчика
        /// </summary>
        public decimal FullOrdersSum { get; set; }

        /// <summary>
        /// Ссылка для QR-кода
        /// </summary>
        public string PromocodeActivationUri { get; set; }
    }
}
