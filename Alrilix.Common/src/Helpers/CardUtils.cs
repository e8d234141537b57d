namespace Alrilix.Common.Helpers
{
	public static class CardUtils
	{
		/// <summary>
		/// Replaces all but the last 4 characters by '*'; null stays null.
		/// </summary>
		public static string MaskCardTrack(string cardTrack)
		{
			if (cardTrack == null || cardTrack.Length <= 4)
			{
				return cardTrack;
			}

			return new string('*', cardTrack.Length - 4) + cardTrack.Substring(cardTrack.Length - 4);
		}
	}
}
