/*
 * On each scheduled run, uploads statistics through the POS settings' UploadStatistics call.
 */
using jalneLio.Pos.Bo;
using jalneLio.Pos.Services;

namespace jalneLio.Pos.PeriodicalTasks.Replication {
    public sealed class StatisticsReplicationJob : AbstractReplicationJob {
        protected override void Execute(Quartz.IJobExecutionContext context, PosSettings posSettings) {
            posSettings.UploadStatistics();
        }
    }
}
