/*
 * Before the schema update, redefines PosOrderInfo.PromoCode as nvarchar(255) when both the table
 * and the column exist.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosOrderInfoPromoCodeNullUpgrade : AbstractUpgradeScript
	{
		protected override void UpgradeBeforeSchemaUpdated()
		{
			// If either check fails, the script ends with no change.
			if(!TableExists("PosOrderInfo") || !ColumnExists("PosOrderInfo", "PromoCode"))
			{
				return;
			}

			ChangeColumn("PosOrderInfo", "PromoCode", "nvarchar(255)", false);
		}

		public override string Code => "PosOrderInfoPromoCodeNullUpgrade";
	}
}
