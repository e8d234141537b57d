namespace jalneLio.Common.Exceptions.Custom
{
    using System;

    using Module.Common.Exceptions;

    /// <summary>
    /// Исключение, сигнализирующее о том, что репликация остановлена
    /// </summary>
    [Serializable]
    public sealed class ReplicationBlockedException : LocalizableException
    {
        /// <summary>
        /// Идентификатор ресторана
        /// </summary>
        public string OrganizationExternalId { get; set; }

        /// <summary>
        /// Инициализирует экземпляр <see cref="ReplicationBlockedException" />.
        /// </summary>
        /// <param name="message">Internal message (for developers only)</param>
        /// <param name="localizedMessage">Localized message (is shown to user)</param>
        /// <param name="organizationExternalId">Идентификатор ресторана</param>
        public ReplicationBlockedException(string message, string localizedMessage, string organizationExternalId)
            : base(message, localizedMessage)
        {
            // This id is not written into either message, so handlers must read it from this
            // property. It is a string, and its public setter allows replacing it after
            // construction.
            this.OrganizationExternalId = organizationExternalId;
        }
    }
}
