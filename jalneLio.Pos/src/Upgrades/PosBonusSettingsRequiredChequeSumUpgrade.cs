/*
 * Before the schema update, adds a not-null decimal(19, 5) column RequiredChequeSum to
 * PosBonusSettings when the table exists and lacks that column.
 */
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosBonusSettingsRequiredChequeSumUpgrade : AbstractUpgradeScript
	{
		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(!TableExists("PosBonusSettings"))
			{
				return;
			}

			if(!ColumnExists("PosBonusSettings", "RequiredChequeSum"))
			{
				// The type is passed as raw SQL text; existing rows receive 0.
				CreateNotNullColumn("PosBonusSettings", "RequiredChequeSum", "[decimal](19, 5)", "0");
			}
		}

		public override string Code => "PosBonusSettingsRequiredChequeSumUpgrade";
	}
}
