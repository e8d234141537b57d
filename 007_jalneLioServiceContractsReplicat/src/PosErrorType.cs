using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data {
    /// <summary>
    /// The wire name is PosErrorInfo, not the type name.
    /// </summary>
    [DataContract(Name = "PosErrorInfo", Namespace = "jalneLio.DataTransfer.Replication")]
    public enum PosErrorType
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        UnableToDeserialize
    }
}
