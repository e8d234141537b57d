namespace jalneLio.Common.Exceptions.Custom
{
    using System;

    using Module.Common.Exceptions;

    /// <summary>
    /// Промокод не найден
    /// </summary>
    [Serializable]
    public sealed class PromocodeNotFoundException : PromocodeActivationException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="PromocodeNotFoundException"/>.
        /// </summary>
        /// <param name="promoCode">Код промоутера</param>
        public PromocodeNotFoundException(string promoCode) : this(promoCode, null)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр <see cref="PromocodeNotFoundException"/>.
        /// </summary>
        /// <param name="promoCode">Код промоутера</param>
        /// <param name="warning">Предупреждение из-за несоответствия опций</param>
        public PromocodeNotFoundException(string promoCode, string warning) : base($"Promocode {promoCode} not found", promoCode, warning, ExceptionCode.PromoCodeNotFound)
        {
        }
    }
}
