/*
 * Declares the WCF replication contract through which clients send event packages and statistics,
 * fetch a nomenclature package with a ReplicationRequest and request promo code pools.
 * SessionMode.Allowed lets a binding use sessions without requiring them.
 */
using System.ServiceModel;
using jalneLio.Service.Contracts.Replication.Data;
using Alrilix.Common.Wcf;

namespace jalneLio.Service.Contracts.Replication {
	[ServiceContract( SessionMode = SessionMode.Allowed )]
    [BalancerGenerationOptions(GeneratePartial = true)]
    public interface IJalneLioReplicationService {
		/// <summary>
		/// Each operation joins a caller's flowed transaction if there is one and also runs without
		/// one. Failures reach the client as JalneLioReplicationServiceFault.
		/// </summary>
		[OperationContract]
		[TransactionFlow( TransactionFlowOption.Allowed )]
		[FaultContract( typeof( JalneLioReplicationServiceFault ) )]
        [BalancerGenerationOptions(IgnoreOnGeneration = true)]
        void ProcessEvents( EventsReplicationPackage package );

		/// <summary>
		/// Takes the ReplicationRequest from this contract, so a call whose message lacks the
		/// organization or revision fails when the server deserializes it.
		/// </summary>
		[OperationContract]
		[TransactionFlow( TransactionFlowOption.Allowed )]
		[FaultContract( typeof( JalneLioReplicationServiceFault ) )]
        [BalancerGenerationOptions(IgnoreOnGeneration = true)]
        NomenclatureReplicationPackage GetNomenclatureReplicationPackageWithNullIfNotChanged( ReplicationRequest request );

		/// <summary>
		/// This operation and UploadStatistics have no IgnoreOnGeneration option, unlike the two
		/// operations above.
		/// </summary>
		[OperationContract]
		[TransactionFlow( TransactionFlowOption.Allowed )]
		[FaultContract( typeof( JalneLioReplicationServiceFault ) )]
        PromoCodesPool RequestPromoCodesPool( PromoCodesPoolRequest request );

        /// <summary>
        /// Returns nothing, so the caller learns of a failure only through the declared fault or a
        /// transport error.
        /// </summary>
        [OperationContract]
        [TransactionFlow(TransactionFlowOption.Allowed)]
        [FaultContract(typeof(JalneLioReplicationServiceFault))]
        void UploadStatistics(PosStatistics statistics);
	}
}
