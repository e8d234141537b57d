/*
 * Before the schema update, and inside a transaction, widens PosChequeSettingsItem.CommentText to
 * a nullable nvarchar(2048).
 */
using jalneLio.Common.Hibernate.DBManagement;
using NHibernate;

namespace jalneLio.Pos.Upgrades
{
	public sealed class ChequeSettingsItemCommentColumnTypeUpgrade : AbstractUpgradeScript
	{
		public override string Code => "ChequeSettingsItemCommentColumnTypeUpgrade";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			CurrentSessionManager.RunTransacted(s =>
			{
				// Databases without this table are left untouched, since the ALTER would fail on a
				// missing table.
				if(TableExists(s, "PosChequeSettingsItem"))
				{
					s.CreateSQLQuery("alter table PosChequeSettingsItem alter column CommentText nvarchar(2048) null").ExecuteUpdate();
				}
			});
		}
	}
}
