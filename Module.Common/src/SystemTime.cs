using System;

namespace Module.Common
{
	/// <summary>
	/// The clock the code reads; tests may replace <see cref="Clock"/>.
	/// </summary>
	public static class SystemTime
	{
		public static Func<DateTimeOffset> Clock { get; set; } = () => DateTimeOffset.Now;

		/// <summary>
		/// Local time of <see cref="Clock"/>.
		/// </summary>
		public static DateTime Now
		{
			get { return Clock().LocalDateTime; }
		}

		public static DateTimeOffset NowOffset
		{
			get { return Clock(); }
		}
	}
}
