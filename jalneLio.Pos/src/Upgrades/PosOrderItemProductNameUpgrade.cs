/*
 * Before the schema update, widens PosOrderItem.ProductName to a nullable nvarchar(2048).
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosOrderItemProductNameUpgrade : AbstractUpgradeScript
	{
		public override string Code => "PosOrderItemProductNameUpgrade";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			// If either the table or the column is missing, the script ends with no change.
			if(!TableExists("PosOrderItem") || !ColumnExists("PosOrderItem", "ProductName"))
			{
				return;
			}

			CurrentSessionManager.ExecuteNativeUpdate("alter table PosOrderItem alter column ProductName nvarchar(2048) NULL");
		}
	}
}
