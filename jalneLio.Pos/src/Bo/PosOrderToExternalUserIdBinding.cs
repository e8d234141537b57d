/*
 * Links an order to an external user id of a given type; the order's Guid is stored as this row's
 * Id.
 */
using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Pos.Bo
{
	public class PosOrderToExternalUserIdBinding : BaseEntity
	{
		public virtual string ExternalUserId { get; set; }

		public virtual PosJalneLioExternalIdType ExternalIdType { get; set; }
	}
}
