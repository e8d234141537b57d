/*
 * Adds a not-null WebInterfaceUrl column to PosBonusSettings through raw SQL, skipping databases
 * that already have it.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
    internal sealed class SetWebInterfaceUrlUpgrade : AbstractUpgradeScript
    {
        public override string Code { get { return "SetWebInterfaceUrlUpgrade"; } }

        protected override void UpgradeBeforeSchemaUpdated()
        {
            if (ColumnExists("PosBonusSettings", "WebInterfaceUrl"))
                return;

            // The default fills the column for every existing row, which a not-null column added
            // to a populated table needs.
            CurrentSessionManager.ExecuteNativeUpdate(
                "alter table PosBonusSettings " +
                " add WebInterfaceUrl " +
                " nvarchar(512) " +
                " not null " +
                " default 'https://app.loyalty-service.example/'");
        }
    }
}
