using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency
{
    /// <summary>
    /// Compile information about a block, modifyable
    /// </summary>
    public interface IUpdateCompileInformation : ICompileInformation
    {
        /// <summary>
        /// Sets flag for ExternalStructureModified
        /// </summary>
        void SetExternalStructureModified(bool value);
        /// <summary>
        /// Sets flag for LocalStructureModified
        /// </summary>
        void SetLocalStructureModified(bool value);
        /// <summary>
        /// Sets RenumberBlockingIdentsList
        /// </summary>
        void SetRenumberBlockingIdentsList(IEnumerable<int> value);

        /// <summary>
        /// Sets RenameBlockingIdentsList
        /// </summary>
        void SetRenameBlockingIdentsList(IEnumerable< KeyValuePair< int, uint> > value);
        /// <summary>
        /// set the block number value of the block at last compile
        /// </summary>
        void SetBlockNumberAtLastCompileTime(int value);

        /// <summary>
        /// Sets ControllerTargetChanged
        /// </summary>
        void SetControllerTargetChanged(bool value);
        /// <summary>
        /// Called by block after compilation of block to report compilation results.
        /// </summary>
        /// <remarks>Note that clients should not call this method.</remarks>
        void UpdateAttributesAfterCompile(bool markDependentBlocks = true, bool resetAllMakeLevel = true);
    }
}
