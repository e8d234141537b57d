/*
 * Supplies the upgrade scripts, with the always-runnable ones listed separately.
 */
namespace jalneLio.Common.Hibernate.DBManagement
{
	public interface IUpgradesRegistry
	{
		IUpgradeScript[] UpgradeScripts { get; }
		IUpgradeScript[] AlwaysRunnableUpgradeScripts { get; }
	}
}
