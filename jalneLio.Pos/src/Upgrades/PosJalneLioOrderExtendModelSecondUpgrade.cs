/*
 * Before the schema update, reshapes PosOrderInfo and PosOrderItem. It adds Number, GuestsCount
 * and OrderType as not-null ints and drops the UTC time columns. It also adds OpenTime as a
 * datetimeoffset filled from WhenRegistered. Nothing happens unless both tables exist, and every
 * step checks its column first, so a run stopped midway can be repeated.
 */
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosJalneLioOrderExtendModelSecondUpgrade : AbstractUpgradeScript
	{
		public override string Code => "PosJalneLioOrderExtendModelUpgrade2";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(!TableExists("PosOrderInfo") || !TableExists("PosOrderItem"))
			{
				return;
			}

			if(!ColumnExists("PosOrderInfo", "Number"))
			{
				CreateNotNullColumn("PosOrderInfo", "Number", "int", "0");
			}

			if(!ColumnExists("PosOrderInfo", "GuestsCount"))
			{
				// Existing orders receive a GuestsCount of 1.
				CreateNotNullColumn("PosOrderInfo", "GuestsCount", "int", "1");
			}

			if(ColumnExists("PosOrderInfo", "OpenTimeUtc"))
			{
				DropColumn("PosOrderInfo", "OpenTimeUtc");
			}

			if(ColumnExists("PosOrderInfo", "PrechequeTimeUtc"))
			{
				DropColumn("PosOrderInfo", "PrechequeTimeUtc");
			}

			if(ColumnExists("PosOrderInfo", "CloseTimeUtc"))
			{
				DropColumn("PosOrderInfo", "CloseTimeUtc");
			}

			if(ColumnExists("PosOrderItem", "PrintTimeUtc"))
			{
				DropColumn("PosOrderItem", "PrintTimeUtc");
			}

			if(!ColumnExists("PosOrderInfo", "OpenTime"))
			{
				// OpenTime is added as nullable, filled, and only then made not null. A not-null
				// column without a default cannot be added to a table that already has rows.
				CurrentSessionManager.ExecuteNativeUpdate("alter table PosOrderInfo add OpenTime datetimeoffset");
				// todatetimeoffset keeps the stored clock time and attaches a +04:00 offset. For
				// example, 10:00 becomes 10:00 +04:00, which is 06:00 UTC.
				CurrentSessionManager.ExecuteNativeUpdate("update PosOrderInfo set OpenTime = todatetimeoffset(WhenRegistered, '+04:00')");
				CurrentSessionManager.ExecuteNativeUpdate("alter table PosOrderInfo alter column OpenTime datetimeoffset not null");
			}

			if(!ColumnExists("PosOrderInfo", "OrderType"))
			{
				CreateNotNullColumn("PosOrderInfo", "OrderType", "int", "0");
			}
		}
	}
}
