/*
 * A stored card-number mask with its match type, the AutoCreateNewUsers flag and a revision
 * number; FrontSettingsConverter passes on only the type and the mask.
 */
using jalneLio.Common.Bonus.Interfaces;
using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Pos.Bo
{
	public class PosCardMask : BaseEntity, ICardMask
	{
		public virtual CardMaskType MaskType { get; set; }
		public virtual string CardNumberMask { get; set; }
		public virtual bool AutoCreateNewUsers { get; set; }
		public virtual long Revision { get; set; }
	}
}
