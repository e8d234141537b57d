/*
 * WCF contract for configuring the POS service: UpdateSettings hands over a JalneLioPosSettings,
 * and Ping takes and returns nothing.
 */
using System.ServiceModel;
using jalneLio.Pos.Contracts.Data;
using jalneLio.Pos.Contracts.Exceptions;
using jalneLio.Service.Contracts.Front.Exceptions;

namespace jalneLio.Pos.Contracts.Services
{
	[ServiceContract(Namespace = "jalneLio.Service.Pos")]
	public interface IJalneLioPosConfigurationService
	{
		/// <summary>
		/// The only operation here that may also fault with the front's JalneLioServiceFault.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(JalneLioPosServiceFault))]
		[FaultContract(typeof(JalneLioServiceFault))]
		void UpdateSettings(JalneLioPosSettings settings);

		[OperationContract]
		[FaultContract(typeof(JalneLioPosServiceFault))]
		void Ping();
	}
}
