/*
 * Data contract for one wallet of a user: its name and its decimal balance.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class UserWallet
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public decimal Balance { get; set; }
	}
}
