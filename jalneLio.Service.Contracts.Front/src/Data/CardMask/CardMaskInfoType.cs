/*
 * Kinds of card mask in CardMaskInfo; every value is an EnumMember, so it serializes by name.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data.CardMask
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public enum CardMaskInfoType
	{
		[EnumMember]
		Exact,
		[EnumMember]
		CaseInsensitiveExact,
		[EnumMember]
		ExceptLast,
		[EnumMember]
		WithoutLetters
	}
}
