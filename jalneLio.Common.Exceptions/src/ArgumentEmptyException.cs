namespace jalneLio.Common.Exceptions
{
    using System;

    /// <summary>
    /// Исключение для пустого параметра.
    /// </summary>
    [Serializable]
    public class ArgumentEmptyException : ArgumentException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="ArgumentEmptyException"/> с указанием имени пустого параметра.
        /// </summary>
        /// <param name="paramName">Имя пустого параметра.</param>
        public ArgumentEmptyException(string paramName)
            : base(FormatMessage(paramName), paramName)
        {
        }

        /// <inheritdoc />
        public ArgumentEmptyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Форматирует стандартное сообщение для исключения.
        /// </summary>
        /// <param name="paramName">Имя пустого параметра.</param>
        /// <returns>Сообщение для исключения.</returns>
        private static string FormatMessage(string paramName)
        {
            // Static because it runs before the base constructor. For paramName "name" this gives
            // "Parameter 'name' cannot be empty."; a null paramName gives "Parameter '' cannot be
            // empty.".
            return $"Parameter '{paramName}' cannot be empty.";
        }
    }
}
