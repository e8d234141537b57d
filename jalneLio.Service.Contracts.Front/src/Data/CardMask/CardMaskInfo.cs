/*
 * One card number mask with its CardMaskInfoType; FrontSettings.CardMasks carries an array of
 * them.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data.CardMask
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class CardMaskInfo
	{
		[DataMember]
		public CardMaskInfoType MaskType { get; set; }

		[DataMember]
		public string CardNumberMask { get; set; }
	}
}
