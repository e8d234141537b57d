using System;
using System.Globalization;

namespace Alrilix.Common.Helpers
{
	/// <summary>
	/// Links into the guests' web interface, in the guest's language.
	/// </summary>
	public class WebResources
	{
		private readonly CultureInfo culture;
		private readonly Uri webInterfaceUri;

		public WebResources(CultureInfo culture, string webInterfaceUrl)
		{
			this.culture = culture;
			this.webInterfaceUri = new Uri(webInterfaceUrl.TrimEnd('/') + "/");
		}

		/// <summary>
		/// The page where a guest activates the promo code, e.g. ".../promocode?code=AB12&amp;lang=en".
		/// </summary>
		public Uri GetPromocodeActivationUri(string promoCode)
		{
			return new Uri(this.webInterfaceUri, "promocode?code=" + Uri.EscapeDataString(promoCode) + "&lang=" + this.culture.TwoLetterISOLanguageName);
		}
	}
}
