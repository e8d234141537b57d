/*
 * Before the schema update, adds not-null decimal(19,5) columns Extracharge and Discount to
 * PosOrderItem, each defaulting to 0 and each added only when missing.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	internal sealed class PosOrderItemAddExtrachargeAndDiscountUpgrade : AbstractUpgradeScript
	{
		public override string Code => "PosOrderItemAddExtrachargeAndDiscountUpgrade";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(!ColumnExists("PosOrderItem", "Extracharge"))
			{
				// Existing items receive 0 for both amounts.
				CreateNotNullColumn("PosOrderItem", "Extracharge", "decimal(19,5)", "0");
			}

			if(!ColumnExists("PosOrderItem", "Discount"))
			{
				CreateNotNullColumn("PosOrderItem", "Discount", "decimal(19,5)", "0");
			}
		}
	}
}
