/*
 * Before the schema update, and inside a transaction, drops the PosOrderOnlinePayments table when
 * it exists; otherwise it does nothing.
 */
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DBManagement;
using NHibernate;

namespace jalneLio.Pos.Upgrades
{
	public sealed class DropPosOrderOnlinePaymentsTableUpgrade : AbstractUpgradeScript
	{
		protected override void UpgradeBeforeSchemaUpdated()
		{
			CurrentSessionManager.RunTransacted(s =>
			{
				// The existence check keeps repeated runs from failing.
				if(TableExists(s, "PosOrderOnlinePayments"))
				{
					DropTable("PosOrderOnlinePayments");
				}
			});
		}

		public override string Code => "DropPosOrderOnlinePaymentsTable";
	}
}
