using Siemens.Automation.Features;
using Siemens.Welrator.Lang.Common.Attributes;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Internal operations on code blocks that adjust bindings, lengths, debug info and vtables.
    /// </summary>
    public interface IPlusCodeBlockInternal : IPlusCodeBlock, ICodeBlockInternal
    {
        /// <summary>
        /// Name of the additional block tied to the library type; returned by the block itself.
        /// </summary>
        string LibraryTypeConnectedAdditionalBlockName { get; }

        /// <summary>
        /// Updates the binding attribute in this IPlusCodeBlock. 
        /// <para>Note: This is currently only applied for LightWeightBinding when switching between none and do
        /// not bind to replacement. It should later expanded on more binding features.</para>
        /// </summary>
        void UpdateBinding();

        /// <summary>
        /// Removes the dynamic part of a password protected binding. 
        /// Depending on the cpu only necessary for DBWithPassword, but currently applied to all types of binding with password.
        /// </summary>
        void RemoveDynamicBindingWithPassword();

        /// <summary>
        /// Recalculates the WorkMemoryLength for WriteProtectedRegions. Without this prior CreateAndStoreActiveBinaryData()
        /// WorkMemoryLength for WriteProtectedRegions might be zero if one one of its callees has been newly created.
        /// </summary>
        void RefreshWorkMemoryLength();

        /// <summary>
        /// Whether callees may be renumbered; settable, so callers set it before renumbering and
        /// read it back.
        /// </summary>
        bool CalleeRenumberingPossible { get; set; }

        /// <summary>
        /// Calculates and stores the code, data and assembler lenth in attributes
        /// </summary>
        /// <returns>true on succcess</returns>
        bool CalculateAndStoreBinaryLengths();

        /// <summary>
        /// Gets the instruction description file (IFR) required for debugging.
        /// </summary>
        /// <returns>Returns the IFR in XML format</returns>
        string GetDebugInfoIFR();

        /// <summary>
        /// Sets the new debug info (IFR) for debugging. 
        /// Only debugging can change the IFR, if other services are changing the IFR errors in debugging could occur.
        /// </summary>
        /// <param name="xml">IFR in xml format</param>
        /// <returns>success</returns>
        bool SetDebugInfoIFR(string xml);

        /// <summary>
        /// Patches the class vtable using blob patching.
        /// </summary>
        /// <param name="blockNumber">block number</param>
        /// <param name="offset">offset</param>
        /// <returns>true on success</returns>
        bool PatchOOPVTable(int blockNumber, uint offset);
    }
}
