/*
 * Result of creating a user, holding the new user's Guid.
 */
using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class CreateUserResult
	{
		[DataMember]
		public Guid UserId { get; set; }
	}
}
