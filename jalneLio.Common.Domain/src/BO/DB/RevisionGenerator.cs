/*
 * Caches one revision number per thread. The first GetOrInitNewRevision call on a thread fetches
 * it from the injected IRevisionGenerator, and later calls reuse it until ResetRevision clears it.
 */
using System;

namespace jalneLio.Common.Domain.BO.DB
{
	public sealed class RevisionGenerator
	{
		/// <summary>
		/// The field is per thread and shared by all instances on that thread. Zero means no value,
		/// so a fetched 0 would be fetched again.
		/// </summary>
		[ThreadStatic]
		private static long newRevision;

		private readonly IRevisionGenerator dbRevisionGenerator;

		public RevisionGenerator(IRevisionGenerator dbRevisionGenerator)
		{
			this.dbRevisionGenerator = dbRevisionGenerator ?? throw new ArgumentNullException(nameof(dbRevisionGenerator));
		}

		public long GetOrInitNewRevision()
		{
			if (newRevision == 0)
			{
				newRevision = this.dbRevisionGenerator.GetNewRevision();
			}

			return newRevision;
		}

		public void ResetRevision()
		{
			newRevision = 0;
		}
	}
}
