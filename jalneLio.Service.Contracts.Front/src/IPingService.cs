/*
 * Minimal WCF contract with one parameterless Ping that declares no fault contract.
 */
using System.ServiceModel;

namespace jalneLio.Service.Contracts.Front
{
	[ServiceContract(Namespace = "jalneLio.Service.Front")]
	public interface IPingService
	{
		[OperationContract]
		void Ping();
	}
}
