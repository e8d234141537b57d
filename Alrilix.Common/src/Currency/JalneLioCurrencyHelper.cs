using System.Globalization;

namespace Alrilix.Common.Currency
{
	public static class JalneLioCurrencyHelper
	{
		/// <summary>
		/// Amounts with two decimals and a point, e.g. "12.50".
		/// </summary>
		public static ICurrency DefaultCurrency { get; } = new DecimalCurrency();

		private sealed class DecimalCurrency : ICurrency
		{
			public string MoneyToString(decimal value)
			{
				return value.ToString("0.00", CultureInfo.InvariantCulture);
			}
		}
	}
}
