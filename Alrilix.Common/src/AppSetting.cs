using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;

namespace Alrilix.Common
{
	/// <summary>
	/// Typed values of appSettings and of NameValueSectionHandler sections, converted with the
	/// type's TypeConverter in the invariant culture (TimeSpan as "hh:mm:ss").
	/// </summary>
	public static class AppSetting
	{
		public static T Get<T>(string key)
		{
			return Convert<T>(ConfigurationManager.AppSettings[key], key);
		}

		public static T Get<T>(string section, string key)
		{
			return Convert<T>(GetSectionValue(section, key), section + "/" + key);
		}

		/// <summary>
		/// The default when the section or the key is missing.
		/// </summary>
		public static T Get<T>(string section, string key, T defaultValue)
		{
			var value = GetSectionValue(section, key);
			return value == null ? defaultValue : Convert<T>(value, section + "/" + key);
		}

		private static string GetSectionValue(string section, string key)
		{
			var values = ConfigurationManager.GetSection(section) as NameValueCollection;
			return values?[key];
		}

		private static T Convert<T>(string value, string name)
		{
			if (value == null)
			{
				throw new ConfigurationErrorsException($"Setting '{name}' is missing in the application configuration.");
			}

			return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
		}
	}
}
