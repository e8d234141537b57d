/*
 * Before the schema update, sets PosOrderItem.Comment to NVARCHAR(255) when the column exists.
 */
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosOrderItemCommentFieldLengthUpgrade : AbstractUpgradeScript
	{
		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(ColumnExists("PosOrderItem", "Comment"))
			{
				// No NULL or NOT NULL is given, so SQL Server applies its default nullability
				// setting to the altered column.
				CurrentSessionManager.ExecuteNativeUpdate("ALTER TABLE PosOrderItem ALTER COLUMN Comment NVARCHAR(255)");
			}
		}

		public override string Code => "PosOrderItemCommentFieldLengthUpgrade";
	}
}
