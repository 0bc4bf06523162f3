/*
 * Edits a wire's connection list: it removes an entry, adds one by mode and index, moves one to a
 * new index, re-points the entry at an index to a part pin, or deletes the whole wire.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdateWireBuilderHelper
    {
        void Remove(IFLDNetUpdateWireConnection connection);

        /// <summary>
        /// Append with index -1 is the default, matching the part and net builders.
        /// </summary>
        void AddConnection(IFLDNetUpdateWireConnection connection, ElementAddMode mode = ElementAddMode.Append, int index = -1);

        void MoveElementToIndex(int newIndex, IFLDNetUpdateWireConnection connection);

        void UpdateConnection(int index, IFLDNetUpdatePart part, IFLDPartConnectionInternalUId pid);

        void Delete();
    }
}
