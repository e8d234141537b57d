/*
 * Data contract with a guest's figures sent from the server: bonus, balance and total of orders as
 * decimals, plus a printable guest name.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class ServerDependMacrodefsValues
	{
		[DataMember]
		public decimal Bonus { get; set; }

		[DataMember]
		public decimal Balance { get; set; }

		[DataMember]
		public decimal FullOrdersSum { get; set; }

		[DataMember]
		public string GuestPrintableName { get; set; }
	}
}
