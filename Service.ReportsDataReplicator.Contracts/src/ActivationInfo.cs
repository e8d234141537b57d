/*
 * Plain settable record of one activation, tied to an order through OrderId; WhenActivated may be
 * null.
 */
using System;

namespace Service.ReportsDataReplicator.Contracts
{
    public class ActivationInfo
    {
        public int ActivationType { get; set; }
        public string ClientInfo { get; set; }
        public string Credential { get; set; }
        public Guid OrderId { get; set; }
        public DateTime? WhenActivated { get; set; }
    }
}
