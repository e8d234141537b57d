/*
 * Declares the WCF service contract, in the jalneLio.Service.Front namespace, with 30
 * request-response operations for a front's loyalty calls. Most of them take either a request
 * object or an external id with its type or search scope, plus an organization external id. Each
 * operation declares JalneLioServiceFault as its fault. A JalneLioException thrown by an
 * implementation therefore reaches the client as a typed FaultException<JalneLioServiceFault>,
 * carrying the message and, when set, a JalneLioFaultReason. The contract holds no state and fixes
 * no order of calls; each operation stands alone.
 */
using System;
using System.ServiceModel;
using jalneLio.Service.Contracts.Front.Data;
using jalneLio.Service.Contracts.Front.Data.Guests;
using jalneLio.Service.Contracts.Front.Data.PromoActions;
using jalneLio.Service.Contracts.Front.Exceptions;

namespace jalneLio.Service.Contracts.Front
{
	[ServiceContract(Namespace = "jalneLio.Service.Front")]
	public interface IJalneLioService
	{
		/// <summary>
		/// Void yet not marked IsOneWay, like every void operation here, so the caller still waits
		/// for the reply and gets any fault back as an exception.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		void ActivateExternalId(string activationCode);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioOperationResult Abort(JalneLioAbortRequestInfo requestInfo);

		/// <summary>
		/// Not the same as IPingService.Ping: this one takes request info, returns a bool and
		/// declares the fault contract.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		bool Ping(JalneLioPingRequestInfo requestInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		void BindExternalId(JalneLioExternalIdBindingRequest bindingRequest);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		void UnbindExternalId(JalneLioUnbindOrderRequestInfo requestInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioOperationResult RegisterPaidOrder(JalneLioOrderInfo orderInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		void RegisterOrderDividedByCashRegisters(OrderDividedByCashRegistersInfo order);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioOperationResult RefillBalance(JalneLioRequestInfo requestInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioOperationResult AddBonus(JalneLioRequestInfo requestInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioUserPhoto GetUserPhoto(string externalId, JalneLioExternalIdType externalIdType, string organizationExternalId);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioOperationResult Pay(JalneLioRequestInfo requestInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		void CancelPayment(JalneLioRequestInfo requestInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioCardInfo AuthorizePaymentFromTerminal(JalneLioRequestInfo orderInfo);

		/// <summary>
		/// Takes UserSearchScope flags rather than one JalneLioExternalIdType, so one call can
		/// cover several kinds of id, such as Phone | BraratroCard, along with terminal and
		/// operator details.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioCardInfo AuthorizeUserFromTerminal(string externalId, UserSearchScope userSearchScope, string organizationExternalId, Guid terminalId, string operatorName);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		KeywordActivationResult TryActivateKeyword(string externalId, JalneLioExternalIdType externalIdType, JalneLioOrderInfo orderInfo, string paymentCode);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		PromoCodeRequestResult RequestPromoCodeForOrder(JalneLioOrderInfo orderInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioOrderMobilePaymentInfo[] GetMobilePaymentsForCurrentOrders(string organizationExternalId, DateTime since);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioCardInfo UpdateOrder(JalneLioOrderInfo orderInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioCardInfo GetDiscount(JalneLioRequestInfo requestInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioMaxPaymentResult AssertMaximumPaymentSumForUser(JalneLioMaxPaymentRequest request);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioPublicAndPrivateGuestInfo GetPublicAndPrivateGuestInfo(string externalId, JalneLioExternalIdType externalIdType, string organizationExternalId);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		FrontSettings GetFrontSettings(string organizationExternalId);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		DeliverySettings GetDeliverySettings(string organizationExternalId);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		CreateUserResult GetOrCreateUser(string organizationExternalId, CreateUserRequest userInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		void CreateOrderForDeliveryFromSiteWorkflow(JalneLioOrderInfo orderInfo);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		void UploadFrontSelfDiagnosticInfoData(FrontSelfDiagnosticInfo data);

		/// <summary>
		/// Returns an array, so one lookup can yield several wallets, each a name with its balance.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		UserWallet[] GetUserWallets(string externalId, UserSearchScope userSearchScope, string organizationExternalId);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		SendPosEventsResult LogEvents(PosEvent[] posEvents);

		/// <summary>
		/// Names one JalneLioExternalIdType. AuthorizeUser below takes the same other arguments but
		/// uses combinable UserSearchScope flags instead.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioCardInfo Authorize(string externalId, JalneLioExternalIdType externalIdType, string organizationExternalId);

		[OperationContract]
		[FaultContract(typeof(JalneLioServiceFault))]
		JalneLioCardInfo AuthorizeUser(string externalId, UserSearchScope userSearchScope, string organizationExternalId);
	}
}
