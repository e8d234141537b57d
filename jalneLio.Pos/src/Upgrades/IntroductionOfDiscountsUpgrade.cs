/*
 * Before the schema update, and in one transaction, renames the PosChequeSettings tables to their
 * PosBonusThreshold names and renames the parent key column.
 */
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	internal sealed class IntroductionOfDiscountsUpgrade : AbstractUpgradeScript
	{
		protected override void UpgradeBeforeSchemaUpdated()
		{
			CurrentSessionManager.RunTransacted(s =>
			{
				if(TableExists(s, "PosChequeSettings"))
				{
					RenameTable("PosChequeSettings", "PosBonusThresholdSettings");
				}

				if(TableExists(s, "PosChequeSettingsItem"))
				{
					RenameTable("PosChequeSettingsItem", "PosBonusThresholdSettingsItem");
				}

				// This check runs after the renames. It therefore looks for the column under the
				// table's new name, whether that rename happened now or on an earlier run.
				if(ColumnExists("PosBonusThresholdSettingsItem", "PosChequeSettingsId"))
				{
					RenameColumn("PosBonusThresholdSettingsItem", "PosChequeSettingsId", "PosBonusThresholdSettingsId");
				}
			});
		}

		public override string Code => "IntroductionOfDiscountsUpgrade";
	}
}
