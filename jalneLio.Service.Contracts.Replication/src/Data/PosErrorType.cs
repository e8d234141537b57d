/*
 * Serializable POS error kinds for replication; Unknown is the first member, so it is the enum's
 * default value.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data {
    [DataContract(Name = "PosErrorType", Namespace = "jalneLio.DataTransfer.Replication")]
    public enum PosErrorType
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        UnableToDeserialize
    }
}
