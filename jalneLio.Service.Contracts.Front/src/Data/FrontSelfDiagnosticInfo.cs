/*
 * Data contract with no members; it serializes as an empty element.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class FrontSelfDiagnosticInfo
	{
	}
}
