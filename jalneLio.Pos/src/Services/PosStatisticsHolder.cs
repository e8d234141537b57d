/*
 * Collects per-POS call statistics in memory: durations of slow synchronous calls, throttled error
 * reports, and the time of the latest server call. The holder guards one PosStatistics instance
 * with a spin lock. GetStatisticsAndClear copies the data and resets the original in one locked
 * step, so each entry is reported once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using jalneLio.Service.Contracts.Replication.Data;

namespace jalneLio.Pos.Services
{
	internal sealed class PosStatistics : ICloneable
	{
		public IList<PosSyncCallInfo> SyncCallInfos { get; private set; }
		public IList<PosErrorInfo> ErrorInfos { get; private set; }
		/// <summary>
		/// Holds the time each error type was last recorded and is used to drop repeats within six
		/// hours.
		/// </summary>
		public Dictionary<PosErrorType, DateTime> LastSentDateByErrorType { get; private set; }
		public DateTime? LastCallDate { get; private set; }

		public PosStatistics()
		{
			SyncCallInfos = new List<PosSyncCallInfo>();
			ErrorInfos = new List<PosErrorInfo>();
			LastSentDateByErrorType = new Dictionary<PosErrorType, DateTime>();
		}

		public void UpdateLastCallDate()
		{
			LastCallDate = DateTime.Now;
		}

		/// <summary>
		/// Copies the lists and the dictionary so the holder can clear its own; the contained info
		/// objects are shared, not duplicated.
		/// </summary>
		public object Clone()
		{
			return new PosStatistics
			{
				SyncCallInfos = SyncCallInfos.ToList(),
				ErrorInfos = ErrorInfos.ToList(),
				LastSentDateByErrorType = LastSentDateByErrorType.ToDictionary(kvp => kvp.Key, kvp => kvp.Value),
				LastCallDate = LastCallDate
			};
		}

		public void Clear()
		{
			SyncCallInfos.Clear();
			ErrorInfos.Clear();
			LastSentDateByErrorType.Clear();

			// This is reset to the current time rather than to null, so after the first clear
			// LastCallDate always has a value.
			LastCallDate = DateTime.Now;
		}
	}

	internal sealed class PosStatisticsHolder
	{
		private readonly PosStatistics statistics = new PosStatistics();
		/// <summary>
		/// This field is not readonly because SpinLock is a struct: with a readonly field, Enter
		/// and Exit would act on copies.
		/// </summary>
		private SpinLock lockObj;
		private readonly TimeSpan errorsThreshold = TimeSpan.FromHours(6);

		public void AddErrorInfoIfRequired(string message)
		{
			// A null or empty message is classed as Unknown.
			var errorType = !string.IsNullOrEmpty(message) && message.Contains("There was an error while trying to deserialize") ? PosErrorType.UnableToDeserialize : PosErrorType.Unknown;
			var errorInfo = new PosErrorInfo(errorType, message);

			bool lockTaken = false;
			try
			{
				lockObj.Enter(ref lockTaken);

				var now = DateTime.Now;
				DateTime lastSentDate;
				// An UnableToDeserialize recorded at 09:00 drops another at 14:59 and also one at
				// exactly 15:00. One at 15:01 is recorded and restarts the window.
				if (statistics.LastSentDateByErrorType.TryGetValue(errorInfo.ErrorType, out lastSentDate) && (now- lastSentDate) <= errorsThreshold)
				{
					return;
				}

				statistics.LastSentDateByErrorType[errorInfo.ErrorType] = now;
				statistics.ErrorInfos.Add(errorInfo);
			}
			finally
			{
				if (lockTaken) lockObj.Exit();
			}
		}

		public void UpdateLastCallDate()
		{
			bool lockTaken = false;
			try
			{
				lockObj.Enter(ref lockTaken);

				statistics.UpdateLastCallDate();
			}
			finally
			{
				if (lockTaken) lockObj.Exit();
			}
		}

		public void AddSyncCallInfo(PosSyncCallInfo syncCallInfo)
		{
			bool lockTaken = false;
			try
			{
				lockObj.Enter(ref lockTaken);

				statistics.SyncCallInfos.Add(syncCallInfo);
				statistics.UpdateLastCallDate();
			}
			finally
			{
				if (lockTaken) lockObj.Exit();
			}
		}

		public PosStatistics GetStatisticsAndClear()
		{
			bool lockTaken = false;
			try
			{
				lockObj.Enter(ref lockTaken);

				var clone = statistics.Clone();
				// Clearing also empties LastSentDateByErrorType, so an error type sent in one
				// upload can be recorded again right afterwards.
				statistics.Clear();
				return (PosStatistics) clone;
			}
			finally
			{
				if (lockTaken) lockObj.Exit();
			}
		}
	}
}
