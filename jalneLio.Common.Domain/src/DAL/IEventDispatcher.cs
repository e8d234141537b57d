namespace jalneLio.Common.Domain.DAL
{
	/// <summary>
	/// Event dispatcher
	/// </summary>
	public interface IEventDispatcher
	{
		/// <summary>
		/// Dispatches the specified event.
		/// </summary>
		/// <param name="event">The event.</param>
		void Dispatch(object @event);
	}
}
