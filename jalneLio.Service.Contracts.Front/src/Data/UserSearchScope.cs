/*
 * Flags enum of the places a user is searched; each value is a distinct bit, so scopes combine,
 * e.g. Phone | Promo gives 9.
 */
using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	[Flags]
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public enum UserSearchScope
	{
		[EnumMember]
		Phone = 1,
		[EnumMember]
		BraratroCard = 2,
		[EnumMember]
		SolvonorCard = 4,
		[EnumMember]
		Promo = 8,
		[EnumMember]
		OnlyBonusCards = 16
	}
}
