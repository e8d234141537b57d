namespace jalneLio.Common.Exceptions.Custom
{
    using System;

    using Module.Common.Exceptions;

    /// <summary>
    /// Исключение, сигнализирующее об ошибке (jalneLio не подключен к ресторану).
    /// </summary>
    [Serializable]
    public sealed class JalneLioNotActivatedException : LocalizableException
    {
        /// <summary>
        /// Внутренний id организации.
        /// </summary>
        public Guid OrganizationId { get; set; }

        /// <summary>
        /// Название организации
        /// </summary>
        public string OrganizationName { get; set; }

        /// <summary>
        /// Инициализирует экземпляр <see cref="JalneLioNotActivatedException" />.
        /// </summary>
        public JalneLioNotActivatedException(Guid organizationId, string organizationName)
            : base(string.Format("JalneLio not activated for organization {0} with name {1}", organizationId, organizationName), ExceptionCode.DataReplicationNotActivated)
        {
            // The values are already in the message, but handlers read them from these properties.
            // With a null name the message ends in "with name " followed by nothing.
            this.OrganizationId = organizationId;
            this.OrganizationName = organizationName;
        }
    }
}
