/*
 * Fault detail that carries a single message, which can be given directly or built from a format
 * string.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(Name = "JalneLioReplicationServiceFault", Namespace = "jalneLio.DataTransfer.Replication")]
    public class JalneLioReplicationServiceFault
    {
        protected JalneLioReplicationServiceFault(){}

        public JalneLioReplicationServiceFault(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Formats the message with string.Format and then passes it to the single-message
        /// constructor. Example: ("Org {0} missing", "a1") gives "Org a1 missing". A placeholder
        /// with no matching argument throws FormatException.
        /// </summary>
        public JalneLioReplicationServiceFault(string message, params object[] parameters)
            :this(string.Format(message, parameters))
        {
            
        }

        [DataMember(IsRequired = true)]
        public string Message { get; set; }
    }
}
