using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	/// <summary>
	/// A user's photo as a byte array, keyed by the user's Guid.
	/// </summary>
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class JalneLioUserPhoto
	{
		[DataMember]
		public Guid UserId { get; set; }

		[DataMember]
		public byte[] Photo { get; set; }
	}
}
