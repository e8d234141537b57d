namespace Module.Common.Exceptions
{
	/// <summary>
	/// Error codes sent to clients in faults; None is the value of a fault that sets no code.
	/// </summary>
	public enum ExceptionCode
	{
		None = 0,
		PromoCodeNotFound = 1,
		Braratro9PromoCodeExpired = 2,
		DataReplicationNotActivated = 3
	}
}
