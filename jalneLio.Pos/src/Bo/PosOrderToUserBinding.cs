/*
 * A binding row whose Id is the order's Guid, holding its creation time and the latest macro
 * values.
 */
using System;
using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Pos.Bo
{
	public class PosOrderToUserBinding : BaseEntity
	{
		public virtual DateTime WhenCreated { get; set; }

		public virtual PosServerDependMacrodefsValues Macrodefs { get; set; }
	}
}
