/*
 * One threshold level: the sum that reaches it, its name and bonus ratio, two lifetime values, and
 * an SMS flag with its template text.
 */
using jalneLio.Common.Bonus.Interfaces;

namespace jalneLio.Pos.Bo
{
	public class PosBonusThresholdSettingsItem : IBonusThresholdSettingsItem
	{
		public virtual string CommentText { get; set; }
		public virtual string SmsTemplateText { get; set; }
		public virtual bool SendSms { get; set; }
		public virtual decimal Threshold { get; set; }
		public virtual string Name { get; set; }
		public virtual decimal BonusRatio { get; set; }
		public virtual int TtlInHours { get; set; }
		public virtual int TtlConfirmationSum { get; set; }
	}
}
