/*
 * Guest data for the front: the user's Guid, the name and the balance as a decimal.
 */
using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data.Guests
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class JalneLioPublicAndPrivateGuestInfo
	{
		[DataMember]
		public Guid UserId { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public decimal Balance { get; set; }
	}
}
