/*
 * Before the schema update, drops the PromoCode column from PosOrderPayedEvent only when that
 * column exists, so repeat runs do nothing.
 */
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosOrderPayedEventDeletePromoCodeUpgrade : AbstractUpgradeScript
	{
		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(ColumnExists("PosOrderPayedEvent", "PromoCode"))
			{
				DropColumn("PosOrderPayedEvent", "PromoCode");
			}
		}

		public override string Code => "PosOrderPayedEventDeletePromoCode";
	}
}
