/*
 * Before the schema update, adds two not-null columns to PosBonusSettings:
 * SuggestReplenishForChange as a bit defaulting to 0, and MinDenominationForChange as an int
 * defaulting to 50.
 */
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosBonusSettingsAddReplenishForChangeUpgrade : AbstractUpgradeScript
	{
		public override string Code => "PosBonusSettingsAddReplenishForChangeUpgrade";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			// With no table there is nothing to alter, so the script returns.
			if(!TableExists("PosBonusSettings"))
			{
				return;
			}

			// Each column is checked separately, so a partly applied run can finish.
			if(!ColumnExists("PosBonusSettings", "SuggestReplenishForChange"))
			{
				CreateNotNullColumn("PosBonusSettings", "SuggestReplenishForChange", "bit", "0");
			}
			if(!ColumnExists("PosBonusSettings", "MinDenominationForChange"))
			{
				CreateNotNullColumn("PosBonusSettings", "MinDenominationForChange", "int", "50");
			}
		}
	}
}
