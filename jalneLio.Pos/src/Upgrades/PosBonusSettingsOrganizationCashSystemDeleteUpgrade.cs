/*
 * Before the schema update, drops the OrganizationCashSystem column from PosBonusSettings, only
 * when that column exists.
 */
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosBonusSettingsOrganizationCashSystemDeleteUpgrade : AbstractUpgradeScript
	{
		protected override void UpgradeBeforeSchemaUpdated()
		{
			// There is no separate table check; the column check alone gates the drop.
			if(ColumnExists("PosBonusSettings", "OrganizationCashSystem"))
			{
				DropColumn("PosBonusSettings", "OrganizationCashSystem");
			}
		}

		public override string Code => "PosBonusSettingsOrganizationCashSystemDeleteUpgrade";
	}
}
