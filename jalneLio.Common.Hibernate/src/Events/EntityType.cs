/*
 * Numbered entity kinds, covering transactions and orders, with explicit values.
 */
namespace jalneLio.Common.Hibernate.Events
{
	public enum EntityType
	{
		Transaction = 1,
		Order = 2,
	}
}
