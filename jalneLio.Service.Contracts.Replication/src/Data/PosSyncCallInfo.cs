/*
 * Timing record for one sync call: the method name, how long the call took and when the record was
 * created.
 */
using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "PosSyncCallInfo",
        Namespace = "jalneLio.DataTransfer.Replication")]
    public class PosSyncCallInfo
    {
        public PosSyncCallInfo(string methodName, TimeSpan callDuration)
        {
            // A null name is rejected here; an empty string passes.
            if (methodName == null)
            {
                throw new ArgumentNullException("methodName");
            }

            MethodName = methodName;
            CallDuration = callDuration;
            // Taken at construction, in local time, so it shows when this record was built.
            WhenCalled = DateTime.Now;
        }

        [DataMember(IsRequired = true)]
        public DateTime WhenCalled { get; set; }

        [DataMember(IsRequired = true)]
        public string MethodName { get; set; }

        [DataMember(IsRequired = true)]
        public TimeSpan CallDuration { get; set; }
    }
}
