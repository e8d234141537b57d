using System;

namespace jalneLio.Common.Domain
{
	/// <summary>
	/// Wraps whatever a dispatch threw, keeping it as InnerException under a fixed message.
	/// </summary>
	public class EventDispatchingException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EventDispatchingException"/> class.
		/// </summary>
		/// <param name="innerException">The inner exception.</param>
		public EventDispatchingException(Exception innerException) : base("Event could not be dispatched", innerException)
		{
		}
	}
}
