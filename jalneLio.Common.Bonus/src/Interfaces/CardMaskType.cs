namespace jalneLio.Common.Bonus.Interfaces
{
    /// <summary>
    /// Тип формата карты
    /// </summary>
    public enum CardMaskType
    {
        /// <summary>
        /// Формат jalneLio
        /// </summary>
        JalneLioDefaultFormat = 0,

        /// <summary>
        /// Формат карты Plastek
        /// </summary>
        Plastek = 1,

        /// <summary>
        /// Формат только по номеру карты
        /// </summary>
        CardNumberMask = 2,

        /// <summary>
        /// Формат только по штрих коду
        /// </summary>
        CardBarcodeMask = 3,

        /// <summary>
        /// Маски карт из репликации; на фронт уходят как Exact, CaseInsensitiveExact, ExceptLast, WithoutLetters
        /// </summary>
        MagCardMask = 4,
        PhoneMask = 5,
        DiscountCardsNumbersMask = 6,
        TechCardMask = 7,

        Exact = MagCardMask,
        CaseInsensitiveExact = PhoneMask,
        ExceptLast = DiscountCardsNumbersMask,
        WithoutLetters = TechCardMask
    }
}
