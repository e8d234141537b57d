using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	/// <summary>
	/// One event the POS reports: type, scope, time stamp, optional duration, source, method,
	/// order, message and stack, with OS, app and cash versions and an external id.
	/// </summary>
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class PosEvent
	{
		[DataMember]
		public string EventType { get; set; }

		[DataMember]
		public string EventScope { get; set; }

		/// <summary>
		/// A DateTimeOffset keeps the sender's UTC offset along with the time.
		/// </summary>
		[DataMember]
		public DateTimeOffset TimeStamp { get; set; }

		/// <summary>
		/// Nullable, so an event can be sent without a duration.
		/// </summary>
		[DataMember]
		public long? Duration { get; set; }

		[DataMember]
		public string EventSource { get; set; }

		[DataMember]
		public string SourceMethodName { get; set; }

		[DataMember]
		public string OrderId { get; set; }

		[DataMember]
		public string Message { get; set; }

		[DataMember]
		public string StackInfo { get; set; }

		[DataMember]
		public string OsType { get; set; }

		[DataMember]
		public string OsVersion { get; set; }

		[DataMember]
		public string AppVersion { get; set; }

		[DataMember]
		public string CashVersion { get; set; }

		[DataMember]
		public string ExternalId { get; set; }
	}
}
