/*
 * Before the schema update, adds a not-null bit column AllowPaymentWithoutPhoto to
 * PosBonusSettings. It skips a missing table or an existing column.
 */
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosBonusSettingsAllowPaymentWithoutPhotoUpgrade : AbstractUpgradeScript
	{
		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(!TableExists("PosBonusSettings"))
			{
				return;
			}

			if(!ColumnExists("PosBonusSettings", "AllowPaymentWithoutPhoto"))
			{
				// The default of 1 gives every existing row the value 1.
				CreateNotNullColumn("PosBonusSettings", "AllowPaymentWithoutPhoto", "bit", "1");
			}
		}

		public override string Code => "PosBonusSettingsAllowPaymentWithoutPhotoUpgrade";
	}
}
