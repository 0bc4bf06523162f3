using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Compiler.Service
{
    /// <summary>
    /// Interface to patch an existing calleelist
    /// </summary>
    public interface ICalleeListPatcher
    {
        /// <summary>
        /// Patches an entry in the calleelist for the given block
        /// </summary>
        void PatchOwnEntry();
        /// <summary>
        /// Patches the structure timestamp of the given block in the calleelist
        /// </summary>
        /// <param name="origNumber">The original number of the block</param>
        /// <param name="block">The block for witch the structure timestamp is to be patched</param>
        /// <returns>true when the patch was sucsessful</returns>
        bool PatchStructureTimestamp(ushort origNumber, IIECPLObject block);
        /// <summary>
        /// Patches the given entry
        /// </summary>
        /// <param name="block">The corresponding block</param>
        /// <param name="oldNumber">The blocknumber, where the block is called</param>
        /// <returns>true when the entry has been successfuly patched</returns>
        /// <remarks>This code exactly identical to IdentFactoryUtilities.PatchCalleeListEntry()
        /// Static calls shall be refacored to be patchabel over COM
        /// Interim solution: Make parts of the above code COM-enabled
        /// </remarks>
        bool PatchEntry(IIECPLObject block, ushort oldNumber);
        /// <summary>
        /// Checks the Callee List for all entries from the class block and patches those.
        /// </summary>
        /// <returns>true if all entries in the callee list could successfuly be updated, false on error</returns>
        bool CheckConsistency();
        /// <summary>
        /// Updates the Callee List
        /// </summary>
        void Update();
    }
}
