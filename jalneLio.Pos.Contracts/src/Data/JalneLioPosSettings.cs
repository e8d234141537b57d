/*
 * Carries the POS service's settings to the configuration service as a WCF data contract:
 * credentials, organization id, main server host, RMS version and an optional front timeout.
 */
using System;
using System.Runtime.Serialization;

namespace jalneLio.Pos.Contracts.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Pos")]
	public class JalneLioPosSettings
	{
		[DataMember]
		public string UserName { get; set; }

		[DataMember]
		public string Password { get; set; }

		[DataMember]
		public string OrganizationId { get; set; }

		/// <summary>
		/// Nullable, so the settings can arrive with no front timeout.
		/// </summary>
		[DataMember]
		public TimeSpan? FrontTimeout { get; set; }

		[DataMember]
		public string MainServerHost { get; set; }

		[DataMember]
		public string RmsVersion { get; set; }

		/// <summary>
		/// Leaves out the password, because the line is logged.
		/// </summary>
		public override string ToString()
		{
			// Every member but Password appears here.
			return $"user:{UserName};org:{OrganizationId};frontTimeout:{FrontTimeout};host:{MainServerHost};rms:{RmsVersion}";
		}
	}
}
