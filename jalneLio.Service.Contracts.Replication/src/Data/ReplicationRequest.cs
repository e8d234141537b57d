/*
 * Describes what a client sends when it asks for replication data. The organization and revision
 * must be present in the message, while the other fields are optional and keep their type defaults
 * when absent, such as DateTime.MinValue for the dates. ToString writes every field on one line
 * for logging.
 */
using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data {
    [DataContract( Name = "ReplicationRequest", Namespace = "jalneLio.DataTransfer.Replication" )  ]
	public class ReplicationRequest {
		/// <summary>
		/// The DataContractSerializer rejects a message that lacks this member or Revision.
		/// </summary>
		[DataMember( IsRequired = true )]
		public String OrganizationExternalId { get; set; }

		[DataMember( IsRequired = true )]
		public long Revision { get; set; }

        [DataMember( IsRequired = false )]
        public string Version { get; set; }

        [DataMember( IsRequired = false )]
        public string RmsVersion { get; set; }
        
        [DataMember( IsRequired = false )]
        public string ComputerName { get; set; }

        /// <summary>
        /// Nullable, so a request without a POS id keeps null here and shows an empty value in
        /// ToString.
        /// </summary>
        [DataMember( IsRequired = false )]
        public Guid? PosId { get; set; }

        [DataMember( IsRequired = false )]
        [Obsolete( "Использовать MobilePaymentSince. Удалить, когда все клиенты обновятся на версию не ниже 2.6" )]
        public DateTime PayedEventsSinceWhen { get; set; }

        [DataMember( IsRequired = false )]
	    public DateTime MobilePaymentSince { get; set; }

        [DataMember( IsRequired = false )]
	    public bool UseServerDependMacrodefs { get; set; }

	    public override string ToString()
	    {
	        // string.Format writes null Version, RmsVersion, ComputerName or PosId as empty text,
	        // so a partly filled request still formats.
	        return string.Format( "org:{0} rev:{1} version:{2} rmsVersion:{3} compName:{4} posId:{5} payedEventSinceWhen:{6} mobilePaymentSince:{7} useServerDependMacrodefs:{8}", 
                OrganizationExternalId, Revision, Version, RmsVersion, ComputerName, PosId, PayedEventsSinceWhen, MobilePaymentSince, UseServerDependMacrodefs );
	    }
	}
}
