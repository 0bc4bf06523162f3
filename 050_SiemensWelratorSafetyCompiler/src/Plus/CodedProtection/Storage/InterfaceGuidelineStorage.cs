/*
 * Saves and restores a block's coded interface guideline in its know-how protection storage. Store
 * runs whenever the block has such storage: it creates a new coded tree storage, copies the
 * guideline into its virtual interface part and stores it. Load reads it back only when
 * IsPlainCodeBlockUserKnowHowProtectedAndLocked is also true. Otherwise both methods leave the
 * guideline untouched.
 */
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Storage
{
    internal class InterfaceGuidelineStorage : IStorageProtectionData
    {
        public void Store(IInstructionBlock instructionBlock)
        {
            IKnowHowProtectionStorage knowHowStorage;
            if (instructionBlock.TryGetKnowHowProtectionStorage(out knowHowStorage))
            {
                // Both methods cast InterfaceGuideline to ICodedInterfaceGuidelineData; a
                // guideline of another type makes the cast throw InvalidCastException.
                ICodedInterfaceGuidelineData codedInterfaceGuideline = (ICodedInterfaceGuidelineData) instructionBlock.InterfaceGuideline;
                ICodedTreeStorage codedTreeStorage = knowHowStorage.CodedTreeStorage.CreateNew();
                codedInterfaceGuideline.CopyToStorage(codedTreeStorage.VirtualInterfaceStorage);
                knowHowStorage.CodedTreeStorage.Store(codedTreeStorage);
            }
        }

        /// <summary>
        /// Load the interface guideline from the storage.
        /// IMPORTANT: This is only implemented for user-defined KNOW-HOW protected plain blocks.
        /// </summary>
        public void Load(IInstructionBlock instructionBlock)
        {
            IKnowHowProtectionStorage knowHowStorage;
            if (instructionBlock.TryGetKnowHowProtectionStorage(out knowHowStorage) && instructionBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
            {
                ICodedTreeStorage storage = knowHowStorage.CodedTreeStorage.Load();
                ((ICodedInterfaceGuidelineData)instructionBlock.InterfaceGuideline).LoadFromStorage(storage.VirtualInterfaceStorage);
            }
        }
    }
}
