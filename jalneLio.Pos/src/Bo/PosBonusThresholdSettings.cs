/*
 * Holds the bonus threshold levels and the footer texts for unknown users, known users and known
 * users at the top rank, exposed through IBonusThresholdSettings.
 */
using System.Collections.Generic;
using System.Linq;
using jalneLio.Common.Bonus.Interfaces;
using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Pos.Bo
{
	public class PosBonusThresholdSettings : BaseEntity, IBonusThresholdSettings
	{
		public virtual IList<PosBonusThresholdSettingsItem> Items { get; set; }

		public virtual string FooterForUnknownUser { get; set; }
		public virtual string FooterForKnownUser { get; set; }
		public virtual string FooterForKnownUserWithMaxRank { get; set; }

		public virtual string BillFooterForKnownUser { get; set; }
		public virtual string BillFooterForKnownUserWithMaxRank { get; set; }

		public virtual IBonusThresholdSettingsItem[] GetItems()
		{
			// Copies Items into a new array typed as the interface; a null Items makes Cast throw
			// ArgumentNullException.
			return Items.Cast<IBonusThresholdSettingsItem>().ToArray();
		}

		public virtual bool AllowLevelUp { get; set; }
	}
}
