namespace jalneLio.Common.Bonus.Helpers
{
    /// <summary>
    /// Keys must match the literals in the Replace calls exactly, since those calls use string
    /// literals rather than these constants. EnterpriseNamе differs from EnterpriseName in its last
    /// character, so they are separate keys. BonusThresholdSettingsHelper.ApplyTemplateMacrodefs
    /// has no Replace for RegLink, EnterpriseName, RebateSum or the campaign keys.
    /// </summary>
    public static class TemplateMacrodefs
    {
        #region Макроподстановки системы ранговых бонусов

        // Минимальная сумма заказа системы для удержания значения ранга заказчика 
        // (обнуление рангов за 2 дня до ДатыТекущая+ВремяАктуальностиРангов)
        public const string ConfirmSum = @"{ConfirmSum}";

        // Дата истечения жизни ранга.  
        public const string RankExpiredDate = @"{RankExpiredDate}";

        #endregion

        #region Макроподстановки по очкам

        // название заведения
        public const string EnterpriseNamе = @"{EnterpriseNamе}";

        // текущий ранг
        public const string RangCur = @"{RangCur}";

        // текущая доля в %
        public const string Pcur = @"{Pcur}";

        // Путь до странички регистрации на сайте JalneLio
        public const string RegLink = @"{RegLink}";

        // Имя клиента
        public const string UserName = @"{UserName}";

        // разница до перехода на следующий ранг
        public const string OrderSumLeft = @"{OrderSumLeft}";

        // промокод
        public const string PromoCode = @"{PromoCode}";

        // сумма до перехода на текущий ранг
        public const string Scur = @"{Scur}";

        // доля в % следующего ранга
        public const string Pnext = @"{Pnext}";

        // cумма перехода на следующий ранг
        public const string Snext = @"{Snext}";

        // следующий ранг
        public const string RangNext = @"{RangNext}";

        // размер бонуса
        public const string BonusSum = @"{BonusSum}";

        // доплата при переходе на более высокий уровень
        public const string LevelUpSum = @"{LevelUpSum}";

        // Промо-код для QR-кода 
        public const string PromoQRCode = @"{PromoQRCode}";

        // Количество бонусов
        public const string BonusInWallet = @"{BonusInWallet}";

        // Количество полученных бонусов
        public const string BonusAdded = @"{BonusAdded}";

        // Макроподстановка для имени системы (а не заведения)
        public const string EnterpriseName = @"{EnterpriseName}";

        // Сумма доплаты бонусом
        public const string RebateSum = @"{RebateSum}";

        // Сколько можно оплатить с бонусного счета
        public const string CanBePaidSum = @"{CanBePaidSum}";

        // Сколько надо доплатить картой или наличными
        public const string ExtraPaymentSum = @"{ExtraPaymentSum}";

        // Макроподстановка для информации об активных акционных компаниях
        public const string ActiveCampaigns = @"{ActiveCampaigns}";

        // Макроподстановка для информации о пользовательских акционных компаниях
        public const string UserCampaigns = @"{UserCampaigns}";

        // Макроподстановка для информации об заказных акционных компаниях
        public const string OrderCampaigns = @"{OrderCampaigns}";

        #endregion
    }
}
