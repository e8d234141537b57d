/*
 * Numbered kinds of change to an entity: added, updated and deleted.
 */
namespace jalneLio.Common.Hibernate.Events
{
	public enum ActionType
	{
		Added = 1,

		Updated = 2,

		Deleted = 3,
	}
}
