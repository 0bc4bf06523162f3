/*
 * Extends the block service with internal operations for creating array data blocks, handing out
 * unique names, running copy hooks and raising block-modified events.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using System;

    public interface IBlockServiceInternal : IBlockService
    {
        IDataBlock CreateArrayDB(BlockCreateParams blockCreateParams, ArrayDBCreateParams createParams);
        /// <summary>
        /// ReleaseUniqueName takes the same parent and ExtendedBlockType, so a name obtained here
        /// is released under the key it was requested with.
        /// </summary>
        string GetUniqueName(ICoreObject parent, string proposedName, ExtendedBlockType trefType, bool reserveName);
        void ReleaseUniqueName(ICoreObject parent, string uniqueName, ExtendedBlockType trefType);
        /// <summary>
        /// Action is qualified with its ObjectFrame.Meta namespace because the unqualified name
        /// would clash with System.Action from the using System directive.
        /// </summary>
        void ExecuteClientCopyHook(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext);
        /// <summary>
        /// The returned IDisposable lets the caller end the registration; the delegate receives two
        /// core objects and returns a bool.
        /// </summary>
        IDisposable RegisterCopyAction(ICoreObject sourceObject, Func<ICoreObject, ICoreObject, bool> runInCopyHook);
        /// <summary>
        /// Besides the target and block, the attribute set and attribute name say which attribute
        /// changed.
        /// </summary>
        void InvokeBlockModifiedEvent(ICoreObject target, ICoreObject block, BlockClass type, string attributeSet, string attributeName);
    }
}
