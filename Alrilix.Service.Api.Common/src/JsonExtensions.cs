/*
 * Centralizes JSON reading and writing around one shared settings object. Every caller therefore
 * gets the same date format, enums written as camelCase strings, and null properties left out.
 * Each call builds a fresh JsonSerializer from those settings and disposes its readers and writers
 * before returning. EnumTypeConverter and UtmLabels depend on these helpers, so changing the
 * settings changes their text form as well.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alrilix.Service.Api.Common
{
    /// <summary>
    /// Расширение для операций сериализации/десериализации с форматом Json
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// The F specifiers drop trailing zero fractions, and the dot too when the fraction is
        /// zero. K appends the offset. A UTC value at 12:30:05.5 writes as T12:30:05.5Z.
        /// </summary>
        public const string DateTimeFormatString = "yyyy-MM-ddTHH:mm:ss.FFFFFFFK";
                
        private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateFormatString = DateTimeFormatString,
            NullValueHandling = NullValueHandling.Ignore,
            Converters = new List<JsonConverter>
            {
                new StringEnumConverter
                {
                    // Enum members are written in camelCase, so MyValue becomes "myValue".
                    CamelCaseText = true
                }
            }
        };

        /// <summary>
        /// Десериализация данных из потока в объект 
        /// </summary>
        /// <typeparam name="T">Тип данных объекта, в который будет произведена десериализация</typeparam>
        public static T Deserialize<T>(this Stream stream)
        {
            // The stream is read as UTF-8. Disposing the StreamReader also closes the caller's
            // stream, so that stream cannot be reused afterwards.
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                using (var jsonReader = new JsonTextReader(reader))
                {
                    var serializer = JsonSerializer.Create(SerializerSettings);
                    return serializer.Deserialize<T>(jsonReader);
                }
            }
        }

        /// <summary>
        /// Сериализация объекта в строку 
        /// </summary>
        public static string Serialize(this object value) 
        {
            using (var writer = new StringWriter())
            {
                using (JsonWriter jsonWriter = new JsonTextWriter(writer))
                {
                    var serializer = JsonSerializer.Create(SerializerSettings);
                    serializer.Serialize(jsonWriter, value);

                    return writer.ToString();
                }
            }
        }

        /// <summary>
        /// Десериализует данные json из строки данных в объект с типом данных T
        /// </summary>
        public static T Deserialize<T>(this string value)
        {
            // StringReader throws ArgumentNullException for a null string, so callers wanting a
            // soft failure must check first, as UtmLabels does.
            using (StringReader sr = new StringReader(value))
            {
                using (JsonTextReader reader = new JsonTextReader(sr))
                {
                    var serializer = JsonSerializer.Create(SerializerSettings);
                    return serializer.Deserialize<T>(reader);
                }
            }
        }
    }
}
