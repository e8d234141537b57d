/*
 * Connection settings as a stored entity: user name and password, organization id, an optional
 * front timeout, the main server host and a version string.
 */
using System;
using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Pos.Bo
{
	public class PosSettings : BaseEntity
	{
		public virtual string UserName { get; set; }
		public virtual string UserPassword { get; set; }
		public virtual string OrganizationId { get; set; }
		public virtual TimeSpan? FrontTimeout { get; set; }
		public virtual string MainServerHost { get; set; }
		public virtual string RmsVersion { get; set; }
	}
}
