/*
 * Holds a named string value for the request log. Each typed constructor converts its value to
 * text and chains to the string constructor, which alone validates the name. Decimal, DateTime and
 * int use the invariant culture, so the output does not vary with server locale: 1.5m always
 * prints 1.5, never 1,5.
 */
using System;
using System.Globalization;

namespace Alrilix.Service.Api.Common.Logging
{
    /// <summary>
    /// Представляет имя и значение отдельного поля, которое будет записано в журнал
    /// </summary>
    public sealed class ApiLogField
    {
        private const string NullValue = "null";

        /// <summary>
        /// Имя поля
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Значение поля
        /// </summary>
        public string Value { get; }

        public ApiLogField(string name, string value)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                // Null, empty and whitespace names all throw ArgumentNullException, even when the
                // name is not null. A null value is accepted.
                throw new ArgumentNullException(nameof(name));
            }

            Name = name;
            Value = value;
        }

        public ApiLogField(string name, decimal value)
            : this(name, value.ToString(CultureInfo.InvariantCulture))
        {
        }

        /// <summary>
        /// Invariant DateTime text looks like MM/dd/yyyy HH:mm:ss, not the ISO format that
        /// JsonExtensions uses.
        /// </summary>
        public ApiLogField(string name, DateTime value)
            : this(name, value.ToString(CultureInfo.InvariantCulture))
        {
        }

        public ApiLogField(string name, int value)
            : this(name, value.ToString(CultureInfo.InvariantCulture))
        {
        }

        public ApiLogField(string name, Guid value)
            : this(name, value.ToString())
        {
        }

        public ApiLogField(string name, bool value)
            : this(name, value.ToString())
        {
        }

        public ApiLogField(string name, Enum value)
            : this(name, value.ToString())
        {
        }

        public override string ToString()
        {
            // A null Value prints as an unquoted null. Any other value, even an empty one, is
            // wrapped in single quotes, so null and empty stay distinguishable.
            return $"{nameof(Name)}: {Name}, {nameof(Value)}: {(Value == null ? NullValue : $"'{Value}'")}";
        }
    }
}
