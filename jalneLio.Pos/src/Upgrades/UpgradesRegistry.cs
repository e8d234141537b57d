/*
 * Lists the database upgrade scripts in the order written. UpgradeScripts holds the main sequence,
 * and AlwaysRunnableUpgradeScripts holds two index creations. Both arrays are fixed at
 * construction. Each script identifies itself through its Code string.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
    public sealed class UpgradesRegistry : IUpgradesRegistry
    {
        public IUpgradeScript[] UpgradeScripts { get; }
        public IUpgradeScript[] AlwaysRunnableUpgradeScripts { get; }

        public UpgradesRegistry()
        {
            // The rename of PosJalneLioOrganizationInfo to PosBonusSettings comes first. It is
            // placed ahead of scripts such as SetWebInterfaceUrlUpgrade, which address
            // PosBonusSettings by its new name.
            UpgradeScripts = new IUpgradeScript[]
            {
                new RenamePosJalneLioOrganizationInfoInPosBonusSettingsUpgrade(),

                new ChequeSettingsItemCommentColumnTypeUpgrade(),
                new PosChequeSettingsFootersUpgrade(),

                new PosBonusSettingsAllowPaymentWithoutPhotoUpgrade(),

                new CreateSmsTemplateTextColumnUpgrade(),

                new PosBonusSettingsRequireUserInfoUpgrade(),

                new IntroductionOfDiscountsUpgrade(),

                new PosBonusThresholdSettingsItemCurrencyUpgrade(),

                new DropPosOrderOnlinePaymentsTableUpgrade(),

                new PosBonusSettingsPromoCodeLengthSecondUpgrade(),

                new PosJalneLioOrderExtendModelSecondUpgrade(),

                new PosOrderItemProductNameUpgrade(),

                new PosBonusSettingsRequiredChequeSumUpgrade(),

                new PosOrderItemCommentFieldLengthUpgrade(),
                
                new PosBonusSettingsAddReplenishForChangeUpgrade(),

                new PosOrderPayedEventDeletePromoCodeUpgrade(),

                new AddBillFooterForKnownUserColumnUpgrade(),

                new RemovePosUserInfoTablesUpgrade(),

                new DropQuartzTablesUpgrade(),

                new RemovePosOrderDividedByCashRegistersUpgrade(),

                new PosBonusSettingsOrganizationCashSystemDeleteUpgrade(),

                new RemovePosDiscountThresholdSettingsUpgrade(),
                
                new ReplicationTablesUpgrade(),

                new SetWebInterfaceUrlUpgrade(),

                new PosOrderInfoPromoCodeNullUpgrade(),

                new RestorePosOrderInfoIsSentUpgrade(),

                new PosOrderItemAddExtrachargeAndDiscountUpgrade(),
                new PosOrderInfoMultiFrUpgrade(),
            };

            // ThresholdSettingsIndexCreationUpgrade works in UpgradeAfterSchemaUpdated and calls
            // CreateIndex with no existence check of its own, unlike the guarded scripts in the
            // first list.
            AlwaysRunnableUpgradeScripts = new IUpgradeScript[]
            {
                new ThresholdSettingsIndexCreationUpgrade(),
                new AddPosOrderItemOrderIdIndexUpgrade()
            };
        }
    }
}
