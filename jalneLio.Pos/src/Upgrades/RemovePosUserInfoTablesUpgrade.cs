/*
 * Before the schema update, drops UserId from PosOrderToUserBinding and adds a WhenCreated
 * DATETIME column whose default is getdate(). It then drops the PosUserInfo and
 * PosOrderMobilePayment tables, each step running only when needed.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class RemovePosUserInfoTablesUpgrade : AbstractUpgradeScript
	{
		public override string Code => "RemovePosUserInfoTablesUpgrade";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(ColumnExists("PosOrderToUserBinding", "UserId"))
			{
				DropColumn("PosOrderToUserBinding", "UserId");
			}
			if(!ColumnExists("PosOrderToUserBinding", "WhenCreated"))
			{
				CreateColumn("PosOrderToUserBinding", "WhenCreated", "DATETIME", true, "(getdate())");
			}

			if(TableExists("PosUserInfo"))
			{
				DropTable("PosUserInfo");
			}
			if(TableExists("PosOrderMobilePayment"))
			{
				DropTable("PosOrderMobilePayment");
			}
		}
	}
}
