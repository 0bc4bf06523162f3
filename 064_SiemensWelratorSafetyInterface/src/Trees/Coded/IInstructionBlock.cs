/*
 * A block of the coded tree that is an instruction collection and an enumerable of its
 * instructions, bound to an offline block, its compile interface and the coded tree. It carries
 * settable generation state: GenerationNeeded, NeedsCodeDeletion and CompileSignature. It lists
 * its calls and global accesses and answers classification questions about the block's origin,
 * group and kind. Typed views of the underlying block come either through Try methods or through
 * plain properties.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM.Storage;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IInstructionBlock : IInstructionCollection, IEnumerable<IInstruction>, IInstructionComposite, IInstructionVisit, IBlockInformation
    {
        /// <summary>
        /// Hides an inherited InterfaceGuideline member with the coded guideline type, so code
        /// typed against this interface gets the coded variant.
        /// </summary>
        new ICodedInterfaceGuideline InterfaceGuideline { get; }
        IEnumerable<ICodedCall> Calls { get; }
        bool GenerationNeeded { get; set; }
        IOfflineBlockBase Block { get; }
        ICompileInterface CompileInterface { get; }
        bool IsFob { get; }
        string Name { get; }
        string BlockAbsoluteName { get; }
        ICodedTree CodedTree { get; }

        /// <summary>
        /// CompileSignature is settable, so it can be stored on the block after generation has
        /// computed it.
        /// </summary>
        ulong CompileSignature { get; set; }

        IEnumerable<IEvtalinbleValue> GlobalAccesses { get; }
        /// <summary>
        /// A second list of global accesses, separate from GlobalAccesses, for accesses flagged as
        /// local Idb.
        /// </summary>
        IEnumerable<IEvtalinbleValue> GlobalAccessesWhichAreFlaggedLocalIdb { get; }

        bool NeedsCodeDeletion { get; set; }

        IGlobalTreeStorage GlobalTreeStorage { get; }

        bool ContainsJumpLabel { get; }

        bool IsSystemCoverCodeBlock { get; }
        bool IsCoverCodeBlock { get; }
        bool IsPlainCodeBlockUserKnowHowProtectedAndLocked { get; }
        bool IsOriginLibrary { get; }
        bool IsBlockGroupIO { get; }
        bool IsPlainBlock { get; }
        bool IsDriverSchema { get; }
        bool IsPlainBlockAFunction { get; }

        /// <summary>
        /// These three checks take their inputs as arguments, unlike the flag properties around
        /// them: a block name, the used F modules or the used F communications.
        /// </summary>
        bool IsBlockWithExtensionBlockName(BlockName blockName);
        bool IsUsedCoverBlock(IEnumerable<IFModule> usedModules);
        bool IsUsedComCoverBlock(IEnumerable<IFCommunication> usedFCommunications);

        bool IsBlockGroupCommunication { get; }
        bool IsBlockGroupGlobalFContext { get; }
        bool IsOriginSystem { get; }
        bool IsCodedBlock { get; }
        bool IsCodedSystemBlock { get; }
        bool IsCpuCommunicationBlock { get; }

        /// <summary>
        /// Try pattern: the coded block is returned through the out parameter, and the boolean
        /// result reports whether there is one.
        /// </summary>
        bool TryGetCodedBlock(out IFCodedBlock fCodedBlock);
        IFLibraryBlock FLibBlock { get; }
        IFCodedLibraryBlock CodedLibraryBlock { get; }
        IFCodedSystemBlock CodedSystemBlock { get; }

        /// <summary>
        /// Same Try pattern for the know-how protection storage.
        /// </summary>
        bool TryGetKnowHowProtectionStorage(out IKnowHowProtectionStorage knowHowProtectionStorage);

        bool IsCodedSystemInstanceDb { get; }
        IFCodedSystemInstanceDb CodedSystemInstanceDb { get; }

        bool IsCoverSchema { get; }
        IFPlainBlock PlainBlock { get; }

        bool IsFrameLibraryCpuCommBlock { get; }
        bool IsFrameLibraryIODriverBlock { get; }

        bool NeedsCCorr { get; }
    }
}
