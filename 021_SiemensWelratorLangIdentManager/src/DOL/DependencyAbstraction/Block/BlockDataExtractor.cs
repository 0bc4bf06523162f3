/*
 * Builds attribute records of type TypeOperandAttributesStruct that describe a block, either from
 * a project core object or from a library element. The core-object overload first builds a default
 * record from the requested block class and number. It then overlays data from the business-logic
 * block only when the object is live and resolves to an IIECPLObject. The library overload reads
 * everything from the element's concrete part and the element itself. Both overloads take a fresh
 * temporary reference id from the injected delegate for each record. BlockExtension adds small
 * IBlock helpers for the block number, the original part name and the kind of instruction
 * implementation.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.TypeInfo;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block
{
    internal sealed class BlockDataExtractor : IBlockDataExtractor
    {
        /// <summary>
        /// Decides FailSafe only in the core-object overload and only for objects that are IBlock;
        /// the library overload uses the instruction's safety flag instead.
        /// </summary>
        private readonly Func<IBlock, bool> m_IsFailsafeBlock;
        /// <summary>
        /// Called exactly once for each record produced, to fill RefIdTemp, so every record gets
        /// its own temporary id.
        /// </summary>
        private readonly Func<int> m_GetTempRefId;

        /// <summary>
        /// Neither delegate is checked here; a null delegate fails with NullReferenceException only
        /// when it is first invoked.
        /// </summary>
        internal BlockDataExtractor(Func<IBlock, bool> isFailsafeBlock,
            Func<int> getTempRefId)
        {
            m_IsFailsafeBlock = isFailsafeBlock;
            m_GetTempRefId = getTempRefId;
        }

        /// <summary>
        /// Always returns a record, even for a missing or unusable object; identPersistence is used
        /// only to choose the tracking GUID.
        /// </summary>
        public TypeOperandAttributesStruct GetBlockInfo(ICoreObject blockObject, BlockClass blockType, int blockNumber,
            IdentPersistence identPersistence = IdentPersistence.Persistent)
        {
            // The default is built before any check, so every early return still carries the block
            // class, the caller's number, a temporary id and a bit size. A temporary id is
            // consumed even when blockObject is null.
            var nonExistingBlockInfo = CreateTypeOperandAttributes(blockType, blockNumber);

            if (blockObject == null)
                return nonExistingBlockInfo;

            // Type references and deleted or deleting objects contribute only their name; all
            // other fields keep their defaults.
            if (blockObject.IsTRef || blockObject.IsDeleted || blockObject.IsDeleting)
            {
                nonExistingBlockInfo.Name = blockObject.GetName();
                return nonExistingBlockInfo;
            }

            // Objects without a business-logic block that is an IIECPLObject return the defaults
            // with an empty name.
            var blc = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(blockObject) as IIECPLObject;
            if (blc == null)
                return nonExistingBlockInfo;

            var namespaceEntity = blc.GetService<INamespaceEntity>();
            if (namespaceEntity != null)
            {
                // HasNamespace becomes true only when the namespace service exists and reports a
                // non-empty namespace; otherwise it stays false.
                nonExistingBlockInfo.HasNamespace = !string.IsNullOrEmpty(namespaceEntity.Namespace);
            }

            // Replaces the SwType built from class and number, so the bit-size fallback further
            // down uses this type.
            nonExistingBlockInfo.SwType = ImTypeFactory.CreateImTypeForBlockObjectWithTypeSystem(blc);
            nonExistingBlockInfo.CreationId = blc.CreationID;

            // Data blocks take library info from SourceLibraryInfo and other objects from
            // PlcLibraryInfo; without library info both GUIDs stay empty.
            var plcLib = blc is IDataBlock ? ((IDataBlock)blc).SourceLibraryInfo : blc.PlcLibraryInfo;
            if (plcLib != null)
            {
                nonExistingBlockInfo.TypeObjectId = plcLib.TypeGuid;
                nonExistingBlockInfo.VersionId = plcLib.VersionGuid;
            }

            // Name and BlockType are overwritten from the block, but Number is left as the
            // caller's blockNumber.
            nonExistingBlockInfo.Name = blc.Name;
            nonExistingBlockInfo.BlockType = blc.Blocktype;

            // Stays null when the object is not an IBlock or when GetBitsizeSingleRealm returns
            // null; in both cases the bit size is derived from the type class instead.
            int? bitsize = null;
            var blockObj = blc as IBlock;
            if (blockObj != null)
            {
                nonExistingBlockInfo.Unlinked =
                    blockObj.GetBlockAttribute(BlockAttribute.NOT_USED_BY_CALLS);
                nonExistingBlockInfo.ReadOnly =
                    blockObj.GetBlockAttribute(BlockAttribute.READ_ONLY);
                nonExistingBlockInfo.NonRetain =
                    blockObj.GetBlockAttribute(BlockAttribute.NO_RETAIN_TO_SHUT_DOWN);
                nonExistingBlockInfo.ImplicitRegisterPassing =
                    blockObj.GetBlockAttribute(BlockAttribute.IMPLIC_REGISTER_PASSING);
                nonExistingBlockInfo.FailSafe = m_IsFailsafeBlock(blockObj);
                bitsize = blockObj.GetBitsizeSingleRealm();

                // Only IPlusCodeBlock instances provide the symbol-information values; for other
                // blocks these stay 0.
                var multiInstanceDb = blockObj as IPlusCodeBlock;
                if (multiInstanceDb != null)
                {
                    nonExistingBlockInfo.SymbolInformationRequested =
                        (ushort)multiInstanceDb.SymbolInformationRequested;
                    nonExistingBlockInfo.SymbolInformationPathRequested =
                        (uint)multiInstanceDb.SymbolInformationPathRequested;
                }
            }

            // Example: for an IBlock that reports 256, BitSize is 256. For a non-IBlock object,
            // BitSize is TypeToBitsize of the SwType set above.
            nonExistingBlockInfo.BitSize = bitsize.HasValue ? (uint)bitsize.Value
                : nonExistingBlockInfo.SwType.TypeClass.TypeToBitsize();

            nonExistingBlockInfo.TrackingGuid =
                BlockInterfaceHelper.GetTrackingGuid(blc, identPersistence);

            var timeStamps = blc.TimeStamps;
            nonExistingBlockInfo.StructureModified = timeStamps.StructureModified;
            nonExistingBlockInfo.InterfaceModified = timeStamps.InterfaceModified;
            nonExistingBlockInfo.ParameterModified = timeStamps.ParameterModified;

            return nonExistingBlockInfo;
        }

        /// <summary>
        /// Throws ArgumentNullException when the element is null, and also when its concrete part
        /// is not an IIECPLObject. Name comes from DisplayName, the GUIDs come from the element
        /// rather than the block's library info, and the tracking GUID always uses Persistent.
        /// </summary>
        public TypeOperandAttributesStruct GetBlockInfo(VelvoTroLibElement libElement)
        {
            var blc = libElement == null ? null : libElement.ConcretePart as IIECPLObject;
            if (blc == null)
                throw new ArgumentNullException("libElement");

            bool hasNamespace = false;
            var namespaceEntity = blc.GetService<INamespaceEntity>();
            if (namespaceEntity != null)
            {
                hasNamespace = !string.IsNullOrEmpty(namespaceEntity.Namespace);
            }

            var timeStamps = blc.TimeStamps;
            // Unlinked, ReadOnly, NonRetain, ImplicitRegisterPassing and the symbol-information
            // fields are never assigned here, unlike in the core-object overload.
            var blkInfo =
                new TypeOperandAttributesStruct
                {
                    RefIdTemp = m_GetTempRefId(),
                    SwType = ImTypeFactory.CreateImTypeForBlockObjectWithTypeSystem(blc),
                    CreationId = blc.CreationID,
                    TypeObjectId = libElement.TypeGuid,
                    VersionId = libElement.VersionGuid,
                    Name = libElement.DisplayName,
                    BlockType = blc.Blocktype,
                    Number = blc.Number,
                    TrackingGuid =
                        BlockInterfaceHelper.GetTrackingGuid(blc, IdentPersistence.Persistent),
                    StructureModified = timeStamps.StructureModified,
                    InterfaceModified = timeStamps.InterfaceModified,
                    ParameterModified = timeStamps.ParameterModified,
                    HasNamespace = hasNamespace
                };

            // Bit size and FailSafe come from the block when the concrete part is an IBlock;
            // otherwise FailSafe keeps its initial value and the bit size falls back to the type
            // class.
            var block = blc as IBlock;
            if (block != null)
            {
                var libInstruction = libElement as VelvoTroLibInstruction;
                // FailSafe is true only for library instructions flagged as safety instructions.
                blkInfo.FailSafe = (libInstruction != null) && libInstruction.IsSafetyInstruction;
                blkInfo.BitSize = (uint)block.GetBitsizeSingleRealm().Value;
            }
            else
            {
                blkInfo.BitSize = blkInfo.SwType.TypeClass.TypeToBitsize();
            }

            return blkInfo;
        }

        /// <summary>
        /// Defaults for a block that cannot be read: empty name, MinValue timestamps, empty GUIDs,
        /// zero ids, false flags, and a bit size taken from the type built from the block class and
        /// number.
        /// </summary>
        private TypeOperandAttributesStruct CreateTypeOperandAttributes(BlockClass blockType, int blockNumber)
        {
            var swType = ImTypeFactory.CreateImTypeForBlockData(blockType, blockNumber);
            var blkAttr = new TypeOperandAttributesStruct
            {
                RefIdTemp = m_GetTempRefId(),
                Name = string.Empty,
                FailSafe = false,
                StructureModified = DateTime.MinValue,
                InterfaceModified = DateTime.MinValue,
                ParameterModified = DateTime.MinValue,
                BlockType = blockType,
                SwType = swType,
                DataTypeReference = null,
                CreationId = 0,
                Number = blockNumber,
                TypeObjectId = new Guid(),
                VersionId = new Guid(),
                ReadOnly = false,
                Unlinked = false,
                NonRetain = false,
                ImplicitRegisterPassing = false,
                BitSize = swType.TypeClass.TypeToBitsize(),
                SymbolInformationRequested = 0,
                SymbolInformationPathRequested = 0,
                TrackingGuid = new Guid(),
                HasNamespace = false
            };
            return blkAttr;
        }
    }

    internal static class BlockExtension
    {
        internal static int GetNumber(this IBlock block)
        {
            return block.Number;
        }

        /// <summary>
        /// Returns an empty string when the block has no core object or the core object is a type
        /// reference; otherwise reads OriginalPartName from the general block source data attribute
        /// set.
        /// </summary>
        internal static string GetOriginalPartName(this IBlock block)
        {
            var businessLogic = block.CoreObject;
            if (businessLogic == null || businessLogic.IsTRef)
            {
                return string.Empty;
            }

            var blockSourceAttribute = businessLogic.GetAttributeSet<Lang.Model.Blocks.IGeneralBlockSourceData>();
            return blockSourceAttribute.OriginalPartName;
        }

        /// <summary>
        /// Maps exactly four block classes to an implementation kind; every other block class
        /// yields None.
        /// </summary>
        internal static TypeOfInstructionImplementation GetTypeOfInstructionImplementation(this IBlock block)
        {
            switch (block.Blocktype)
            {
                case BlockClass.GR:
                    return TypeOfInstructionImplementation.BrivobexInstruction;
                case BlockClass.GRAPH:
                    return TypeOfInstructionImplementation.GraphInstruction;
                case BlockClass.BRIVOBEX:
                    return TypeOfInstructionImplementation.CompiledSourceFileInstruction;
                case BlockClass.STL:
                    return TypeOfInstructionImplementation.InterpretedSourceFileInstruction;
                default:
                    return TypeOfInstructionImplementation.None;
            }
        }
    }
}
