/*
 * Before the schema update, drops PosOrderDividedByCashRegistersGeneratedOrder and then
 * PosOrderDividedByCashRegistersInfo, skipping any table that is absent.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	internal sealed class RemovePosOrderDividedByCashRegistersUpgrade : AbstractUpgradeScript
	{
		public override string Code => "RemovePosOrderDividedByCashRegistersUpgrade";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			// The base implementation runs first, so whatever it does happens before these tables
			// are dropped.
			base.UpgradeBeforeSchemaUpdated();

			if(TableExists("PosOrderDividedByCashRegistersGeneratedOrder"))
			{
				DropTable("PosOrderDividedByCashRegistersGeneratedOrder");
			}

			if(TableExists("PosOrderDividedByCashRegistersInfo"))
			{
				DropTable("PosOrderDividedByCashRegistersInfo");
			}
		}
	}
}
