/*
 * A stored record that pairs a long key with a raw JSON string.
 */
using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Pos.Bo
{
	public class EventData : IEntity<long>
	{
		public virtual long Id { get; set; }
		public virtual string Json { get; set; }
	}
}
