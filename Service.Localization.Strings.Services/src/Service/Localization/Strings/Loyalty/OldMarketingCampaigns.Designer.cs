namespace Service.Localization.Strings.Loyalty {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class OldMarketingCampaigns {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal OldMarketingCampaigns() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Service.Localization.Strings.Loyalty.OldMarketingCampaigns", typeof(OldMarketingCampaigns).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ActionAdditionalBonusDescription {
            get {
                return ResourceManager.GetString("ActionAdditionalBonusDescription", resourceCulture);
            }
        }
        
        public static string ActionAdditionalBonusDescriptionFull {
            get {
                return ResourceManager.GetString("ActionAdditionalBonusDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionAdditionalBonusFixedSumChequeTextHelp {
            get {
                return ResourceManager.GetString("ActionAdditionalBonusFixedSumChequeTextHelp", resourceCulture);
            }
        }
        
        public static string ActionAdditionalBonusFixedSumDescription {
            get {
                return ResourceManager.GetString("ActionAdditionalBonusFixedSumDescription", resourceCulture);
            }
        }
        
        public static string ActionAdditionalBonusFixedSumDescriptionFull {
            get {
                return ResourceManager.GetString("ActionAdditionalBonusFixedSumDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionAdditionalBonusFixedSumName {
            get {
                return ResourceManager.GetString("ActionAdditionalBonusFixedSumName", resourceCulture);
            }
        }
        
        public static string ActionAdditionalBonusFixedSumWalletDescription {
            get {
                return ResourceManager.GetString("ActionAdditionalBonusFixedSumWalletDescription", resourceCulture);
            }
        }
        
        public static string ActionAdditionalBonusName {
            get {
                return ResourceManager.GetString("ActionAdditionalBonusName", resourceCulture);
            }
        }
        
        public static string ActionAddVirtualCardDescriptionFull {
            get {
                return ResourceManager.GetString("ActionAddVirtualCardDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionAddVirtualCardHelp {
            get {
                return ResourceManager.GetString("ActionAddVirtualCardHelp", resourceCulture);
            }
        }
        
        public static string ActionAddVirtualCardName {
            get {
                return ResourceManager.GetString("ActionAddVirtualCardName", resourceCulture);
            }
        }
        
        public static string ActionBonusBoostDescriptionAmount {
            get {
                return ResourceManager.GetString("ActionBonusBoostDescriptionAmount", resourceCulture);
            }
        }
        
        public static string ActionBonusBoostDescriptionFull {
            get {
                return ResourceManager.GetString("ActionBonusBoostDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionBonusBoostDescriptionOperation {
            get {
                return ResourceManager.GetString("ActionBonusBoostDescriptionOperation", resourceCulture);
            }
        }
        
        public static string ActionBonusBoostName {
            get {
                return ResourceManager.GetString("ActionBonusBoostName", resourceCulture);
            }
        }
        
        public static string ActionDiscountCodeDescriptionFull {
            get {
                return ResourceManager.GetString("ActionDiscountCodeDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionDiscountCodeName {
            get {
                return ResourceManager.GetString("ActionDiscountCodeName", resourceCulture);
            }
        }
        
        public static string ActionOrderFixedSumDiscountDescription {
            get {
                return ResourceManager.GetString("ActionOrderFixedSumDiscountDescription", resourceCulture);
            }
        }
        
        public static string ActionOrderFixedSumDiscountDescriptionFull {
            get {
                return ResourceManager.GetString("ActionOrderFixedSumDiscountDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionOrderFixedSumDiscountName {
            get {
                return ResourceManager.GetString("ActionOrderFixedSumDiscountName", resourceCulture);
            }
        }
        
        public static string ActionPaymentChequeTextHelp {
            get {
                return ResourceManager.GetString("ActionPaymentChequeTextHelp", resourceCulture);
            }
        }
        
        public static string ActionPaymentDescription {
            get {
                return ResourceManager.GetString("ActionPaymentDescription", resourceCulture);
            }
        }
        
        public static string ActionPaymentDescriptionFull {
            get {
                return ResourceManager.GetString("ActionPaymentDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionPaymentName {
            get {
                return ResourceManager.GetString("ActionPaymentName", resourceCulture);
            }
        }
        
        public static string ActionPresentBonusDescription {
            get {
                return ResourceManager.GetString("ActionPresentBonusDescription", resourceCulture);
            }
        }
        
        public static string ActionPresentBonusDescriptionFull {
            get {
                return ResourceManager.GetString("ActionPresentBonusDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionPresentBonusName {
            get {
                return ResourceManager.GetString("ActionPresentBonusName", resourceCulture);
            }
        }
        
        public static string ActionReferentBonusDescription {
            get {
                return ResourceManager.GetString("ActionReferentBonusDescription", resourceCulture);
            }
        }
        
        public static string ActionReferentBonusDescriptionFull {
            get {
                return ResourceManager.GetString("ActionReferentBonusDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionReferentBonusName {
            get {
                return ResourceManager.GetString("ActionReferentBonusName", resourceCulture);
            }
        }
        
        public static string ActionReferentProductCode {
            get {
                return ResourceManager.GetString("ActionReferentProductCode", resourceCulture);
            }
        }
        
        public static string ActionReferentWelcomeBonus {
            get {
                return ResourceManager.GetString("ActionReferentWelcomeBonus", resourceCulture);
            }
        }
        
        public static string ActionRemoveGuestCategoryDescription {
            get {
                return ResourceManager.GetString("ActionRemoveGuestCategoryDescription", resourceCulture);
            }
        }
        
        public static string ActionRemoveGuestCategoryDescriptionFull {
            get {
                return ResourceManager.GetString("ActionRemoveGuestCategoryDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionRemoveGuestCategoryName {
            get {
                return ResourceManager.GetString("ActionRemoveGuestCategoryName", resourceCulture);
            }
        }
        
        public static string ActionResetBalanceBonusExpirationPeriodInDays {
            get {
                return ResourceManager.GetString("ActionResetBalanceBonusExpirationPeriodInDays", resourceCulture);
            }
        }
        
        public static string ActionResetBalanceBonusWalletCode {
            get {
                return ResourceManager.GetString("ActionResetBalanceBonusWalletCode", resourceCulture);
            }
        }
        
        public static string ActionResetBalanceDescriptionFull {
            get {
                return ResourceManager.GetString("ActionResetBalanceDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionResetBalanceMessage {
            get {
                return ResourceManager.GetString("ActionResetBalanceMessage", resourceCulture);
            }
        }
        
        public static string ActionResetBalanceName {
            get {
                return ResourceManager.GetString("ActionResetBalanceName", resourceCulture);
            }
        }
        
        public static string ActionResetBonusDescription {
            get {
                return ResourceManager.GetString("ActionResetBonusDescription", resourceCulture);
            }
        }
        
        public static string ActionResetBonusDescriptionBonus {
            get {
                return ResourceManager.GetString("ActionResetBonusDescriptionBonus", resourceCulture);
            }
        }
        
        public static string ActionSendSmsDescriptionFull {
            get {
                return ResourceManager.GetString("ActionSendSmsDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionSendSmsName {
            get {
                return ResourceManager.GetString("ActionSendSmsName", resourceCulture);
            }
        }
        
        public static string ActionSendSubscriptionDescription {
            get {
                return ResourceManager.GetString("ActionSendSubscriptionDescription", resourceCulture);
            }
        }
        
        public static string ActionSendSubscriptionDescriptionFull {
            get {
                return ResourceManager.GetString("ActionSendSubscriptionDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionSendSubscriptionName {
            get {
                return ResourceManager.GetString("ActionSendSubscriptionName", resourceCulture);
            }
        }
        
        public static string ActionSetGuestCategoryDescription {
            get {
                return ResourceManager.GetString("ActionSetGuestCategoryDescription", resourceCulture);
            }
        }
        
        public static string ActionSetGuestCategoryDescriptionFull {
            get {
                return ResourceManager.GetString("ActionSetGuestCategoryDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionSetGuestCategoryName {
            get {
                return ResourceManager.GetString("ActionSetGuestCategoryName", resourceCulture);
            }
        }
        
        public static string ActionSpecialPriceDescription {
            get {
                return ResourceManager.GetString("ActionSpecialPriceDescription", resourceCulture);
            }
        }
        
        public static string ActionSpecialPriceDescriptionFull {
            get {
                return ResourceManager.GetString("ActionSpecialPriceDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionSpecialPriceName {
            get {
                return ResourceManager.GetString("ActionSpecialPriceName", resourceCulture);
            }
        }
        
        public static string ActionZeroBalanceDescription {
            get {
                return ResourceManager.GetString("ActionZeroBalanceDescription", resourceCulture);
            }
        }
        
        public static string ActionZeroBalanceDescriptionFull {
            get {
                return ResourceManager.GetString("ActionZeroBalanceDescriptionFull", resourceCulture);
            }
        }
        
        public static string ActionZeroBalanceHelp {
            get {
                return ResourceManager.GetString("ActionZeroBalanceHelp", resourceCulture);
            }
        }
        
        public static string ActionZeroBalanceName {
            get {
                return ResourceManager.GetString("ActionZeroBalanceName", resourceCulture);
            }
        }
        
        public static string AllExceptSelectedProducts {
            get {
                return ResourceManager.GetString("AllExceptSelectedProducts", resourceCulture);
            }
        }
        
        public static string AllowMinusBalance {
            get {
                return ResourceManager.GetString("AllowMinusBalance", resourceCulture);
            }
        }
        
        public static string AllProducts {
            get {
                return ResourceManager.GetString("AllProducts", resourceCulture);
            }
        }
        
        public static string Any {
            get {
                return ResourceManager.GetString("Any", resourceCulture);
            }
        }
        
        public static string Birthday {
            get {
                return ResourceManager.GetString("Birthday", resourceCulture);
            }
        }
        
        public static string BonusFixedSum {
            get {
                return ResourceManager.GetString("BonusFixedSum", resourceCulture);
            }
        }
        
        public static string BonusPercent {
            get {
                return ResourceManager.GetString("BonusPercent", resourceCulture);
            }
        }
        
        public static string ChequeTextAddMoneyinWallet {
            get {
                return ResourceManager.GetString("ChequeTextAddMoneyinWallet", resourceCulture);
            }
        }
        
        public static string ChequeTextCurrentBalance {
            get {
                return ResourceManager.GetString("ChequeTextCurrentBalance", resourceCulture);
            }
        }
        
        public static string ChequeTextCurrentLimit {
            get {
                return ResourceManager.GetString("ChequeTextCurrentLimit", resourceCulture);
            }
        }
        
        public static string ChequeTexts {
            get {
                return ResourceManager.GetString("ChequeTexts", resourceCulture);
            }
        }
        
        public static string City {
            get {
                return ResourceManager.GetString("City", resourceCulture);
            }
        }
        
        public static string ConditionActionExecutionDescription {
            get {
                return ResourceManager.GetString("ConditionActionExecutionDescription", resourceCulture);
            }
        }
        
        public static string ConditionActionExecutionDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionActionExecutionDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionActionExecutionName {
            get {
                return ResourceManager.GetString("ConditionActionExecutionName", resourceCulture);
            }
        }
        
        public static string ConditionBirthdayDescription {
            get {
                return ResourceManager.GetString("ConditionBirthdayDescription", resourceCulture);
            }
        }
        
        public static string ConditionBirthdayDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionBirthdayDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionBirthdayName {
            get {
                return ResourceManager.GetString("ConditionBirthdayName", resourceCulture);
            }
        }
        
        public static string ConditionBirthdaySoonDescription {
            get {
                return ResourceManager.GetString("ConditionBirthdaySoonDescription", resourceCulture);
            }
        }
        
        public static string ConditionBirthdaySoonDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionBirthdaySoonDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionBirthdaySoonHelp {
            get {
                return ResourceManager.GetString("ConditionBirthdaySoonHelp", resourceCulture);
            }
        }
        
        public static string ConditionBirthdaySoonName {
            get {
                return ResourceManager.GetString("ConditionBirthdaySoonName", resourceCulture);
            }
        }
        
        public static string ConditionDeliveryDescription {
            get {
                return ResourceManager.GetString("ConditionDeliveryDescription", resourceCulture);
            }
        }
        
        public static string ConditionDeliveryDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionDeliveryDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionDeliveryName {
            get {
                return ResourceManager.GetString("ConditionDeliveryName", resourceCulture);
            }
        }
        
        public static string ConditionGuestCategoryDescription {
            get {
                return ResourceManager.GetString("ConditionGuestCategoryDescription", resourceCulture);
            }
        }
        
        public static string ConditionGuestCategoryDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionGuestCategoryDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionGuestCategoryHelp {
            get {
                return ResourceManager.GetString("ConditionGuestCategoryHelp", resourceCulture);
            }
        }
        
        public static string ConditionGuestCategoryName {
            get {
                return ResourceManager.GetString("ConditionGuestCategoryName", resourceCulture);
            }
        }
        
        public static string ConditionGuestRankDescription {
            get {
                return ResourceManager.GetString("ConditionGuestRankDescription", resourceCulture);
            }
        }
        
        public static string ConditionGuestRankDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionGuestRankDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionGuestRankHelp {
            get {
                return ResourceManager.GetString("ConditionGuestRankHelp", resourceCulture);
            }
        }
        
        public static string ConditionGuestRankName {
            get {
                return ResourceManager.GetString("ConditionGuestRankName", resourceCulture);
            }
        }
        
        public static string ConditionHappyHourDescription {
            get {
                return ResourceManager.GetString("ConditionHappyHourDescription", resourceCulture);
            }
        }
        
        public static string ConditionHappyHourDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionHappyHourDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionHappyHourDescriptionItem {
            get {
                return ResourceManager.GetString("ConditionHappyHourDescriptionItem", resourceCulture);
            }
        }
        
        public static string ConditionHappyHourName {
            get {
                return ResourceManager.GetString("ConditionHappyHourName", resourceCulture);
            }
        }
        
        public static string ConditionHolidaySoonDescription {
            get {
                return ResourceManager.GetString("ConditionHolidaySoonDescription", resourceCulture);
            }
        }
        
        public static string ConditionHolidaySoonDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionHolidaySoonDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionHolidaySoonHelp {
            get {
                return ResourceManager.GetString("ConditionHolidaySoonHelp", resourceCulture);
            }
        }
        
        public static string ConditionHolidaySoonName {
            get {
                return ResourceManager.GetString("ConditionHolidaySoonName", resourceCulture);
            }
        }
        
        public static string ConditionItemsCountDescription {
            get {
                return ResourceManager.GetString("ConditionItemsCountDescription", resourceCulture);
            }
        }
        
        public static string ConditionItemsCountDescriptionPart1 {
            get {
                return ResourceManager.GetString("ConditionItemsCountDescriptionPart1", resourceCulture);
            }
        }
        
        public static string ConditionItemsCountDescriptionPart2 {
            get {
                return ResourceManager.GetString("ConditionItemsCountDescriptionPart2", resourceCulture);
            }
        }
        
        public static string ConditionItemsCountDescriptionPart3 {
            get {
                return ResourceManager.GetString("ConditionItemsCountDescriptionPart3", resourceCulture);
            }
        }
        
        public static string ConditionItemsCountMultiplicityDescription {
            get {
                return ResourceManager.GetString("ConditionItemsCountMultiplicityDescription", resourceCulture);
            }
        }
        
        public static string ConditionMarketingCampaignBoughtDescription {
            get {
                return ResourceManager.GetString("ConditionMarketingCampaignBoughtDescription", resourceCulture);
            }
        }
        
        public static string ConditionMarketingCampaignBoughtDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionMarketingCampaignBoughtDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionMarketingCampaignBoughtHelp {
            get {
                return ResourceManager.GetString("ConditionMarketingCampaignBoughtHelp", resourceCulture);
            }
        }
        
        public static string ConditionMarketingCampaignBoughtName {
            get {
                return ResourceManager.GetString("ConditionMarketingCampaignBoughtName", resourceCulture);
            }
        }
        
        public static string ConditionMobilePaymentConditionDescription {
            get {
                return ResourceManager.GetString("ConditionMobilePaymentConditionDescription", resourceCulture);
            }
        }
        
        public static string ConditionMobilePaymentConditionHelp {
            get {
                return ResourceManager.GetString("ConditionMobilePaymentConditionHelp", resourceCulture);
            }
        }
        
        public static string ConditionMobilePaymentDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionMobilePaymentDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionMobilePaymentName {
            get {
                return ResourceManager.GetString("ConditionMobilePaymentName", resourceCulture);
            }
        }
        
        public static string ConditionNotVisitedManyDaysDescription {
            get {
                return ResourceManager.GetString("ConditionNotVisitedManyDaysDescription", resourceCulture);
            }
        }
        
        public static string ConditionNotVisitedManyDaysDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionNotVisitedManyDaysDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionNotVisitedManyDaysHelp {
            get {
                return ResourceManager.GetString("ConditionNotVisitedManyDaysHelp", resourceCulture);
            }
        }
        
        public static string ConditionNotVisitedManyDaysName {
            get {
                return ResourceManager.GetString("ConditionNotVisitedManyDaysName", resourceCulture);
            }
        }
        
        public static string ConditionOrderSumDescription {
            get {
                return ResourceManager.GetString("ConditionOrderSumDescription", resourceCulture);
            }
        }
        
        public static string ConditionOrderSumDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionOrderSumDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionOrderSumMultiplicityDescription {
            get {
                return ResourceManager.GetString("ConditionOrderSumMultiplicityDescription", resourceCulture);
            }
        }
        
        public static string ConditionOrderSumName {
            get {
                return ResourceManager.GetString("ConditionOrderSumName", resourceCulture);
            }
        }
        
        public static string ConditionOrderSumPeriodDescription {
            get {
                return ResourceManager.GetString("ConditionOrderSumPeriodDescription", resourceCulture);
            }
        }
        
        public static string ConditionProductGroupDescription {
            get {
                return ResourceManager.GetString("ConditionProductGroupDescription", resourceCulture);
            }
        }
        
        public static string ConditionProductGroupDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionProductGroupDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionProductGroupName {
            get {
                return ResourceManager.GetString("ConditionProductGroupName", resourceCulture);
            }
        }
        
        public static string ConditionProductInOrderDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionProductInOrderDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionProductInOrderName {
            get {
                return ResourceManager.GetString("ConditionProductInOrderName", resourceCulture);
            }
        }
        
        public static string ConditionRegistrationDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionRegistrationDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionRegistrationHelp {
            get {
                return ResourceManager.GetString("ConditionRegistrationHelp", resourceCulture);
            }
        }
        
        public static string ConditionRegistrationName {
            get {
                return ResourceManager.GetString("ConditionRegistrationName", resourceCulture);
            }
        }
        
        public static string ConditionSexConditionDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionSexConditionDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionSexConditionHelp {
            get {
                return ResourceManager.GetString("ConditionSexConditionHelp", resourceCulture);
            }
        }
        
        public static string ConditionSexDescription {
            get {
                return ResourceManager.GetString("ConditionSexDescription", resourceCulture);
            }
        }
        
        public static string ConditionSexName {
            get {
                return ResourceManager.GetString("ConditionSexName", resourceCulture);
            }
        }
        
        public static string ConditionStoredCampaignDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionStoredCampaignDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionStoredCampaignHelp {
            get {
                return ResourceManager.GetString("ConditionStoredCampaignHelp", resourceCulture);
            }
        }
        
        public static string ConditionStoredCampaignName {
            get {
                return ResourceManager.GetString("ConditionStoredCampaignName", resourceCulture);
            }
        }
        
        public static string ConditionUserFilledFormDescription {
            get {
                return ResourceManager.GetString("ConditionUserFilledFormDescription", resourceCulture);
            }
        }
        
        public static string ConditionUserFilledFormDescriptionDuringCampaign {
            get {
                return ResourceManager.GetString("ConditionUserFilledFormDescriptionDuringCampaign", resourceCulture);
            }
        }
        
        public static string ConditionUserFilledFormDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionUserFilledFormDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionUserFilledFormName {
            get {
                return ResourceManager.GetString("ConditionUserFilledFormName", resourceCulture);
            }
        }
        
        public static string ConditionUserReferralDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionUserReferralDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionUserReferralHelp {
            get {
                return ResourceManager.GetString("ConditionUserReferralHelp", resourceCulture);
            }
        }
        
        public static string ConditionUserReferralName {
            get {
                return ResourceManager.GetString("ConditionUserReferralName", resourceCulture);
            }
        }
        
        public static string ConditionVisitsFrequencyDescription {
            get {
                return ResourceManager.GetString("ConditionVisitsFrequencyDescription", resourceCulture);
            }
        }
        
        public static string ConditionVisitsFrequencyDescriptionFull {
            get {
                return ResourceManager.GetString("ConditionVisitsFrequencyDescriptionFull", resourceCulture);
            }
        }
        
        public static string ConditionVisitsFrequencyName {
            get {
                return ResourceManager.GetString("ConditionVisitsFrequencyName", resourceCulture);
            }
        }
        
        public static string CurrentBalance {
            get {
                return ResourceManager.GetString("CurrentBalance", resourceCulture);
            }
        }
        
        public static string CurrentLimitForToday {
            get {
                return ResourceManager.GetString("CurrentLimitForToday", resourceCulture);
            }
        }
        
        public static string Daily {
            get {
                return ResourceManager.GetString("Daily", resourceCulture);
            }
        }
        
        public static string DateNearType {
            get {
                return ResourceManager.GetString("DateNearType", resourceCulture);
            }
        }
        
        public static string DateNearTypeAfter {
            get {
                return ResourceManager.GetString("DateNearTypeAfter", resourceCulture);
            }
        }
        
        public static string DateNearTypeBefore {
            get {
                return ResourceManager.GetString("DateNearTypeBefore", resourceCulture);
            }
        }
        
        public static string DayLimit {
            get {
                return ResourceManager.GetString("DayLimit", resourceCulture);
            }
        }
        
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        public static string DaysAfter {
            get {
                return ResourceManager.GetString("DaysAfter", resourceCulture);
            }
        }
        
        public static string DaysBefore {
            get {
                return ResourceManager.GetString("DaysBefore", resourceCulture);
            }
        }
        
        public static string Decrease {
            get {
                return ResourceManager.GetString("Decrease", resourceCulture);
            }
        }
        
        public static string DeliveryCityDescription {
            get {
                return ResourceManager.GetString("DeliveryCityDescription", resourceCulture);
            }
        }
        
        public static string DeliveryCityHelp {
            get {
                return ResourceManager.GetString("DeliveryCityHelp", resourceCulture);
            }
        }
        
        public static string DeliveryMan {
            get {
                return ResourceManager.GetString("DeliveryMan", resourceCulture);
            }
        }
        
        public static string DeliveryMarketingSource {
            get {
                return ResourceManager.GetString("DeliveryMarketingSource", resourceCulture);
            }
        }
        
        public static string DeliveryMarketingSourceDescription {
            get {
                return ResourceManager.GetString("DeliveryMarketingSourceDescription", resourceCulture);
            }
        }
        
        public static string DeliveryMarketingSourceHelp {
            get {
                return ResourceManager.GetString("DeliveryMarketingSourceHelp", resourceCulture);
            }
        }
        
        public static string DeliveryRegionDescription {
            get {
                return ResourceManager.GetString("DeliveryRegionDescription", resourceCulture);
            }
        }
        
        public static string DeliveryRegionHelp {
            get {
                return ResourceManager.GetString("DeliveryRegionHelp", resourceCulture);
            }
        }
        
        public static string DeliverySource {
            get {
                return ResourceManager.GetString("DeliverySource", resourceCulture);
            }
        }
        
        public static string DeliverySourceDescription {
            get {
                return ResourceManager.GetString("DeliverySourceDescription", resourceCulture);
            }
        }
        
        public static string DeliverySourceHelp {
            get {
                return ResourceManager.GetString("DeliverySourceHelp", resourceCulture);
            }
        }
        
        public static string DeliveryStreetDescription {
            get {
                return ResourceManager.GetString("DeliveryStreetDescription", resourceCulture);
            }
        }
        
        public static string DeliveryStreetHelp {
            get {
                return ResourceManager.GetString("DeliveryStreetHelp", resourceCulture);
            }
        }
        
        public static string DeliveryType {
            get {
                return ResourceManager.GetString("DeliveryType", resourceCulture);
            }
        }
        
        public static string DiscountCode {
            get {
                return ResourceManager.GetString("DiscountCode", resourceCulture);
            }
        }
        
        public static string DiscountCodeDescription {
            get {
                return ResourceManager.GetString("DiscountCodeDescription", resourceCulture);
            }
        }
        
        public static string DiscountPercentageSuffix {
            get {
                return ResourceManager.GetString("DiscountPercentageSuffix", resourceCulture);
            }
        }
        
        public static string DiscountPersentage {
            get {
                return ResourceManager.GetString("DiscountPersentage", resourceCulture);
            }
        }
        
        public static string DiscountSum {
            get {
                return ResourceManager.GetString("DiscountSum", resourceCulture);
            }
        }
        
        public static string DiscountSumSuffix {
            get {
                return ResourceManager.GetString("DiscountSumSuffix", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string Equal {
            get {
                return ResourceManager.GetString("Equal", resourceCulture);
            }
        }
        
        public static string ExecutionCount {
            get {
                return ResourceManager.GetString("ExecutionCount", resourceCulture);
            }
        }
        
        public static string FixedDiscountSum {
            get {
                return ResourceManager.GetString("FixedDiscountSum", resourceCulture);
            }
        }
        
        public static string FixedPrice {
            get {
                return ResourceManager.GetString("FixedPrice", resourceCulture);
            }
        }
        
        public static string FixedPriceSuffix {
            get {
                return ResourceManager.GetString("FixedPriceSuffix", resourceCulture);
            }
        }
        
        public static string FormWasFilledDuringTheCampaign {
            get {
                return ResourceManager.GetString("FormWasFilledDuringTheCampaign", resourceCulture);
            }
        }
        
        public static string FreeProductSuffix {
            get {
                return ResourceManager.GetString("FreeProductSuffix", resourceCulture);
            }
        }
        
        public static string Greater {
            get {
                return ResourceManager.GetString("Greater", resourceCulture);
            }
        }
        
        public static string GreaterOrEqual {
            get {
                return ResourceManager.GetString("GreaterOrEqual", resourceCulture);
            }
        }
        
        public static string GuestCategories {
            get {
                return ResourceManager.GetString("GuestCategories", resourceCulture);
            }
        }
        
        public static string GuestCategory {
            get {
                return ResourceManager.GetString("GuestCategory", resourceCulture);
            }
        }
        
        public static string GuestRank {
            get {
                return ResourceManager.GetString("GuestRank", resourceCulture);
            }
        }
        
        public static string HappyHour {
            get {
                return ResourceManager.GetString("HappyHour", resourceCulture);
            }
        }
        
        public static string HolidayDayAndMonth {
            get {
                return ResourceManager.GetString("HolidayDayAndMonth", resourceCulture);
            }
        }
        
        public static string Image {
            get {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }
        
        public static string Increase {
            get {
                return ResourceManager.GetString("Increase", resourceCulture);
            }
        }
        
        public static string InLastDays {
            get {
                return ResourceManager.GetString("InLastDays", resourceCulture);
            }
        }
        
        public static string ItemsCountIsGreaterOrEqualThan {
            get {
                return ResourceManager.GetString("ItemsCountIsGreaterOrEqualThan", resourceCulture);
            }
        }
        
        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }
        
        public static string Less {
            get {
                return ResourceManager.GetString("Less", resourceCulture);
            }
        }
        
        public static string LessOrEqual {
            get {
                return ResourceManager.GetString("LessOrEqual", resourceCulture);
            }
        }
        
        public static string MonthLimit {
            get {
                return ResourceManager.GetString("MonthLimit", resourceCulture);
            }
        }
        
        public static string Monthly {
            get {
                return ResourceManager.GetString("Monthly", resourceCulture);
            }
        }
        
        public static string MultiplicityEnabled {
            get {
                return ResourceManager.GetString("MultiplicityEnabled", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string NotEnabled {
            get {
                return ResourceManager.GetString("NotEnabled", resourceCulture);
            }
        }
        
        public static string NotSet {
            get {
                return ResourceManager.GetString("NotSet", resourceCulture);
            }
        }
        
        public static string OfferToChooseADishAtTheCashDesk {
            get {
                return ResourceManager.GetString("OfferToChooseADishAtTheCashDesk", resourceCulture);
            }
        }
        
        public static string OnlySelectedProducts {
            get {
                return ResourceManager.GetString("OnlySelectedProducts", resourceCulture);
            }
        }
        
        public static string OperationAmount {
            get {
                return ResourceManager.GetString("OperationAmount", resourceCulture);
            }
        }
        
        public static string OperationCheck {
            get {
                return ResourceManager.GetString("OperationCheck", resourceCulture);
            }
        }
        
        public static string OrderSumPeriodIsLessThan {
            get {
                return ResourceManager.GetString("OrderSumPeriodIsLessThan", resourceCulture);
            }
        }
        
        public static string OrJoin {
            get {
                return ResourceManager.GetString("OrJoin", resourceCulture);
            }
        }
        
        public static string PaymentType {
            get {
                return ResourceManager.GetString("PaymentType", resourceCulture);
            }
        }
        
        public static string PeriodIsLessThan {
            get {
                return ResourceManager.GetString("PeriodIsLessThan", resourceCulture);
            }
        }
        
        public static string Phone {
            get {
                return ResourceManager.GetString("Phone", resourceCulture);
            }
        }
        
        public static string PresentCode {
            get {
                return ResourceManager.GetString("PresentCode", resourceCulture);
            }
        }
        
        public static string PresentEqualsToCondition {
            get {
                return ResourceManager.GetString("PresentEqualsToCondition", resourceCulture);
            }
        }
        
        public static string ProductMasks {
            get {
                return ResourceManager.GetString("ProductMasks", resourceCulture);
            }
        }
        
        public static string ProductsLeftMacro {
            get {
                return ResourceManager.GetString("ProductsLeftMacro", resourceCulture);
            }
        }
        
        public static string Region {
            get {
                return ResourceManager.GetString("Region", resourceCulture);
            }
        }
        
        public static string ReorderPeriod {
            get {
                return ResourceManager.GetString("ReorderPeriod", resourceCulture);
            }
        }
        
        public static string RequireBirthday {
            get {
                return ResourceManager.GetString("RequireBirthday", resourceCulture);
            }
        }
        
        public static string RequireEmail {
            get {
                return ResourceManager.GetString("RequireEmail", resourceCulture);
            }
        }
        
        public static string RequireImage {
            get {
                return ResourceManager.GetString("RequireImage", resourceCulture);
            }
        }
        
        public static string RequireLastName {
            get {
                return ResourceManager.GetString("RequireLastName", resourceCulture);
            }
        }
        
        public static string RequireName {
            get {
                return ResourceManager.GetString("RequireName", resourceCulture);
            }
        }
        
        public static string RequirePhone {
            get {
                return ResourceManager.GetString("RequirePhone", resourceCulture);
            }
        }
        
        public static string RequireSex {
            get {
                return ResourceManager.GetString("RequireSex", resourceCulture);
            }
        }
        
        public static string SelfPickup {
            get {
                return ResourceManager.GetString("SelfPickup", resourceCulture);
            }
        }
        
        public static string SendSmsRegLink {
            get {
                return ResourceManager.GetString("SendSmsRegLink", resourceCulture);
            }
        }
        
        public static string SendSmsStart {
            get {
                return ResourceManager.GetString("SendSmsStart", resourceCulture);
            }
        }
        
        public static string SendSmsTextField {
            get {
                return ResourceManager.GetString("SendSmsTextField", resourceCulture);
            }
        }
        
        public static string Sex {
            get {
                return ResourceManager.GetString("Sex", resourceCulture);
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
        
        public static string Street {
            get {
                return ResourceManager.GetString("Street", resourceCulture);
            }
        }
        
        public static string Subscription {
            get {
                return ResourceManager.GetString("Subscription", resourceCulture);
            }
        }
        
        public static string SumCantBeEmptyWithCurrentPeriodicity {
            get {
                return ResourceManager.GetString("SumCantBeEmptyWithCurrentPeriodicity", resourceCulture);
            }
        }
        
        public static string SumOfOrder {
            get {
                return ResourceManager.GetString("SumOfOrder", resourceCulture);
            }
        }
        
        public static string TresholdIsGreaterThan {
            get {
                return ResourceManager.GetString("TresholdIsGreaterThan", resourceCulture);
            }
        }
        
        public static string VisitsIsGreaterOrEqualThan {
            get {
                return ResourceManager.GetString("VisitsIsGreaterOrEqualThan", resourceCulture);
            }
        }
        
        public static string Wallet {
            get {
                return ResourceManager.GetString("Wallet", resourceCulture);
            }
        }
        
        public static string WeekLimit {
            get {
                return ResourceManager.GetString("WeekLimit", resourceCulture);
            }
        }
        
        public static string Weekly {
            get {
                return ResourceManager.GetString("Weekly", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
