/*
 * Pairs an optional batch index with a token and compares instances by value, so equal pairs match
 * both in Equals and in hash-based collections.
 */
using System;
using Newtonsoft.Json;

namespace Alrilix.Service.Api.Common.Front.Data
{
    public sealed class UserRefParam : IEquatable<UserRefParam>
    {
        [JsonProperty("batchIndex")]
        public int? BatchIndex { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }


        public override string ToString()
        {
            return "[Token=" + Token + " BatchIndex=" + BatchIndex + "]";
        }

        public bool Equals(UserRefParam other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // string.Equals compares ordinally and treats two null tokens as equal. A null
            // BatchIndex equals only another null.
            return BatchIndex == other.BatchIndex && string.Equals(Token, other.Token);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            var o = obj as UserRefParam;
            // Only another UserRefParam can be equal. Objects of any other type give false.
            return o != null && Equals(o);
        }

        // ReSharper disable once NonReadonlyMemberInGetHashCode
        public override int GetHashCode()
        {
            // unchecked lets the multiplication wrap on overflow instead of throwing in a checked
            // build.
            unchecked
            {
                var hashCode = BatchIndex.GetHashCode();
                // A null token adds 0. For example, BatchIndex 1 gives 397 XOR the token hash, and
                // a null BatchIndex hashes to 0, leaving the token hash alone.
                hashCode = (hashCode * 397) ^ (Token != null ? Token.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
