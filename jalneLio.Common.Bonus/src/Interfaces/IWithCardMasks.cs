/*
 * A Guid-keyed entity that exposes a collection of card masks.
 */
using jalneLio.Common.Domain.BO.DB;
using System;
using System.Collections.Generic;

namespace jalneLio.Common.Bonus.Interfaces
{
	public interface IWithCardMasks : IEntity<Guid>
	{
		ICollection<ICardMask> CardMasks { get; }
	}
}
