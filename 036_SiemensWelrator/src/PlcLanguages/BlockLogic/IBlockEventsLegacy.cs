/*
 * Declares how handlers for block added, deleted and modified events are registered and removed.
 * Each registration is keyed by a target core object and a block class. Each Add method has a
 * matching Remove method that takes the same target, class and handler.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block events legacy of the PLC languages (implemented by BlockFactory).
    /// </summary>
    public interface IBlockEventsLegacy
    {
        void AddBlockAddedHandler(ICoreObject target, BlockClass type, BlockAddedEventHandler handler);

        void AddBlockDeletedHandler(ICoreObject target, BlockClass type, BlockDeletedEventHandler handler);

        /// <summary>
        /// Only the modified registration takes an attributes filter, and its Remove counterpart
        /// takes none.
        /// </summary>
        void AddBlockModifiedHandler(ICoreObject target, BlockClass type, BlockModifiedEventHandler handler, string[] attributesFilter);

        void RemoveBlockAddedHandler(ICoreObject target, BlockClass type, BlockAddedEventHandler handler);

        void RemoveBlockDeletedHandler(ICoreObject target, BlockClass type, BlockDeletedEventHandler handler);

        void RemoveBlockModifiedHandler(ICoreObject target, BlockClass type, BlockModifiedEventHandler handler);
    }
}
