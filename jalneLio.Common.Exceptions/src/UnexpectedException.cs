namespace jalneLio.Common.Exceptions
{
    using System;

    using Module.Common.Exceptions;

    /// <summary>
    /// Исключение, сигнализирующее об ошибке, которая была вызвана непредвиденным состоянием или логикой работы приложения.
    /// </summary>
    [Serializable]   
    public sealed class UnexpectedException : LocalizableException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="UnexpectedException" />.
        /// </summary>
        public UnexpectedException()
        {
        }

        /// <summary>
        /// Инициализирует экземпляр <see cref="UnexpectedException" /> с указанием сообщения об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public UnexpectedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр <see cref="UnexpectedException" /> с указанием сообщения об ошибке,
        /// ресурсного ключа локализованного сообщения об ошибке, вложенного искоючения <see cref="Exception" />
        /// и ресурсного ключа локализованного сообщения об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="localizedMessage">Ресурсный ключ локализованного сообщения об ошибке.</param>
        /// <param name="innerException">Вложенное исключение.</param>
        public UnexpectedException(string message, string localizedMessage = null, Exception innerException = null)
            : base(message, localizedMessage, innerException)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр <see cref="UnexpectedException" /> с указанием сообщения об ошибке,
        /// кода ошибки <see cref="ExceptionCode" />, вложенного исключения <see cref="Exception" />
        /// и ресурсного ключа локализованного сообщения об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="code">Код ошибки <see cref="ExceptionCode" />.</param>
        /// <param name="localizedMessage">Ресурсный ключ локализованного сообщения об ошибке.</param>
        /// <param name="innerException">Вложенное исключение.</param>
        public UnexpectedException(string message, ExceptionCode code, string localizedMessage = null, Exception innerException = null)
            : base(message, code, localizedMessage, innerException)
        {
        }
    }
}
