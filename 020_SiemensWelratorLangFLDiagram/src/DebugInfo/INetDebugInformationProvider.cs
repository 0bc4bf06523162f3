namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    using DOL.TypedLists;

    /// <summary>
    /// The interface provides special methods for network debug information.
    /// </summary>
    internal interface INetDebugInformationProvider : IHasKey<int>
    {
        #region interface properties

        /// <summary>
        /// returns whether the target is classic or not
        /// </summary>
        bool ClassicTarget { get; }

        /// <summary>
        /// returns whether the target is plus or not
        /// </summary>
        bool PlusTarget { get; }
        #endregion
    }
}
