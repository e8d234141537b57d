/*
 * Before the schema update, renames the old organization info table and its foreign key column to
 * the bonus settings names.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
    public sealed class RenamePosJalneLioOrganizationInfoInPosBonusSettingsUpgrade : AbstractUpgradeScript
    {
        public override string Code { get { return "RenamePosJalneLioOrganizationInfoInPosBonusSettingsUpgrade"; } }

        protected override void UpgradeBeforeSchemaUpdated()
        {
            // Both renames are guarded by existence checks, so an already renamed database is left
            // unchanged.
            if (TableExists("PosJalneLioOrganizationInfo"))
                RenameTable("PosJalneLioOrganizationInfo", "PosBonusSettings");

            if (ColumnExists("PosCardMask", "JalneLioOrganizationId"))
                RenameColumn("PosCardMask", "JalneLioOrganizationId", "BonusSettingsId");
        }
    }
}
