namespace jalneLio.Common.Exceptions.Custom
{
    using System;

    using Module.Common.Exceptions;

    /// <summary>
    /// Промокод просрочен
    /// </summary>
    [Serializable]
    public class PromocodeExpiredException : PromocodeActivationException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="PromocodeExpiredException"/>.
        /// </summary>
        /// <param name="promoCode">Код промоутера</param>
        public PromocodeExpiredException(string promoCode) : this(promoCode, null)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр <see cref="PromocodeExpiredException"/>.
        /// </summary>
        /// <param name="promoCode">Код промоутера</param>
        /// <param name="warning">Предупреждение из-за несоответствия опций</param>
        public PromocodeExpiredException(string promoCode, string warning) : base($"Promocode {promoCode} expired", promoCode, warning, ExceptionCode.Braratro9PromoCodeExpired)
        {
        }
    }
}
