namespace jalneLio.Common.Exceptions.Custom
{
    using System;

    using Module.Common.Exceptions;

    /// <summary>
    /// Базовое исключение для ошибок, связанных с активацией промокодов
    /// </summary>
    [Serializable]
    public class PromocodeActivationException : LocalizableException
    {
        /// <summary>
        /// Код промоутера
        /// </summary>
        public string PromoCode { get; }

        /// <summary>
        /// Предупреждение из-за несоответствия опций
        /// </summary>
        public string Warning { get; protected set; }

        /// <summary>
        /// Инициализирует экземпляр <see cref="PromocodeActivationException"/>.
        /// </summary>
        /// <param name="message">Internal message (for developers only)</param>
        /// <param name="promoCode">Код промоутера</param>
        /// <param name="warning">Предупреждение из-за несоответствия опций</param>
        /// <param name="code">Код ошибки</param>
        public PromocodeActivationException(string message, string promoCode, string warning, ExceptionCode code)
            : base(message, code)
        {
            // PromoCode is set only here. Warning can still change later, through SetWarning or
            // derived classes.
            this.PromoCode = promoCode;
            this.Warning = warning;
        }

        /// <summary>
        /// Устанавливает предупреждение
        /// </summary>
        /// <param name="warning">Предупреждение</param>
        public void SetWarning(string warning)
        {
            // This is the only public way to change Warning after construction. It overwrites any
            // earlier value, null included, so the warning can be replaced before the exception is
            // rethrown.
            this.Warning = warning;
        }
    }
}
