/*
 * Builds the reply to a batch of POS diagnostic events: a result code of ok or error plus a
 * message. Both setters are private, so instances come only from the static factories.
 */
using System;
using Newtonsoft.Json;

namespace Alrilix.Service.Api.Common.Diagnostic
{
    public sealed class SendPosEventsResult
    {
        public const string OkCode = "ok";
        public const string ErrorCode = "error";

        public string ResultCode { get; private set; }
        public string Message { get; private set; }

        public static SendPosEventsResult CreateOk(string message = "")
        {
            return new SendPosEventsResult
            {
                ResultCode = OkCode,
                Message = message
            };
        }
        
        /// <summary>
        /// An empty event list counts as success, not as an error, and carries a fixed explanatory
        /// message.
        /// </summary>
        public static SendPosEventsResult CreateEventListIsEmpty()
        {
            return CreateOk("Event list is empty");
        }

        public static SendPosEventsResult CreateError(string message)
        {
            // Error results must carry text, so null, empty or whitespace-only messages throw. Ok
            // results accept the empty default.
            if (String.IsNullOrWhiteSpace(message))
                throw new ArgumentException("Error message is required");

            return new SendPosEventsResult
            {
                ResultCode = ErrorCode,
                Message = message
            };
        }
    }
}
