/*
 * An upgrade step identified by Code, with hooks that run before and after the schema update.
 */
using jalneLio.Common.Domain.DAL;

namespace jalneLio.Common.Hibernate.DBManagement
{
	public interface IUpgradeScript
	{
		void UpgradeBeforeSchemaUpdated(ISessionManager sessionManager);
		void UpgradeAfterSchemaUpdated(ISessionManager sessionManager);

		string Code { get; }
	}
}
