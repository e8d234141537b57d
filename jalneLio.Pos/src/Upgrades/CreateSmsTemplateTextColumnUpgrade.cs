/*
 * Works in two phases around the schema update. It first adds a SendSms flag to
 * PosChequeSettingsItem, then fills SmsTemplateText and SendSms in PosBonusThresholdSettingsItem.
 */
using jalneLio.Common.Hibernate.DBManagement;

namespace jalneLio.Pos.Upgrades
{
	public sealed class CreateSmsTemplateTextColumnUpgrade : AbstractUpgradeScript
	{
		public override string Code => "CreateSmsTemplateTextColumnUpgrade";

		protected override void UpgradeBeforeSchemaUpdated()
		{
			if(!TableExists("PosChequeSettingsItem"))
			{
				return;
			}

			// The default of 0 fills existing rows, which a not-null column added to a populated
			// table needs.
			CurrentSessionManager.ExecuteNativeUpdate("alter table PosChequeSettingsItem add SendSms bit not null   default 0");
		}

		protected override void UpgradeAfterSchemaUpdated()
		{
			if(!TableExists("PosBonusThresholdSettingsItem"))
			{
				return;
			}

			// Rows whose CommentText is null keep their current SmsTemplateText and SendSms
			// values.
			CurrentSessionManager.ExecuteNativeUpdate("update PosBonusThresholdSettingsItem set SmsTemplateText = CommentText, SendSms = 1 "
													  + " where CommentText is not null");
		}
	}
}
