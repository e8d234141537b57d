/*
 * Settable card number mask entity, keyed by Guid and an IRevisionEntity, with a mask type and an
 * auto-create-users flag.
 */
using jalneLio.Common.Domain.BO.DB;
using System;

namespace jalneLio.Common.Bonus.Interfaces
{
	public interface ICardMask : IEntity<Guid>, IRevisionEntity
	{
		string CardNumberMask { get; set; }
		CardMaskType MaskType { get; set; }
		bool AutoCreateNewUsers { get; set; }
	}
}
