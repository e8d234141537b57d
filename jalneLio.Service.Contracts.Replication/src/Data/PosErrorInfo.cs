/*
 * An error reported from the point of sale, stamped with the time it was created.
 */
using System;
using System.Runtime.Serialization;


namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "PosErrorInfo",
        Namespace = "jalneLio.DataTransfer.Replication")]
    public class PosErrorInfo
    {
        public PosErrorInfo(PosErrorType errorType, string message)
        {
            ErrorType = errorType;
            // Interpolation turns a null message into an empty string, so Details is never null
            // after construction.
            Details = $"{message}";
            // Local time, not UTC.
            WhenOccurred = DateTime.Now;
        }

        [DataMember(IsRequired = true)]
        public PosErrorType ErrorType { get; set; }

        [DataMember(IsRequired = true)]
        public string Details { get; set; }

        [DataMember(IsRequired = true)]
        public DateTime WhenOccurred { get; set; }
    }
}
