namespace jalneLio.Common.Bonus.Interfaces
{
    /// <summary>
    /// BonusThreshold settings
    /// </summary>
    public interface IBonusThresholdSettings
    {
        /// <summary>
        /// Must return at least one item, sorted by ascending Threshold. The first item serves as
        /// the starting rank.
        /// </summary>
        IBonusThresholdSettingsItem[] GetItems();

        /// <summary>
        /// Текст подсказки для незалогиненого пользователя
        /// </summary>
        string FooterForUnknownUser { get; }

        /// <summary>
        /// Текст подсказки для залогиненого пользователя, не достигшего удержания на пред. в группе поинтов
        /// </summary>
        string FooterForKnownUser { get; }

        /// <summary>
        /// Текст подсказки для залогиненого пользователя, не достигшего удержания на последнем в группе поинтов
        /// </summary>
        string FooterForKnownUserWithMaxRank { get; }

        /// <summary>
        /// Текст подсказки для залогиненого пользователя, только заполнившего смс/email-ы
        /// </summary>
        string BillFooterForKnownUser { get; }

        /// <summary>
        /// Текст подсказки для залогиненого пользователя, только заполнившего смс/email-ы, с доберанным последним рангом 
        /// </summary>
        string BillFooterForKnownUserWithMaxRank { get; }
        /// <summary>
        /// When false, {LevelUpSum} prints zero.
        /// </summary>
        bool AllowLevelUp { get; }
    }
}
