namespace Alrilix.Common
{
	public static class CommonVariables
	{
		/// <summary>
		/// First character of the barcodes that the front reads as loyalty codes.
		/// </summary>
		public const char BarcodePrefix = '#';

		/// <summary>
		/// The guests' web interface, the same default as the PosBonusSettings.WebInterfaceUrl column.
		/// </summary>
		public const string JalneLioWebInterfaceUrl = "https://app.loyalty-service.example/";
	}
}
