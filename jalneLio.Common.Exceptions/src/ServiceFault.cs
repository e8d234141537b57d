namespace jalneLio.Common.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    using Module.Common.Exceptions;

    /// <summary>
    /// сообщения об ошибках, возникающих при работе сервиса
    /// </summary>
    [DataContract]
    [Serializable]
    public class ServiceFault
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="ServiceFault" />.
        /// </summary>
        protected ServiceFault()
        {
        }

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="ServiceFault" />.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public ServiceFault(string message)
        {
            // ExceptionCode keeps its enum default unless the property is set. Its data member is
            // not required, so a received fault may lack it.
            this.Message = message;
        }

        /// <summary>
        /// Код исключения.
        /// </summary>
        [DataMember(IsRequired = false)]
        public ExceptionCode ExceptionCode { get; set; }

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        [DataMember]
        public string Message { get; set; }
    }
}
