/*
 * Before the schema update, makes the FooterForUnknownUser and FooterForKnownUser columns of
 * PosChequeSettings nullable nvarchar(2048). It touches only a table and columns that exist.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosChequeSettingsFootersUpgrade : AbstractUpgradeScript
	{
		public override string Code => "PosChequeSettingsFootersUpgrade";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(!TableExists("PosChequeSettings"))
			{
				return;
			}

			// Each column is altered on its own, so a database holding just one of them is still
			// updated.
			if(ColumnExists("PosChequeSettings", "FooterForUnknownUser"))
			{
				CurrentSessionManager.ExecuteNativeUpdate("alter table PosChequeSettings alter column FooterForUnknownUser nvarchar(2048) null");
			}

			if(ColumnExists("PosChequeSettings", "FooterForKnownUser"))
			{
				CurrentSessionManager.ExecuteNativeUpdate("alter table PosChequeSettings alter column FooterForKnownUser nvarchar(2048) null");
			}
		}
	}
}
