namespace jalneLio.Common.Exceptions.Custom
{
    using System;

    using Module.Common.Exceptions;

    /// <summary>
    /// Исключение, сигнализирующее о проблеме при работе с БД.
    /// </summary>
    [Serializable]
    public sealed class DataAccessException : LocalizableException
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="message">Internal message (for developers only)</param>
        /// <param name="localizedMessage">Localized message (is shown to user)</param>
        /// <param name="innerException">Inner exception</param>
        public DataAccessException(string message, string localizedMessage = null, Exception innerException = null) : base(message, localizedMessage, innerException)
        {
        }
    }
}
