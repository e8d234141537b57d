using System;

namespace jalneLio.Common.Domain
{
	/// <summary>
	/// Wraps whatever a dispatch threw, keeping it as InnerException under a fixed message.
	/// </summary>
	public class EventDispatchingExcpetion : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EventDispatchingExcpetion"/> class.
		/// </summary>
		/// <param name="innerException">The inner exception.</param>
		public EventDispatchingExcpetion(Exception innerException) : base("Event could not be dispatched", innerException)
		{
		}
	}
}
