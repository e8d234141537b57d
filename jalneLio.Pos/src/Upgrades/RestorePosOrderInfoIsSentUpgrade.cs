/*
 * Adds the IsSent bit column to PosOrderInfo when it is missing, defaulting to 0 so existing rows
 * satisfy not null.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
    internal sealed class RestorePosOrderInfoIsSentUpgrade : AbstractUpgradeScript
    {
        public override string Code { get { return "RestorePosOrderInfoIsSentUpgrade"; } }

        protected override void UpgradeBeforeSchemaUpdated()
        {
            if (ColumnExists("PosOrderInfo", "IsSent"))
                return;

            CreateNotNullColumn("PosOrderInfo", "IsSent", "bit", "0");
        }
    }
}
