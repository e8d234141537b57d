/*
 * Wraps one Transaction in an integration event whose type is AddTransactionWithFullContent; the
 * transaction is set once, in the constructor.
 */
using Service.ReportsDataReplicator.Contracts;

namespace jalneLio.Common.Hibernate.Events
{
	public sealed class TransactionCreatedFullEvent : ConcreteIntegrationEvent
	{
		public TransactionCreatedFullEvent(Transaction transaction)
		{
			Transaction = transaction;
		}

		public Transaction Transaction { get; }

		public override EventType GetEventType() => EventType.AddTransactionWithFullContent;
	}
}
