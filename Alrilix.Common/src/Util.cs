using System;
using System.Collections.Generic;
using System.Threading;

namespace Alrilix.Common
{
	public static class Util
	{
		private static readonly DateTime SequenceEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private static long lastSequence;

		/// <summary>
		/// A random guid whose last 6 bytes, which SQL Server compares first, hold a 48-bit value of
		/// 100 µs units since 1900 (until year 2791), raised by one when the clock has not moved, so
		/// each guid sorts after the previous one in SQL Server.
		/// </summary>
		public static Guid NewSequentialGuid()
		{
			var now = (DateTime.UtcNow - SequenceEpoch).Ticks / 1000;
			long last, next;
			do
			{
				last = Interlocked.Read(ref lastSequence);
				next = Math.Max(now, last + 1);
			}
			while (Interlocked.CompareExchange(ref lastSequence, next, last) != last);

			var bytes = Guid.NewGuid().ToByteArray();
			for (var i = 0; i < 6; i++)
			{
				bytes[15 - i] = (byte)(next >> (8 * i));
			}

			return new Guid(bytes);
		}

		/// <summary>
		/// The sum times the ratio (0.05 for 5 %), rounded to cents.
		/// </summary>
		public static decimal GetSumByRatio(decimal sum, decimal ratio)
		{
			return Math.Round(sum * ratio, 2, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// string.Format of the arguments; a null format gives null, no arguments the format itself.
		/// </summary>
		public static string GetMessage(string format, params object[] args)
		{
			if (format == null || args == null || args.Length == 0)
			{
				return format;
			}

			return string.Format(format, args);
		}

		/// <summary>
		/// Runs the action on consecutive blocks of at most blockSize items.
		/// </summary>
		public static void RunByBlocks<T>(this IEnumerable<T> items, int blockSize, Action<T[]> action)
		{
			var block = new List<T>(blockSize);
			foreach (var item in items)
			{
				block.Add(item);
				if (block.Count == blockSize)
				{
					action(block.ToArray());
					block.Clear();
				}
			}

			if (block.Count > 0)
			{
				action(block.ToArray());
			}
		}
	}
}
