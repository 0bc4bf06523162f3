namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Hands out and takes back unique ids; ImpendingOverflow reflects only the last Get call.
    /// </summary>
    public interface ICommonUIdProvider
    {
        /// <summary>
        /// Returns true if in the last call to GetOneUId() or GetManyUIds()
        /// an overflow issue was detected (not enough UIds available).
        /// </summary>
        bool ImpendingOverflow { get; }

        /// <summary>
        /// Gets/sets the level which determines when an overflow issue should be detected.
        /// </summary>
        int ImpendingOverflowLevel { get; set; }

        /// <summary>
        /// Returns the current UId counter (= no of requested UIds).
        /// </summary>
        int CurrentMaxUId { get; }

        /// <summary>
        /// Gives back a new UID.
        /// If during this call was an overflow issue detected
        /// impendingOverflow is set to true.
        /// </summary>
        int GetOneUId(out bool impendingOverflow);

        /// <summary>
        /// Gives back a number of new UIDs.
        /// If during this call was an overflow issue detected
        /// impendingOverflow is set to true.
        /// </summary>
        int[] GetManyUIds(int numberOfUIds, out bool impendingOverflow);

        /// <summary>
        /// Gives back a fixed predefined UID.
        /// </summary>
        int GetReservedUId(ReservedUId reservedUId);

        /// <summary>
        /// Gives an id back for reuse.
        /// </summary>
        void ReleaseOneUId(int uId);

        /// <summary>
        /// Gives a batch of ids back; same rule as ReleaseOneUId.
        /// </summary>
        void ReleaseManyUIds(int[] uIds);

        /// <summary>
        /// Discards every issued id; CurrentMaxUId starts again.
        /// </summary>
        void Reset();

        /// <summary>
        /// Starts again with the given ids treated as already in use.
        /// </summary>
        void ResetAndInitialize(int[] initialUIds);

        /// <summary>
        /// Starts again with the counter set to initialMaxUId.
        /// </summary>
        void ResetAndInitialize(int initialMaxUId);
    }
}
