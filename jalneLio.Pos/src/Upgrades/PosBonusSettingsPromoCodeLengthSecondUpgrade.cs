/*
 * Before the schema update, adds a not-null int column PromoCodeLength to PosBonusSettings when
 * the table exists and lacks that column.
 */
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosBonusSettingsPromoCodeLengthSecondUpgrade : AbstractUpgradeScript
	{
		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(!TableExists("PosBonusSettings"))
			{
				return;
			}

			if(!ColumnExists("PosBonusSettings", "PromoCodeLength"))
			{
				// Existing rows receive the default value 4.
				CreateNotNullColumn("PosBonusSettings", "PromoCodeLength", "int", "4");
			}
		}

		public override string Code => "PosBonusSettingsPromoCodeLengthUpgrade2";
	}
}
