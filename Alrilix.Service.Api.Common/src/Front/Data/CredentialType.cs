/*
 * Credential kinds, converted to and from other types by the attached TypeConverter.
 */
using System.ComponentModel;

namespace Alrilix.Service.Api.Common.Front.Data
{
    [TypeConverter(typeof(EnumTypeConverter<CredentialType>))]
    public enum CredentialType
    {
        /// <summary>
        /// Zero is NotFound, so a default or unset value means NotFound.
        /// </summary>
        NotFound = 0,
        External = 1,
        Phone = 2,
        CardNumber = 3,
        CardTrack = 4,
        Id = 5,
        Barcode = 6,
        QrCode = 7
    }
}
