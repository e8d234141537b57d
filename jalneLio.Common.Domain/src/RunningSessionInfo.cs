using System;
using NHibernate;

namespace jalneLio.Common.Domain
{
	/// <summary>
	/// Running NHibernate session info
	/// </summary>
	public class RunningSessionInfo
	{
		/// <summary>
		/// Gets or sets the start date time.
		/// </summary>
		/// <value>
		/// The start date time.
		/// </value>
		public DateTime StartDateTime { get; set; }
		/// <summary>
		/// Gets or sets the call stack.
		/// </summary>
		/// <value>
		/// The call stack.
		/// </value>
		public string CallStack { get; set; }
	}
}
