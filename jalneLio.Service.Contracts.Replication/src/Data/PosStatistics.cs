/*
 * Per-POS statistics for an organization: the last front call time and lists of sync call timings
 * and errors, summarised by ToString.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "PosStatistics",
        Namespace = "jalneLio.DataTransfer.Replication")]
    public class PosStatistics
    {
        [DataMember(IsRequired = true)]
        public Guid PosId { get; set; }

        [DataMember(IsRequired = true)]
        public string OrganizationExternalId { get; set; }

        /// <summary>
        /// Nullable, so null means no front call time is reported.
        /// </summary>
        [DataMember(IsRequired = false)]
        public DateTime? LastFrontCallDate { get; set; }

        [DataMember(IsRequired = false)]
        public IList<PosSyncCallInfo> SynCallInfos { get; set; }

        [DataMember(IsRequired = false)]
        public IList<PosErrorInfo> ErrorInfos { get; set; }

        public override string ToString()
        {
            // Null lists count as 0. Example: 3 sync calls and null errors print SyncCalls: 3
            // Errors: 0.
            return $"Statistics for org {OrganizationExternalId} and posId {PosId} (SyncCalls: {SynCallInfos?.Count ?? 0} " +
                   $"Errors: {ErrorInfos?.Count ?? 0})";
        }
    }
}
