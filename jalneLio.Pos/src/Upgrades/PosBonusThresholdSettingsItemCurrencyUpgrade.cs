/*
 * After the schema update, removes the text 'р.' that directly follows the {Snext}, {Scur} and
 * {OrderSumLeft} placeholders in CommentText and SmsTemplateText. It does this in every
 * PosBonusThresholdSettingsItem row, running one update per placeholder.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class PosBonusThresholdSettingsItemCurrencyUpgrade : AbstractUpgradeScript
	{
		public override string Code => "PosBonusThresholdSettingsItemCurrencyUpgrade";

		protected override void UpgradeAfterSchemaUpdated()
		{
			// For example, '{Snext}р. left' becomes '{Snext} left'. A bare '{Snext}' stays
			// unchanged, and a null column stays null, because REPLACE returns null for null
			// input.
			CurrentSessionManager.ExecuteNativeUpdate("update PosBonusThresholdSettingsItem set CommentText = REPLACE(CommentText,"
													  + " '{Snext}р.', '{Snext}'), "
													  + " SmsTemplateText = REPLACE(SmsTemplateText, '{Snext}р.', '{Snext}')");

			CurrentSessionManager.ExecuteNativeUpdate("update PosBonusThresholdSettingsItem set CommentText = REPLACE(CommentText,"
													  + " '{Scur}р.', '{Scur}'), "
													  + " SmsTemplateText = REPLACE(SmsTemplateText, '{Scur}р.', '{Scur}')");

			CurrentSessionManager.ExecuteNativeUpdate("update PosBonusThresholdSettingsItem set CommentText = REPLACE(CommentText,"
													  + " '{OrderSumLeft}р.', '{OrderSumLeft}'), "
													  + " SmsTemplateText = REPLACE(SmsTemplateText, '{OrderSumLeft}р.', '{OrderSumLeft}')");
		}
	}
}
