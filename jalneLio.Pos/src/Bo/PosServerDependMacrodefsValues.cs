/*
 * Four values copied from the server's macro DTO and kept as the Macrodefs of
 * PosOrderToUserBinding.
 */
namespace jalneLio.Pos.Bo
{
	public class PosServerDependMacrodefsValues
	{
		public virtual decimal Bonus { get; set; }
		public virtual decimal Balance { get; set; }
		public virtual string GuestPrintableName { get; set; }
		public virtual decimal FullOrdersSum { get; set; }
	}
}
