/*
 * After the schema update, creates an index on the PosBonusThresholdSettingsId column of
 * PosBonusThresholdSettingsItem.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
    internal sealed class ThresholdSettingsIndexCreationUpgrade : AbstractUpgradeScript
    {
        public override string Code { get { return "ThresholdSettingsIndexCreationUpgrade"; } }

        protected override void UpgradeAfterSchemaUpdated()
        {
            CreateIndex("IDX_PosBonusThresholdSettings", "PosBonusThresholdSettingsItem", "PosBonusThresholdSettingsId");
        }
    }
}
