/*
 * Numbered order states, with zero as the unknown default value of the enum.
 */
namespace jalneLio.Common.Hibernate.Events
{
	public enum OrderState
	{
		Unkonown = 0,
		Closed = 1,
		Abort = 2,
		Refund = 3,
		Reset = 4,
		ResetClosed = 5,
	}
}
