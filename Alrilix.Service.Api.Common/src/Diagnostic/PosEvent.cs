using System;
using Newtonsoft.Json;

namespace Alrilix.Service.Api.Common.Diagnostic
{
    /// <summary>
    /// Событие POS-клиента, которое целесообразно отправить на сервер в эти м диагностических целях
    /// и, тем самым, проанализировать, что происходит с POS-клиентом в пользовательском окружении
    /// </summary>
    public sealed class PosEvent
    {
        /// <summary>
        /// Тип события, указывается должен быть одним из указанных PosEventType
        /// </summary>
        [JsonProperty("eventType", Required = Required.Always)]
        public string EventType { get; set; }

        /// <summary>
        /// Область событий кассового ПО, в рамках которой был вызван метод для обработки события
        /// </summary>
        [JsonProperty("eventScope", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string EventScope { get; set; }

        /// <summary>
        /// Таймштамп события
        /// </summary>
        [JsonProperty("timeStamp", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset TimeStamp { get; set; }

        /// <summary>
        /// Продолжительность в миллисекундах обработки события в хуках для кассового ПО 
        /// или длительность выполнения вызыванного метода оболочки, если событие было сгенерировано оболочкой
        /// </summary>
        [JsonProperty("duration", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Duration { get; set; }

        /// <summary>
        /// Источник события: возможные значения Pos и Wrapper.
        /// Pos - событие, которое сгенерировано внутри кассового ПО, т.е. в расширении (хуке)
        /// Wrapper - событие, которое сгенерировано на слое кассового ПО, т.е. в слое оболочек (middleware)
        /// </summary>
        [JsonProperty("eventSource", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string EventSource { get; set; }

        /// <summary>
        /// Событие сгенерировано, если при обработке данного метода произошла ошибка
        /// </summary>
        [JsonProperty("isError")]
        public bool IsError { get; set; }

        /// <summary>
        /// Имя метода кассового ПО, обрабатывающий переданное событие или
        /// имя метода оболочки (middleware), для выполнения которого был вызван данный запрос
        /// </summary>
        [JsonProperty("sourceMethodName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string SourceMethodName { get; set; }

        /// <summary>
        /// Default plus Ignore means an absent or null value is accepted on read and left out on
        /// write. The other optional strings below follow the same rule.
        /// </summary>
        [JsonProperty("errorType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ErrorType { get; set; }

        /// <summary>
        /// The body is kept as a plain string. Any JSON inside it is escaped as text and is not
        /// parsed.
        /// </summary>
        [JsonProperty("requestBody", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string RequestBody { get; set; }

        /// <summary>
        /// Операционная система кассового ПК
        /// </summary>
        [JsonProperty("osType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string OsType { get; set; }

        /// <summary>
        /// Полная версия операционной системы кассового ПК
        /// </summary>
        [JsonProperty("osVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string OsVersion { get; set; }

        /// <summary>
        /// Версия интерфейса кассового ПО
        /// </summary>
        [JsonProperty("appVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string AppVersion { get; set; }

        /// <summary>
        /// Версия кассового ПО
        /// </summary>
        [JsonProperty("cashVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CashVersion { get; set; }

        /// <summary>
        /// Текущий номер заказа
        /// </summary>
        [JsonProperty("orderId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string OrderId { get; set; }

        /// <summary>
        /// Идентификатор организации в рамках system-guid
        /// </summary>
        [JsonProperty("organizationId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string OrganizationId { get; set; }

        /// <summary>
        /// ExternalId, UserPhone and UserId are free-form strings. No format or length is checked
        /// here.
        /// </summary>
        [JsonProperty("externalId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ExternalId { get; set; }
        [JsonProperty("userPhone", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string UserPhone { get; set; }
        [JsonProperty("userId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string UserId { get; set; }

        /// <summary>
        /// Если событие сгенерировано для вызова сервера, данное поле - отправленный запрос на сервер
        /// </summary>
        [JsonProperty("serverRequest", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ServerRequest { get; set; }

        /// <summary>
        /// Если событие сгенерировано для вызова сервера, данное поле - полученный от сервера ответ 
        /// </summary>
        [JsonProperty("serverResponse", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ServerResponse { get; set; }

        /// <summary>
        /// http-код ответа от сервера, который пришел на обращения к каким-то функциям
        /// </summary>
        [JsonProperty("httpStatusCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? HttpStatusCode { get; set; }

        /// <summary>
        /// rkeeper-код ошибки, произошедшей при выполнении POS-события
        /// </summary>
        [JsonProperty("errorCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? ErrorCode { get; set; }
        /// <summary>
        /// Стек ошибки, которые отдаются плюсу сервера или Cashier Middleware. Это может быть как FormattedStack из
        /// GData.exe для Rkeeper, так и StackTrace с подключением любого хоста для Ik9. Если этого не представляется возможным, то
        /// обычное текстовое описание ошибки. За содержимое ответственны разработчики фасадов
        /// </summary>
        [JsonProperty("stackInfo", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string StackInfo { get; set; }

        /// <summary>
        /// Сообщение об ошибки, описание типа событий или любая дополнительная информация, которую можно отправить для анализа
        /// </summary>
        [JsonProperty("message", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }
        /// <summary>
        /// Always means the key must be present and non-null in incoming JSON, otherwise
        /// deserialization throws. The same holds for eventType and timeStamp. For an int, Ignore
        /// has no effect on write, so 0 is still written.
        /// </summary>
        [JsonProperty("correlationId", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
        public int CorrelationId { get; set; }
        /// <summary>
        /// Optional, and omitted when null.
        /// </summary>
        [JsonProperty("mode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Mode { get; set; }

        /// <summary>
        /// Only time, type and scope are printed, with TimeStamp formatted by the current culture.
        /// A null EventScope prints as nothing.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(TimeStamp)}: {TimeStamp}, {nameof(EventType)}: {EventType}, {nameof(EventScope)}: {EventScope}";
        }
    }
}
