/*
 * Media type strings for XML and JSON bodies.
 */
namespace Alrilix.Service.Api.Common
{
    public static class HttpMediaTypes
    {
        public const string Xml = "application/xml";
        public const string Json = "application/json";
    }
}
