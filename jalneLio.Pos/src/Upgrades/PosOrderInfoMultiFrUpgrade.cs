/*
 * Before the schema update, adds nullable nvarchar(50) columns ParentOrderId and LegalEntityCode
 * to PosOrderInfo, each only when it is missing.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	internal sealed class PosOrderInfoMultiFrUpgrade : AbstractUpgradeScript
	{
		public override string Code => "PosOrderInfoMultiFrUpgrade";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(!ColumnExists("PosOrderInfo", "ParentOrderId"))
			{
				CurrentSessionManager.ExecuteNativeUpdate("alter table PosOrderInfo  add ParentOrderId  nvarchar(50)  null");
			}
			// Because both columns are nullable, they can be added to a populated table without a
			// default.
			if(!ColumnExists("PosOrderInfo", "LegalEntityCode"))
			{
				CurrentSessionManager.ExecuteNativeUpdate("alter table PosOrderInfo  add LegalEntityCode  nvarchar(50)  null");
			}
		}
	}
}
