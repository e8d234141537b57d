using System.Collections.Concurrent;
using System.Linq;

namespace Alrilix.Common.Collections
{
	/// <summary>
	/// A thread-safe queue that keeps only the newest items, up to its limit.
	/// </summary>
	public class ConcurrentLimitedQueue<T>
	{
		private readonly ConcurrentQueue<T> items = new ConcurrentQueue<T>();
		private readonly int limit;

		public ConcurrentLimitedQueue(int limit)
		{
			this.limit = limit;
		}

		public void Enqueue(T item)
		{
			this.items.Enqueue(item);
			while (this.items.Count > this.limit && this.items.TryDequeue(out _))
			{
			}
		}

		public bool Contains(T item)
		{
			return this.items.Contains(item);
		}
	}
}
