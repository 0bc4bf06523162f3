/*
 * Holds an immutable tally of a cache update over targets: processed, updated, already up to date
 * and not updatable counts, plus a flag for a changed project version. Each static preset
 * describes the outcome for one target. Results for many targets are combined with +, which adds
 * the counters and ORs the flag, or scaled with * by an integer. PersistenceWasChanged is computed
 * from the counters and the flag rather than stored.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
    public readonly struct MddCacheUpdateResult
    {
        public static MddCacheUpdateResult UpdatedOutOfDate => new MddCacheUpdateResult(allProcessedTargetsCount: 1, updatedTargetsCount: 1);

        /// <summary>
        /// This preset counts the target as both updated and already up to date, so the category
        /// counts can add up to more than AllProcessedTargetsCount.
        /// </summary>
        public static MddCacheUpdateResult UpdatedAlreadyUpToDate => new MddCacheUpdateResult(allProcessedTargetsCount: 1, updatedTargetsCount: 1, alreadyUpToDateTargetsCount: 1);

        public static MddCacheUpdateResult AlreadyUpToDate => new MddCacheUpdateResult(allProcessedTargetsCount: 1, alreadyUpToDateTargetsCount: 1);

        public static MddCacheUpdateResult CouldNotUpdate => new MddCacheUpdateResult(allProcessedTargetsCount: 1, couldNotUpdateTargetsCount: 1);

        /// <summary>
        /// Adding Ignored to a sum leaves the sum unchanged.
        /// </summary>
        public static MddCacheUpdateResult Ignored => default; // Fallback to all counters zero.

        /// <summary>
        /// No target is counted, but adding this preset to any sum makes PersistenceWasChanged
        /// true.
        /// </summary>
        public static MddCacheUpdateResult ChangedProjectVersion => new MddCacheUpdateResult(allProcessedTargetsCount: 0, projectVersionWasChanged: true);

        public int AllProcessedTargetsCount { get; }

        public int UpdatedTargetsCount { get; }

        public int AlreadyUpToDateTargetsCount { get; }

        public int CouldNotUpdateTargetsCount { get; }

        public bool ProjectVersionWasChanged { get; }

        /// <summary>
        /// For example, AlreadyUpToDate + AlreadyUpToDate gives false, and adding UpdatedOutOfDate
        /// to that sum makes it true.
        /// </summary>
        public bool PersistenceWasChanged => UpdatedTargetsCount > 0 || ProjectVersionWasChanged;

        private MddCacheUpdateResult(
            int allProcessedTargetsCount,
            int updatedTargetsCount = 0,
            int alreadyUpToDateTargetsCount = 0,
            int couldNotUpdateTargetsCount = 0,
            bool projectVersionWasChanged = false)
        {
            AllProcessedTargetsCount = allProcessedTargetsCount;
            UpdatedTargetsCount = updatedTargetsCount;
            AlreadyUpToDateTargetsCount = alreadyUpToDateTargetsCount;
            CouldNotUpdateTargetsCount = couldNotUpdateTargetsCount;
            ProjectVersionWasChanged = projectVersionWasChanged;
        }

        /// <summary>
        /// For example, UpdatedOutOfDate + CouldNotUpdate gives processed 2, updated 1 and
        /// could-not-update 1.
        /// </summary>
        public static MddCacheUpdateResult operator +(MddCacheUpdateResult r1, MddCacheUpdateResult r2)
        {
            return new MddCacheUpdateResult(
                r1.AllProcessedTargetsCount + r2.AllProcessedTargetsCount,
                r1.UpdatedTargetsCount + r2.UpdatedTargetsCount,
                r1.AlreadyUpToDateTargetsCount + r2.AlreadyUpToDateTargetsCount,
                r1.CouldNotUpdateTargetsCount + r2.CouldNotUpdateTargetsCount,
                r1.ProjectVersionWasChanged || r2.ProjectVersionWasChanged);
        }

        /// <summary>
        /// Only the counters are scaled, and the flag is kept as it is. For example, CouldNotUpdate
        /// * 3 gives processed 3 and could-not-update 3. A factor of 0 zeroes every count but
        /// leaves ProjectVersionWasChanged true.
        /// </summary>
        public static MddCacheUpdateResult operator *(MddCacheUpdateResult r, int factor)
        {
            return new MddCacheUpdateResult(
                r.AllProcessedTargetsCount * factor,
                r.UpdatedTargetsCount * factor,
                r.AlreadyUpToDateTargetsCount * factor,
                r.CouldNotUpdateTargetsCount * factor,
                r.ProjectVersionWasChanged);
        }

        public static MddCacheUpdateResult operator *(int factor, MddCacheUpdateResult r)
        {
            return r * factor;
        }
    }
}
