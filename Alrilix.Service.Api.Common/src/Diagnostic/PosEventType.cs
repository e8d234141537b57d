namespace Alrilix.Service.Api.Common.Diagnostic
{
    /// <summary>
    /// Возможные названия POS-событий, которые могут быть отправлены на сервер для их получения
    /// </summary>
    public class PosEventType
    {
        /// <summary>
        /// These values are the strings clients send as eventType. Changing one changes what is
        /// matched, and clients still sending the old text stop matching.
        /// </summary>
        public const string Refund = "Refund";
        public const string Pay = "Pay";
        public const string Reset = "Reset";
        public const string Checkin = "Checkin";
        public const string Update = "Update";
        public const string Precheque = "Precheque";
        public const string Close = "Close";
        public const string Unknown = "Unknown";
        public const string Payback = "Payback";
        public const string UnhandledError = "UnhandledError";
        public const string BadRequest = "BadRequest";
        public const string SwitchWorkflow = "SwitchWorkflow";

        /// <summary>
        /// POS-события, которые доступны только для Rkeeper
        /// </summary>
        public class RkeeperOnly
        { 
            /// <summary>
            /// The nested classes only group names. Their values are plain strings like the outer
            /// ones, so a new value must not repeat an existing one.
            /// </summary>
            public const string Abort = "Abort";
            public const string ResetClosed = "ResetClosed";
            public const string CheckinByToken = "CheckinByToken";
            public const string ObsoleteClose = "ObsoleteClose";
        }

        /// <summary>
        /// POS-события, которые доступны только для Braratro
        /// </summary>
        public class BraratroOnly
        {
            public const string PromoCodeRequest = "PromoCodeRequest";
        }
    }
}
