namespace Alrilix.Service.Api.Common.Diagnostic
{
    /// <summary>
    /// Некоторые константы для различных атрибутов событий
    /// </summary>
    public sealed class EventFieldConstant
    {
        /// <summary>
        /// Константа для обозначения в поле "SourceMethodName".
        /// Используется в случаях, когда на сервере не представляется воможным идентифицировать имя произошедшего в POS события.
        /// </summary>
        public const string UnknownValue = "unknown";

        /// <summary>
        /// Константа для обозначения в поле "EventScope".
        /// Используется в случаях, когда поле должно быть заполнено, но такое поле не предусмотрено в областях кассового ПО.
        /// </summary>
        public const string EventScopeNone = "none";
    }
}
