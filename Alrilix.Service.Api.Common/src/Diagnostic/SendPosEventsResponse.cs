/*
 * Response body that copies the result code and message of a SendPosEventsResult, serialized by
 * Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace Alrilix.Service.Api.Common.Diagnostic
{
    public sealed class SendPosEventsResponse
    {
        /// <summary>
        /// Required.Always makes Newtonsoft.Json throw if this value is missing or null, when
        /// reading or writing.
        /// </summary>
        [JsonProperty("resultCode", Required = Required.Always)]
        public string ResultCode { get; set; }

        [JsonProperty("message", Required = Required.Always)]
        public string Message { get; set; }

        public SendPosEventsResponse()
        {
        }

        public SendPosEventsResponse(SendPosEventsResult handleEventsResult)
        {
            ResultCode = handleEventsResult.ResultCode;
            Message = handleEventsResult.Message;
        }
    }
}
