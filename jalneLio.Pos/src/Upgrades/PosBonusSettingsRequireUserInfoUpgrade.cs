/*
 * Before the schema update, adds a not-null bit column RequireUserInfo to PosBonusSettings when
 * the table exists and lacks that column.
 */
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosBonusSettingsRequireUserInfoUpgrade : AbstractUpgradeScript
	{
		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(!TableExists("PosBonusSettings"))
			{
				return;
			}

			if(!ColumnExists("PosBonusSettings", "RequireUserInfo"))
			{
				// Existing rows receive the default value 0.
				CreateNotNullColumn("PosBonusSettings", "RequireUserInfo", "bit", "0");
			}
		}

		public override string Code => "PosBonusSettingsRequireUserInfoUpgrade";
	}
}
