/*
 * Runs before the schema update, and only while PosOrderInfo still has an IsSent column. It
 * deletes every order row flagged IsSent = 1 and rebuilds the PosOrderItem foreign key to
 * PosOrderInfo. It then drops the IsSent columns and creates three indexes, all inside one
 * transaction callback.
 */
using jalneLio.Common.Hibernate.DBManagement;
using NHibernate;

namespace jalneLio.Pos.Upgrades
{
	internal sealed class ReplicationTablesUpgrade : AbstractUpgradeScript
	{
		public override string Code => "ReplicationTablesUpgrade";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			// IsSent also serves as the run marker: once it is dropped below, any later run
			// returns here.
			if(!ColumnExists("PosOrderInfo", "IsSent"))
			{
				return;
			}

			CurrentSessionManager.RunTransacted(session =>
			{
				session.CreateSQLQuery("DELETE FROM PosOrderPayedEvent WHERE IsSent = 1").ExecuteUpdate();

				// Items are deleted before their orders, because a foreign key from
				// PosOrderItem.OrderId could otherwise block deleting the parent PosOrderInfo
				// rows.
				session.CreateSQLQuery("DELETE FROM PosOrderItem WHERE OrderId IN (SELECT Id FROM PosOrderInfo WHERE IsSent = 1)").ExecuteUpdate();

				session.CreateSQLQuery("DELETE FROM PosOrderInfo WHERE IsSent = 1").ExecuteUpdate();

				session.CreateSQLQuery("DELETE FROM PosOrderToExternalUserIdBinding WHERE IsSent = 1").ExecuteUpdate();

				// Every foreign key on PosOrderItem is removed first. FK_PosOrderItem_OrderId is
				// then added WITH CHECK, so the remaining rows are validated against PosOrderInfo,
				// and CHECK CONSTRAINT keeps it enforced.
				DropAllForeignKeysForTable("PosOrderItem");

				session.CreateSQLQuery(
							"ALTER TABLE PosOrderItem WITH CHECK ADD CONSTRAINT FK_PosOrderItem_OrderId FOREIGN KEY (OrderId) REFERENCES PosOrderInfo (Id)")
					   .ExecuteUpdate();
				session.CreateSQLQuery("ALTER TABLE PosOrderItem CHECK CONSTRAINT FK_PosOrderItem_OrderId").ExecuteUpdate();

				// The IsSent columns are dropped only after the deletes that filter on them.
				DropColumn("PosOrderPayedEvent", "IsSent");

				DropColumn("PosOrderInfo", "IsSent");

				DropColumn("PosOrderToExternalUserIdBinding", "IsSent");

				CreateIndex("IDX_PosOrderInfo_WhenRegistered", "PosOrderInfo", new[] { "WhenRegistered" });

				CreateIndex("IDX_PosOrderPayedEvent_WhenPayed", "PosOrderPayedEvent", new[] { "WhenPayed" });

				CreateIndex("IDX_PosOrderItem_OrderId", "PosOrderItem", new[] { "OrderId" });
			});
		}
	}
}
