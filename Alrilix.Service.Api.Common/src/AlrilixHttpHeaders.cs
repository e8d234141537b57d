using System;
using System.Linq;
using Alrilix.Service.Api.Common.Front.Data;

namespace Alrilix.Service.Api.Common
{
    /// <summary>
    /// Список заголовков запроса от клиента, с которыми работает сервер Alrilix
    /// </summary>
    public static class AlrilixHttpHeaders
    {
        /// <summary>
        /// Идентификатор пользовательской сессии для запросов, связанных с заказом.
        /// Обязательный
        /// </summary>
        public const string SessionKey = "Session";

        /// <summary>
        /// Идентификатор организации в системе Alrilix
        /// </summary>
        public const string OrganizationId = "Organization-Id";

        /// <summary>
        /// Идентификатор ресторана в системе Alrilix
        /// </summary>
        public const string RestaurantId = "Restaurant-Id";

        /// <summary>
        /// These values are the header names clients send. Changing a value changes which header is
        /// read, so clients still sending the old name stop matching.
        /// </summary>
        public const string Organization = "Organization";

        /// <summary>
        /// Идентификатор терминала на котором работает касса
        /// </summary>
        public const string TerminalId = "Terminal-Id";

        /// <summary>
        /// Производитель кассы.
        /// </summary>
        public const string Vendor = "Vendor";

        public const string Product = "Product";
        public const string ProductVersion = "Product-Version";
        public const string ProductMiddlewareVersion = "Product-Middleware-Version";
        public const string PluginVersion = "Plugin-Version";

        public const string UserAgent = "User-Agent";

        /// <summary>
        /// Версия операционной системы на кассовом ПК
        /// </summary>
        public const string OsVersion = "OS-Version";

        public const string AcceptLanguage = "Accept-Language";

        public const string TapeWidth = "Tape-Width";

        /// <summary>
        /// Пользовательский (от Alrilix) токен.
        /// </summary>
        public const string Token = "Token";

        public const string AppKey = "AppKey";
        public const string AppVersion = "AppVersion";
        public const string AppPlatform = "AppPlatform";

        /// <summary>
        /// Координата, где заказ был сделан - широта
        /// </summary>
        public const string Latitude = "Latitude";

        /// <summary>
        /// Координата, где заказ был сделан - долгота
        /// </summary>
        public const string Longitude = "Longitude";

        /// <summary>
        /// Тип workflow.
        /// </summary>
        public const string FlowType = "FlowType";

        /// <summary>
        /// Возможности кассового приложения (расширения авторизации, механизмы доставки и т.п.).
        /// Указывается в формате JSON
        /// </summary>
        public const string Features = "Features";

        /// <summary>
        /// Проверяет валидность переданного значения заголовка
        /// </summary>
        public static void AssertHeaderValueValid(this string value, string header)
        {
            // Null and "" are rejected, but a whitespace-only value such as " " passes all three
            // checks.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(header + " must be specified");
            }

            // The limit counts UTF-16 chars and is inclusive: 255 passes, 256 throws.
            if (value.Length > 255)
            {
                throw new ArgumentException(header + " must be 255 characters or less.");
            }

            // Allowed codes are 32 to 127 inclusive. Tab (9), line breaks and any non-ASCII letter
            // such as Cyrillic are rejected, while 127 is accepted.
            if (value.Any(character => character > 127 || character < 32))
            {
                // The messages name the header but not the offending char, and the exception
                // carries no ParamName.
                throw new ArgumentException(
                    header + " must contain only ASCII printable characters (character code 32-127).");
            }
        }

        /// <summary>
        /// Проверка заголовков запроса на корректность
        /// </summary>
        /// <param name="headerValue">Значения заголовка для проверки</param>
        public static bool IsHeadValueValid(string headerValue)
        {
            // Same three rules as AssertHeaderValueValid, returning false instead of throwing. The
            // two methods must be changed together, or one path will accept what the other
            // rejects.
            if (string.IsNullOrEmpty(headerValue))
                return false;

            if (headerValue.Length > 255)
                return false;

            if (headerValue.Any(character => character > 127 || character < 32))
                return false;

            return true;
        }
    }
}
