namespace jalneLio.Common.Exceptions
{
    using System;

    using Module.Common.Exceptions;

    /// <summary>
    /// Исключение, сигнализирующее об ошибке, вызванной нарушением некоторого бизнес-правила.
    /// </summary>
    [Serializable]
    public sealed class BusinessRuleException : LocalizableException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="BusinessRuleException" />.
        /// </summary>
        public BusinessRuleException()
        {
        }

        /// <summary>
        /// Инициализирует экземпляр <see cref="BusinessRuleException" /> с указанием сообщения об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public BusinessRuleException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр <see cref="BusinessRuleException" /> с указанием сообщения об ошибке,
        /// ресурсного ключа локализованного сообщения об ошибке, вложенного искоючения <see cref="Exception" />
        /// и ресурсного ключа локализованного сообщения об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="localizedMessage">Ресурсный ключ локализованного сообщения об ошибке.</param>
        /// <param name="innerException">Вложенное исключение.</param>
        public BusinessRuleException(string message, string localizedMessage = null, Exception innerException = null)
            : base(message, localizedMessage, innerException)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр <see cref="BusinessRuleException" /> с указанием сообщения об ошибке,
        /// коде ошибки <see cref="ExceptionCode" />, вложенного исключения <see cref="Exception" />
        /// и ресурсного ключа локализованного сообщения об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="code">Код ошибки <see cref="ExceptionCode" />.</param>
        /// <param name="localizedMessage">Ресурсный ключ локализованного сообщения об ошибке.</param>
        /// <param name="innerException">Вложенное исключение.</param>
        public BusinessRuleException(string message, ExceptionCode code, string localizedMessage = null, Exception innerException = null)
            : base(message, code, localizedMessage, innerException)
        {
        }
    }
}
