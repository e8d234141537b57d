/*
 * Kinds of external id the front can send, from phone and card numbers to promo codes and RFID
 * cards.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public enum JalneLioExternalIdType
	{
		/// <summary>
		/// Phone is 0, the value an unset field of this type takes.
		/// </summary>
		[EnumMember]
		Phone,
		[EnumMember]
		MagnetCard,
		[EnumMember]
		CafeCardNumber,
		[EnumMember]
		MagnetCardTrack1,
		[EnumMember]
		SolvonorCardNumber,
		[EnumMember]
		PromoCode,
		[EnumMember]
		RfidCard
	}
}
