using Newtonsoft.Json;

namespace Alrilix.Service.Api.Common.Diagnostic
{
    /// <summary>
    /// Запрос для отправки события POS-клиента на сервер
    /// </summary>
    public sealed class SendPosEventsRequest
    {
        /// <summary>
        /// Список POS-событий
        /// </summary>
        [JsonProperty("events", Required = Required.Always)]
        public PosEvent[] Events { get; set; }
    }
}
