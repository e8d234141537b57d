namespace Service.Localization.Strings.Services.Service.Core {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Service.Localization.Strings.Services.Service.Core.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AnonymousUserIsNotAllowedToPay {
            get {
                return ResourceManager.GetString("AnonymousUserIsNotAllowedToPay", resourceCulture);
            }
        }
        
        public static string AttemptToActivateWrongBarcodeMultipleTimes {
            get {
                return ResourceManager.GetString("AttemptToActivateWrongBarcodeMultipleTimes", resourceCulture);
            }
        }
        
        public static string Barcode {
            get {
                return ResourceManager.GetString("Barcode", resourceCulture);
            }
        }
        
        public static string BarcodeNotAvailable {
            get {
                return ResourceManager.GetString("BarcodeNotAvailable", resourceCulture);
            }
        }
        
        public static string BarcodeOperationsBanned {
            get {
                return ResourceManager.GetString("BarcodeOperationsBanned", resourceCulture);
            }
        }
        
        public static string BonusFactorEnabled {
            get {
                return ResourceManager.GetString("BonusFactorEnabled", resourceCulture);
            }
        }
        
        public static string BoughtMarketingCampaignAbort {
            get {
                return ResourceManager.GetString("BoughtMarketingCampaignAbort", resourceCulture);
            }
        }
        
        public static string CannotUnbindUserFromClosedOrderError {
            get {
                return ResourceManager.GetString("CannotUnbindUserFromClosedOrderError", resourceCulture);
            }
        }
        
        public static string CardAlreadyBoundToAnotherUser {
            get {
                return ResourceManager.GetString("CardAlreadyBoundToAnotherUser", resourceCulture);
            }
        }
        
        public static string CardMustBeBindedToAnonymousUser {
            get {
                return ResourceManager.GetString("CardMustBeBindedToAnonymousUser", resourceCulture);
            }
        }
        
        public static string CommentShouldBePresent {
            get {
                return ResourceManager.GetString("CommentShouldBePresent", resourceCulture);
            }
        }
        
        public static string DiscountPercent {
            get {
                return ResourceManager.GetString("DiscountPercent", resourceCulture);
            }
        }
        
        public static string GuestDiscount {
            get {
                return ResourceManager.GetString("GuestDiscount", resourceCulture);
            }
        }
        
        public static string JalneLioLoginEntryReportBirthday {
            get {
                return ResourceManager.GetString("JalneLioLoginEntryReportBirthday", resourceCulture);
            }
        }
        
        public static string JalneLioLoginEntryReportEmail {
            get {
                return ResourceManager.GetString("JalneLioLoginEntryReportEmail", resourceCulture);
            }
        }
        
        public static string JalneLioLoginEntryReportFavouriteDish {
            get {
                return ResourceManager.GetString("JalneLioLoginEntryReportFavouriteDish", resourceCulture);
            }
        }
        
        public static string JalneLioLoginEntryReportName {
            get {
                return ResourceManager.GetString("JalneLioLoginEntryReportName", resourceCulture);
            }
        }
        
        public static string JalneLioLoginEntryReportNickName {
            get {
                return ResourceManager.GetString("JalneLioLoginEntryReportNickName", resourceCulture);
            }
        }
        
        public static string JalneLioLoginEntryReportPhone {
            get {
                return ResourceManager.GetString("JalneLioLoginEntryReportPhone", resourceCulture);
            }
        }
        
        public static string JalneLioLoginEntryReportSex {
            get {
                return ResourceManager.GetString("JalneLioLoginEntryReportSex", resourceCulture);
            }
        }
        
        public static string JalneLioSmsBonusMessageFormat {
            get {
                return ResourceManager.GetString("JalneLioSmsBonusMessageFormat", resourceCulture);
            }
        }
        
        public static string JalneLioSmsRefillWalletMessageFormat {
            get {
                return ResourceManager.GetString("JalneLioSmsRefillWalletMessageFormat", resourceCulture);
            }
        }
        
        public static string JalneLioSmsReplenishmentMessageFormat {
            get {
                return ResourceManager.GetString("JalneLioSmsReplenishmentMessageFormat", resourceCulture);
            }
        }
        
        public static string JalneLioSmsWelcomeMessageFormat {
            get {
                return ResourceManager.GetString("JalneLioSmsWelcomeMessageFormat", resourceCulture);
            }
        }
        
        public static string JalneLioSmsWriteoffMessageFormat {
            get {
                return ResourceManager.GetString("JalneLioSmsWriteoffMessageFormat", resourceCulture);
            }
        }
        
        public static string JalneLioSmsWriteoffWalletMessageFormat {
            get {
                return ResourceManager.GetString("JalneLioSmsWriteoffWalletMessageFormat", resourceCulture);
            }
        }
        
        public static string IncorrectBarcode {
            get {
                return ResourceManager.GetString("IncorrectBarcode", resourceCulture);
            }
        }
        
        public static string InvalidCampaignType {
            get {
                return ResourceManager.GetString("InvalidCampaignType", resourceCulture);
            }
        }
        
        public static string KeywordActivationSuccessFreeProducts {
            get {
                return ResourceManager.GetString("KeywordActivationSuccessFreeProducts", resourceCulture);
            }
        }
        
        public static string KeywordActivationSuccessRebate {
            get {
                return ResourceManager.GetString("KeywordActivationSuccessRebate", resourceCulture);
            }
        }
        
        public static string LoginEntryPasswordExpired {
            get {
                return ResourceManager.GetString("LoginEntryPasswordExpired", resourceCulture);
            }
        }
        
        public static string MagnetCardToPhoneBinding {
            get {
                return ResourceManager.GetString("MagnetCardToPhoneBinding", resourceCulture);
            }
        }
        
        public static string MainOperationsEngineAssertAllowPaymentWithoutPhoto {
            get {
                return ResourceManager.GetString("MainOperationsEngineAssertAllowPaymentWithoutPhoto", resourceCulture);
            }
        }
        
        public static string MainOperationsEngineAssertMinBalanceForPayment {
            get {
                return ResourceManager.GetString("MainOperationsEngineAssertMinBalanceForPayment", resourceCulture);
            }
        }
        
        public static string MainOperationsEnginePartialPaymentIsNotAllowed {
            get {
                return ResourceManager.GetString("MainOperationsEnginePartialPaymentIsNotAllowed", resourceCulture);
            }
        }
        
        public static string MainOperationsEnginePaymentMustBeGreaterThanZero {
            get {
                return ResourceManager.GetString("MainOperationsEnginePaymentMustBeGreaterThanZero", resourceCulture);
            }
        }
        
        public static string MainOperationsEnginePaymentSumCannotBeMoreThan {
            get {
                return ResourceManager.GetString("MainOperationsEnginePaymentSumCannotBeMoreThan", resourceCulture);
            }
        }
        
        public static string MarketingCampaignAcquiredTransactionDescription {
            get {
                return ResourceManager.GetString("MarketingCampaignAcquiredTransactionDescription", resourceCulture);
            }
        }
        
        public static string MarketingCampaignInvalidOperationSum {
            get {
                return ResourceManager.GetString("MarketingCampaignInvalidOperationSum", resourceCulture);
            }
        }
        
        public static string MarketingCampaignInvalidSaleDate {
            get {
                return ResourceManager.GetString("MarketingCampaignInvalidSaleDate", resourceCulture);
            }
        }
        
        public static string MarketingCampaignNotForSale {
            get {
                return ResourceManager.GetString("MarketingCampaignNotForSale", resourceCulture);
            }
        }
        
        public static string MarketingCampaignTransactionDescription {
            get {
                return ResourceManager.GetString("MarketingCampaignTransactionDescription", resourceCulture);
            }
        }
        
        public static string MaxAttemptsExceeded {
            get {
                return ResourceManager.GetString("MaxAttemptsExceeded", resourceCulture);
            }
        }
        
        public static string MobilePaymentOpportunityInDeliveryNotificationMessage {
            get {
                return ResourceManager.GetString("MobilePaymentOpportunityInDeliveryNotificationMessage", resourceCulture);
            }
        }
        
        public static string MobilePaymentOpportunityInDeliveryNotificationMessageForZeroBalance {
            get {
                return ResourceManager.GetString("MobilePaymentOpportunityInDeliveryNotificationMessageForZeroBalance", resourceCulture);
            }
        }
        
        public static string MultiFrPaymentTransactionDescription {
            get {
                return ResourceManager.GetString("MultiFrPaymentTransactionDescription", resourceCulture);
            }
        }
        
        public static string NoAdminOrOperatorRolesForOperation {
            get {
                return ResourceManager.GetString("NoAdminOrOperatorRolesForOperation", resourceCulture);
            }
        }
        
        public static string NotificationMessageDangerousOperationsFound {
            get {
                return ResourceManager.GetString("NotificationMessageDangerousOperationsFound", resourceCulture);
            }
        }
        
        public static string NotSupportedFrontVersion {
            get {
                return ResourceManager.GetString("NotSupportedFrontVersion", resourceCulture);
            }
        }
        
        public static string Onboarding {
            get {
                return ResourceManager.GetString("Onboarding", resourceCulture);
            }
        }
        
        public static string OnboardingAppLinkTemplate {
            get {
                return ResourceManager.GetString("OnboardingAppLinkTemplate", resourceCulture);
            }
        }
        
        public static string OnboardingLinkTemplate {
            get {
                return ResourceManager.GetString("OnboardingLinkTemplate", resourceCulture);
            }
        }
        
        public static string OnboardingLoyaltyCardTemplate {
            get {
                return ResourceManager.GetString("OnboardingLoyaltyCardTemplate", resourceCulture);
            }
        }
        
        public static string OperationIsBlocked {
            get {
                return ResourceManager.GetString("OperationIsBlocked", resourceCulture);
            }
        }
        
        public static string OrderAlreadyPaid {
            get {
                return ResourceManager.GetString("OrderAlreadyPaid", resourceCulture);
            }
        }
        
        public static string OrderBindedToAnotherUser {
            get {
                return ResourceManager.GetString("OrderBindedToAnotherUser", resourceCulture);
            }
        }
        
        public static string OrderHasNoBoundUser {
            get {
                return ResourceManager.GetString("OrderHasNoBoundUser", resourceCulture);
            }
        }
        
        public static string OrdersEngineFailedPayByBonusMaxPaymentSum {
            get {
                return ResourceManager.GetString("OrdersEngineFailedPayByBonusMaxPaymentSum", resourceCulture);
            }
        }
        
        public static string OrdersEngineFailedPayByBonusMinPaymentSum {
            get {
                return ResourceManager.GetString("OrdersEngineFailedPayByBonusMinPaymentSum", resourceCulture);
            }
        }
        
        public static string OrdersEngineFailedPayByBonusNotAccesible {
            get {
                return ResourceManager.GetString("OrdersEngineFailedPayByBonusNotAccesible", resourceCulture);
            }
        }
        
        public static string OrdersEngineRebateSum {
            get {
                return ResourceManager.GetString("OrdersEngineRebateSum", resourceCulture);
            }
        }
        
        public static string OrderTipsPaymentDescription {
            get {
                return ResourceManager.GetString("OrderTipsPaymentDescription", resourceCulture);
            }
        }
        
        public static string OrganizationWasDeleted {
            get {
                return ResourceManager.GetString("OrganizationWasDeleted", resourceCulture);
            }
        }
        
        public static string PaymentIsInProgress {
            get {
                return ResourceManager.GetString("PaymentIsInProgress", resourceCulture);
            }
        }
        
        public static string PhoneMustBeNotEmpty {
            get {
                return ResourceManager.GetString("PhoneMustBeNotEmpty", resourceCulture);
            }
        }
        
        public static string PromoCode {
            get {
                return ResourceManager.GetString("PromoCode", resourceCulture);
            }
        }
        
        public static string PromocodeBelongsToAnotherUser {
            get {
                return ResourceManager.GetString("PromocodeBelongsToAnotherUser", resourceCulture);
            }
        }
        
        public static string PromoCodeIsNotActivated {
            get {
                return ResourceManager.GetString("PromoCodeIsNotActivated", resourceCulture);
            }
        }
        
        public static string PromoCodeNotFound {
            get {
                return ResourceManager.GetString("PromoCodeNotFound", resourceCulture);
            }
        }
        
        public static string RegLink {
            get {
                return ResourceManager.GetString("RegLink", resourceCulture);
            }
        }
        
        public static string RestaurateurSmsWelcomeMessageFormat {
            get {
                return ResourceManager.GetString("RestaurateurSmsWelcomeMessageFormat", resourceCulture);
            }
        }
        
        public static string SexFemale {
            get {
                return ResourceManager.GetString("SexFemale", resourceCulture);
            }
        }
        
        public static string SexMale {
            get {
                return ResourceManager.GetString("SexMale", resourceCulture);
            }
        }
        
        public static string SplitAlreadyFinished {
            get {
                return ResourceManager.GetString("SplitAlreadyFinished", resourceCulture);
            }
        }
        
        public static string SumForBalanceChangeZero {
            get {
                return ResourceManager.GetString("SumForBalanceChangeZero", resourceCulture);
            }
        }
        
        public static string TrackLengthIsInvalid {
            get {
                return ResourceManager.GetString("TrackLengthIsInvalid", resourceCulture);
            }
        }
        
        public static string TrackShouldNotBeEmpty {
            get {
                return ResourceManager.GetString("TrackShouldNotBeEmpty", resourceCulture);
            }
        }
        
        public static string UserInfoRequiredForPayment {
            get {
                return ResourceManager.GetString("UserInfoRequiredForPayment", resourceCulture);
            }
        }
        
        public static string UserIsInBlackList {
            get {
                return ResourceManager.GetString("UserIsInBlackList", resourceCulture);
            }
        }
        
        public static string UserNotFound {
            get {
                return ResourceManager.GetString("UserNotFound", resourceCulture);
            }
        }
        
        public static string WrongOrganizationOrNetworkId {
            get {
                return ResourceManager.GetString("WrongOrganizationOrNetworkId", resourceCulture);
            }
        }
    }
}
