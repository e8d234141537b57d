/*
 * Before the schema update, drops the PosDiscountThresholdSettingsItem and
 * PosDiscountThresholdSettings tables, each only if it is present.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	internal sealed class RemovePosDiscountThresholdSettingsUpgrade : AbstractUpgradeScript
	{
		public override string Code => "RemovePosDiscountThresholdSettingsUpgrade";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			// Each table is checked on its own, so a run that dropped only one of them can finish.
			if(TableExists("PosDiscountThresholdSettingsItem"))
			{
				DropTable("PosDiscountThresholdSettingsItem");
			}

			if(TableExists("PosDiscountThresholdSettings"))
			{
				DropTable("PosDiscountThresholdSettings");
			}
		}
	}
}
