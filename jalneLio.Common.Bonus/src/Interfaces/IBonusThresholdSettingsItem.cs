/*
 * Read-only settings for one bonus threshold: amount, bonus ratio, lifetime values, comment and
 * optional SMS text.
 */
namespace jalneLio.Common.Bonus.Interfaces
{
	public interface IBonusThresholdSettingsItem
	{
		string Name { get; }
		string CommentText { get; }
		string SmsTemplateText { get; }
		bool SendSms { get; }
		decimal Threshold { get; }
		int TtlInHours { get; }
		int TtlConfirmationSum { get; }
		decimal BonusRatio { get; }
	}
}
