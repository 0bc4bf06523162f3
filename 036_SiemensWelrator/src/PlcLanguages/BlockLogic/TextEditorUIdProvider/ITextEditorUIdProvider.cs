namespace Siemens.Welrator.PlcLanguages.BlockLogic.TextEditorUIdProvider
{
    /// <summary>
    /// Interface to provide UIds for the TextEditor
    /// </summary>
    public interface ITextEditorUIdProvider
    {
        // gets or sets a value used to keep UIds, if "true" the class will NOT call "Reset"
        bool KeepUIds { get; set; }

        // creates a "new" UId using the internal counter
        int GetNewUId();

        // pass the discardableUId given by the original (so server-) UId provider
        void StoreDiscardableUId(int discardableUId); 
        /// <summary>
        /// Releases every UId collected through StoreDiscardableUId.
        /// </summary>
        void ReleaseDiscardableUIds(); // release all stored UIds
        /// <summary>
        /// The counter restarts at 1 here, unless KeepUIds is true, in which case Reset is not
        /// called.
        /// </summary>
        void Reset();                  // sets the internal counter to 1
        void ResetAndInitUIds();       // clears internal variables and introduces current persisted UId counter (simulated managed mode)
        /// <summary>
        /// Either keeps readUId through StoreDiscardableUId or takes a fresh one from GetNewUId,
        /// and stores the choice accordingly.
        /// </summary>
        int ChooseUId(int readUId, int createdUId); // Choose either an existing UId or a newly created one and store them accordingly (uses StoreDiscardableUId or GetNewUId)
    }
}
