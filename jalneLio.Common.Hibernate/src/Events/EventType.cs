/*
 * Integer event codes, each pinned to an explicit value. Obsolete members stay listed so their
 * numbers remain taken and are not reused.
 */
namespace jalneLio.Common.Hibernate.Events
{
	public enum EventType : int
	{
		[System.Obsolete("Оставлено для цельности enum")]
		AddTransaction = 1,
		MigrateToNetwork = 2,
		GuestMerge = 3,
		[System.Obsolete("Оставлено для цельности enum")]
		CloseOrder = 4,
		LoginEntryMerge = 5,
		CompositeEvent = 6,
		[System.Obsolete("Оставлено для цельности enum")]
		OrderUpdate = 7,
		ChangeGuestBonusRankInfo = 8,
		OrderStateChanged = 9,
		[System.Obsolete("Оставлено для цельности enum")]
		CreateOrder = 10,
		AddTransactionWithFullContent = 11,
		CreateOrderWithFullContent = 12,
		UpdateOrderWithFullContent = 13,
		SetActivationInfo = 14,
	}
}
