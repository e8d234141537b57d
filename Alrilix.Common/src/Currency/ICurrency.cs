/*
 * Turns a money amount into the text shown for it.
 */
namespace Alrilix.Common.Currency
{
	/// <summary>
	/// JalneLioCurrencyHelper.DefaultCurrency implements this with two decimals and a point.
	/// </summary>
	public interface ICurrency
	{
		string MoneyToString(decimal value);
	}
}
