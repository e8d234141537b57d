/*
 * Header names as constants: Host for requests, Server for responses.
 */
namespace Alrilix.Service.Api.Common
{
    public static class DefaultHttpHeaders
    {
        // Request header
        public const string Host = "Host";

        // Response headers
        public const string Server = "Server";
    }
}
