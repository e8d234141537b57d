using Newtonsoft.Json;

namespace Alrilix.Service.Api.Common.Front.Data
{
    public class JsonError
    {
        /// <summary> Сообщение ошибки на человекоподобном языке </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary> Сообщение для разработчика, обычно teck-friendly и может быть бесполезным для конечного пользователя</summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// This is the only constructor, so Json.NET creates instances through it, matching
        /// "message" and "description" to the parameters by name.
        /// </summary>
        public JsonError(string message, string description)
        {
            Description = description;
            Message = message;
        }
    }
}
