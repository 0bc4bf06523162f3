using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Debug.DACPrivate
{
    /// <summary>
    /// Holds decoded debug info as text.
    /// </summary>
    interface IDebugInfoData
    {
        string GetDebugInfoData();
    }

    interface IDebugInfoProvider
    {
        /// <summary>
        /// Decode all DebugInfos, which are referenced by the DebugInfoMemento interface and
        /// returns it as an string representation.
        /// </summary>
        /// <param name="debugInfoMemento">Debug infos are stored in this memento.</param>
        /// <returns>String respentation of all decoded debug infos.</returns>
        IDebugInfoData GetDebugInfo(IDebugInfoMemento debugInfoMemento);

        /// <summary>
        /// Checks if the IDebugInfoMemento is an external DebugInfoMemento created by
        /// this IDebugInfoProvider.
        /// </summary>
        /// <param name="debugInfoMemento">Memento to check.</param>
        /// <returns><code>true</code> is this is an external memento, <code>false</code> if its not.</returns>
        bool IsExternalDebugInfoHeader(IDebugInfoMemento debugInfoMemento);

        /// <summary>
        /// Gets the buffer of the debug infos to external memory, if this exists.
        /// </summary>
        /// <param name="debugInfoMemento">Debug info memento where the debug infos are stored.</param>
        /// <param name="buffer">Buffer of the debug infos to external memory, if they are referenced by the external DebugInfoMemento. Otherwise <code>null</code>.</param>
        /// <returns><code>true</code>, if debug infos are stored in the external memory and the buffer parameter is set. Otherwise, <code>false</code>.</returns>
        bool TryGetExternalBuffer(IDebugInfoMemento debugInfoMemento, out string buffer);

        /// <summary>
        /// Converts the string form of debug info back into bytes by using the given IFR manager.
        /// </summary>
        byte[] GetDebugInfoData(string debugInfo, IFRManager ifrManager);

        /// <summary>
        /// Overload of the memento check that works on raw debug info bytes instead of a memento.
        /// </summary>
        bool IsExternalDebugInfoHeader(byte[] debugInfo);
    }
}
