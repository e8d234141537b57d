namespace Alrilix.Service.Api.Common.Diagnostic
{
    /// <summary>
    /// Названия источников диагностических событий
    /// </summary>
    public sealed class EventSourceName
    {
        /// <summary>
        /// POS-событие: события, генерируемые расширением (хуком) для кассового ПО (AddIns)
        /// </summary>
        public const string Pos = "pos";

        /// <summary>
        /// Wrapper-событие: события, генерируемые обертками для кассового ПО (Middleware)
        /// </summary>
        public const string Wrapper = "wrapper";
    }
}
