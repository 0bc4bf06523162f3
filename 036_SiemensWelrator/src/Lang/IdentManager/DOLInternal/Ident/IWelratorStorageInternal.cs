using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Internal storage ident with its structure path, absolute offset and index exchange.
    /// </summary>
    public interface IWelratorStorageInternal : ISimaticStorage
    {
        /// <summary>
        /// Marked NoAllowed, so it must not be called in reader mode.
        /// </summary>
        [ReaderMode_NoAllowed()]
        PathElement[] GetStructurePath();

        /// <summary>
        /// Absolute offset of the accessed storage.
        /// </summary>
        [ReaderMode_ReadAllowedAttribute()]
        uint AbsOffset { get; }

        /// <summary>
        /// Returns a representation of the access path for exchange functions
        /// </summary>
        [ReaderMode_CallAllowed()]
        int[][] GetIndexArray();

        /// <summary>
        /// Returns whether or not this storage ident has structure
        /// information.
        /// </summary>
        [ReaderMode_CallAllowed()]
        bool HasStructureInformation();

        /// <summary>
        /// Returns a copy of this ident
        /// where the given refIdIndices have been exchanged
        /// to temporary idents representing array
        /// accesses (instead of IOperands)
        /// </summary>
        /// <param name="refIdIndices">The list of indices to exchange</param>
        [ReaderMode_NoAllowed()]
        IWelratorStorageInternal ToTempWithIndexExchange(System.Collections.Generic.IList<int> refIdIndices);
    }
}
