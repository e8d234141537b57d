/*
 * After the schema update, adds the IDX_PosOrderItem_OrderId index on PosOrderItem.OrderId.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	internal sealed class AddPosOrderItemOrderIdIndexUpgrade : AbstractUpgradeScript
	{
		public override string Code => "AddPosOrderItemOrderIdIndexUpgrade";

		protected override void UpgradeAfterSchemaUpdated()
		{
			// The existence check lets the script run again without failing on a duplicate index.
			if(!IndexExists("PosOrderItem", "IDX_PosOrderItem_OrderId"))
			{
				CreateIndex("IDX_PosOrderItem_OrderId", "PosOrderItem", new[] { "OrderId" });
			}
		}
	}
}
