/*
 * Copies each row's FooterForKnownUser value into BillFooterForKnownUser in
 * PosBonusThresholdSettings, in one transaction, after the schema update.
 */
using jalneLio.Common.Hibernate.DBManagement;
using NHibernate;

namespace jalneLio.Pos.Upgrades
{
	public sealed class AddBillFooterForKnownUserColumnUpgrade : AbstractUpgradeScript
	{
		public override string Code => "AddBillFooterForKnownUserColumn";

		protected override void UpgradeAfterSchemaUpdated()
		{
			CurrentSessionManager.RunTransacted(session =>
			{
				// The UPDATE has no WHERE clause, so every row is overwritten.
				var query = session.CreateSQLQuery("UPDATE PosBonusThresholdSettings SET BillFooterForKnownUser = FooterForKnownUser");

				query.ExecuteUpdate();
			});
		}
	}
}
