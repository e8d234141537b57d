/*
 * Lets component-model code turn strings into T and values back into strings. Both directions go
 * through the shared JSON helpers, so the text form matches what JsonExtensions writes, with enums
 * as camelCase names.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Alrilix.Service.Api.Common
{
    /// <summary>
    /// Сериализация перечисления (EnumType) в строку формата JSON
    /// </summary>
    public sealed class EnumTypeConverter<T> : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var stringValue = value as string;
            // Input that is not a string goes to the base class, which throws for unsupported
            // conversions. String input must be JSON text, so an enum name has to arrive quoted,
            // with its quote characters included.
            return stringValue == null ? base.ConvertFrom(context, culture, value) : JsonExtensions.Deserialize<T>(stringValue);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Ignores destinationType and always returns JSON text, so an enum comes back as a
            // quoted camelCase name.
            return value.Serialize();
        }
    }
}
