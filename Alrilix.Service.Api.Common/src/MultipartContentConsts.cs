/*
 * Parts of the multipart/mixed media type: the subtype alone and the full type.
 */
namespace Alrilix.Service.Api.Common
{
    public static class MultipartContentConsts
    {
        public const string ContentSubtype = "mixed";
        public const string Mixed = "multipart/mixed";
    }
}
