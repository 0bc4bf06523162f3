/*
 * Static helpers that maintain the stored form of block interfaces: they map project compatibility
 * versions and contexts, read and write the XML payload, CRC and flags of interface parts, and
 * keep version-element roots linked to blocks, libraries and targets. Parts sit in slot lists
 * reached through GetParts and GetReferencedBlocks, where the position of an entry carries
 * meaning, so most edits overwrite a slot in place instead of inserting or removing. NeedCompile
 * and its helpers compare stored roots, timestamps, names and library versions to decide whether
 * an interface must be rebuilt; RootsEqualsRoot also relinks the block when it is not in
 * check-only mode. The type-library workflows copy roots and sub parts between containers, move
 * users from an old root to a new one, and end by refreshing the declaration's cached wrappers
 * through UpdateOwnSubPartWrapper.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Action = System.Action;
using Siemens.Welrator.Lang.BlockHandling.Impl;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Algoritm;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal static class ModelHelper
    {
        /// <summary>
        /// Evaluated once when the class is first used; with the table below this is
        /// InterfacePartVersion.V18.
        /// </summary>
        public static readonly InterfacePartVersion CurrentVersion = GetProjectVersion(ProjectVersion.PV21_00);

        public const InterfacePartVersion LastMinimalUpgradeVersion = InterfacePartVersion.V09;

        /// <summary>
        /// The three context bits that GetContext sets or keeps; IsInconsistentTypeLibraryBlock
        /// compares roots on these bits only and ignores all other context bits.
        /// </summary>
        private const InterfaceContext c_ContextFilter =
             InterfaceContext.S7_300_400
           | InterfaceContext.WITH_OLD_STRUCT
           | InterfaceContext.WITH_NEW_STRUCT;

        /// <summary>
        /// Update levels are stripped first, so every update of a listed release maps to that
        /// release's part version. The mapping is not a fixed offset (PV17_00 gives V09, PV18_00
        /// gives V10, PV18_0A gives V12), so a new release needs its own case. Any release not
        /// listed throws ArgumentOutOfRangeException.
        /// </summary>
        public static InterfacePartVersion GetProjectVersion(ProjectVersion projectVersion)
        {
            switch (projectVersion.WithoutUpdate())
            {
            case ProjectVersion.PV14_06:  return InterfacePartVersion.V02;
            case ProjectVersion.PV14_0A:  return InterfacePartVersion.V03;
            case ProjectVersion.PV15_00:  return InterfacePartVersion.V05;
            case ProjectVersion.PV15_01:  return InterfacePartVersion.V06;
            case ProjectVersion.PV16_00:  return InterfacePartVersion.V07;
            case ProjectVersion.PV17_00:  return InterfacePartVersion.V09;
            case ProjectVersion.PV18_00:  return InterfacePartVersion.V10;
            case ProjectVersion.PV18_0A:  return InterfacePartVersion.V12;
            case ProjectVersion.PV19_00:  return InterfacePartVersion.V14;
            case ProjectVersion.PV20_00:  return InterfacePartVersion.V16;
            case ProjectVersion.PV21_00:  return InterfacePartVersion.V18;
            default:
                throw new ArgumentOutOfRangeException(nameof(projectVersion), projectVersion, null);
            }
        }

        /// <summary>
        /// While a system library is being created the PLC is not consulted and V02 is returned;
        /// otherwise the result comes from the compatibility version of the block's PLC, so an
        /// unlisted version throws as in the overload above.
        /// </summary>
        public static InterfacePartVersion GetProjectVersion(this IIECPLObject block)
        {
            if (BlockInterfaceContext.IsCreateSysLibActive)
            {
                return InterfacePartVersion.V02;
            }
            var projectVersion = block.PLC.CompatibilityVersion;
            var version = GetProjectVersion(projectVersion);
            return version;
        }

        /// <summary>
        /// Only the block-type bits of the context select the family; OBJECT maps to FC. Any block
        /// type without a case throws BlockInterfaceException with the whole context in the
        /// message.
        /// </summary>
        internal static BlockTypeFamily GetBlockTypeFamily(InterfaceContext context)
        {
            InterfaceContext kind = context.GetBlockType();
            switch (kind)
            {
            case InterfaceContext.FB_LIKE:    return BlockTypeFamily.FB;
            case InterfaceContext.DB_INSTANCE:return BlockTypeFamily.InstanceDB;
            case InterfaceContext.OBJECT:     return BlockTypeFamily.FC;
            case InterfaceContext.SFB:        return BlockTypeFamily.SFB;
            case InterfaceContext.SFC:        return BlockTypeFamily.SFC;
            case InterfaceContext.UDT:        return BlockTypeFamily.UDT;
            case InterfaceContext.DB_GLOBAL:  return BlockTypeFamily.DB;
            default:
                throw new BlockInterfaceException("Failed to get BlockTypeFamily for " + context);
            }
        }

        /// <summary>
        /// Builds the effective context from the block's stored context. During system library
        /// creation the S7_300_400 bit is taken from the declaration's PLC family (set only for
        /// Classic) and IsConstant is cleared. Contexts that have S7_300_400, or calls with
        /// withoutFeatures, return here and never get struct bits. Otherwise NO_CONTEXT throws, and
        /// outside system library creation a PLC without byte-bool support adds WITH_OLD_STRUCT,
        /// plus WITH_NEW_STRUCT when GenerateOffsets1200V3 is set. Example: non-classic,
        /// SupportsByteBool false, GenerateOffsets1200V3 true gives context | WITH_OLD_STRUCT |
        /// WITH_NEW_STRUCT.
        /// </summary>
        public static InterfaceContext GetContext(this IDeclaration decl, bool withoutFeatures = false)
        {
            var context = InterfaceModelHelper.GetContextFromBlock(decl.CoreObject);

            if (BlockInterfaceContext.IsCreateSysLibActive)
            {
                var originOmsPlcContext = (decl.PlcFamily == PlcFamily.Classic) ? InterfaceContext.S7_300_400 : InterfaceContext.NO_CONTEXT;
                context = (context & ~InterfaceContext.S7_300_400) | originOmsPlcContext;
                context &= ~InterfaceContext.IsConstant;
            }
            
            // A classic context or a caller asking for the raw value skips both the NO_CONTEXT
            // check and the feature bits.
            if (withoutFeatures || context.Has(InterfaceContext.S7_300_400))
                return context;

            if (context == InterfaceContext.NO_CONTEXT)
                throw new BlockInterfaceException(decl + ": cannot eval InterfaceContext");

            // During system library creation a non-classic context is returned without any struct
            // bits.
            if (!BlockInterfaceContext.IsCreateSysLibActive)
            {
                if (!decl.Features.SupportsByteBool)
                {
                    context |= InterfaceContext.WITH_OLD_STRUCT;
                    if (decl.Features.GenerateOffsets1200V3)
                    {
                        context |= InterfaceContext.WITH_NEW_STRUCT;
                    }
                }
            }
            return context;
        }

        internal static bool HasValidOffsetTimestamps(this IDeclarationStorage decl)
        {
            return Utilities.OffsetsValid(decl.CoreObject);
        }

        internal static bool NeedFreeVersionElement(this DOLExternal.Section section)
        {
            return !Utilities.HideSectionInIDB(section);
        }

        public static XmlPartRoot GetShadowRootPart(this ICoreObject rootPart)
        {
            return rootPart.GetService<XmlPartRoot>();
        }

        /// <summary>
        /// Writes part into the UsedParts slot fixedIndex and returns the previous occupant. The
        /// targets of part are verified against the root before any change. Inside the current
        /// range the slot is overwritten; without replace, Verify reports a diagnostic when the
        /// slot was not empty, but the write happens anyway. Beyond the range the list is padded
        /// with empty slots and null is returned.
        /// </summary>
        public static ICoreObject SetPartAt(this ICoreObject rootPart, int fixedIndex, ICoreObject part, bool replace = false)
        {
            rootPart.VerifyTargetsOfRoots(part);

            using (var partContainer = rootPart.GetParts())
            {
                if (fixedIndex < partContainer.Count)
                {
                    var result = partContainer[fixedIndex];
                    if (!replace)
                    {
                        Lang.Toolbox.Diagnostics.Verify(result == null, "content of m_subParts and SubParts differ!");
                    }
                    partContainer[fixedIndex] = part;

                    return result;
                }

                // Attention content of m_subParts and BlockInterfaceVersionRoot-link SubParts differ!
                while (partContainer.Count < fixedIndex)
                {
                    rootPart.AddLink(InterfaceVersionRootData.UsedParts, part);
                    rootPart.RemoveLink(InterfaceVersionRootData.UsedParts, part);
                }
                rootPart.AddLink(InterfaceVersionRootData.UsedParts, part);
                return null;
            }
        }

        /// <summary>
        /// Same slot logic as SetPartAt, applied to the UsedTypeLibElements list reached through
        /// GetReferencedBlocks.
        /// </summary>
        public static ICoreObject SetReferencedBlockAt(this ICoreObject rootPart, int fixedIndex, ICoreObject newBlock, bool replace = false)
        {
            rootPart.VerifyTargetsOfRoots(newBlock);
            using (var refBlockContainer = rootPart.GetReferencedBlocks())
            {
                if (fixedIndex < refBlockContainer.Count)
                {
                    var result = refBlockContainer[fixedIndex];
                    if (!replace)
                    {
                        Lang.Toolbox.Diagnostics.Verify(result == null, "content of m_subParts and SubParts differ!");
                    }
                    refBlockContainer[fixedIndex] = newBlock;

                    return result;
                }

                // Attention content of m_subParts and BlockInterfaceVersionRoot-link SubParts differ!
                while (refBlockContainer.Count < fixedIndex)
                {
                    rootPart.AddLink(InterfaceVersionRootData.UsedTypeLibElements, newBlock);
                    rootPart.RemoveLink(InterfaceVersionRootData.UsedTypeLibElements, newBlock);
                }
                rootPart.AddLink(InterfaceVersionRootData.UsedTypeLibElements, newBlock);
                return null;
            }
        }

        /// <summary>
        /// Returns the slot index that AddLink reported; the link is removed at once, so only the
        /// empty slot stays behind.
        /// </summary>
        public static int CreateNullEntry(ICoreObject copiedPart)
        {
            // creates a link with Kind NullEntry
            int slot = copiedPart.AddLink(InterfaceVersionRootData.UsedParts, copiedPart);
            copiedPart.RemoveLink(InterfaceVersionRootData.UsedParts, copiedPart);
            return slot;
        }

        public static InterfacePartKind GetPartKind(this ICoreObject xmlPart)
        {
            var data = xmlPart.GetAttributeSet<IInterfacePartData>();
            return data.Kind;
        }

        /// <summary>
        /// Offsets count as valid only when the SubPartsOffsets bit is set in the part's offset
        /// flags.
        /// </summary>
        public static bool AreOffsetsValid(this ICoreObject xmlPart)
        {
            var data = xmlPart.GetAttributeSet<IInterfacePartData>();
            var flags = (TypeFlags)data.OffsetInfo.Flags;
            return flags.Has(TypeFlags.SubPartsOffsets);
        }

        /// <summary>
        /// True only when every bit of flags is set; a part without the attribute set yields false.
        /// Example: stored A|B and queried A|C gives false. Querying NONE returns true for any part
        /// that has the attribute set.
        /// </summary>
        public static bool Has(this ICoreObject part, InterfacePartFlag flags)
        {
            var data = part.TryGetAttributeSet<IInterfacePartData>();
            return data != null && ((data.Flags & flags) == flags);
        }

        /// <summary>
        /// NONE and a null part are ignored, so callers can pass either without a check.
        /// </summary>
        public static void SetPartFlags(this ICoreObject part, InterfacePartFlag flag, bool set = true)
        {
            if (flag == InterfacePartFlag.NONE || part == null)
                return;

            var data = part.GetAttributeSet<IInterfacePartData>();
            // Sets or clears only the bits of the flag passed; all other existing flags are kept.
            data.Flags = set ? (data.Flags | flag) : (data.Flags & ~flag);
        }

        /// <summary>
        /// Read-modify-write of the root's Context: set ORs the flag in, otherwise its bits are
        /// cleared; all other bits stay unchanged.
        /// </summary>
        public static void SetContext(this IInterfaceVersionData rootData, InterfaceContext flag, bool set = true)
        {
            var context = rootData.Context;
            if (set)
            {
                context |= flag;
            }
            else
            {
                context &= ~flag;
            }
            rootData.Context = context;
        }


        /// <summary>
        /// The stored member counter is cast to int.
        /// </summary>
        public static int GetMemberCount(this ICoreObject part)
        {
            var data = part.GetAttributeSet<IInterfacePartData>();
            return (int)data.Counter.MemberCount;
        }

        /// <summary>
        /// Returns null when the part has no payload or an empty one, so callers must handle null.
        /// </summary>
        public static XmlReader GetXmlReader(this ICoreObject xmlPart)
        {
            var data = xmlPart.GetAttributeSet<IInterfacePartData>();
            return GetExXmlReader(data.Payload);
        }

        /// <summary>
        /// The reader uses the standard settings from SecureXmlExtensions and is already moved to
        /// the first content node; the caller owns the reader and should dispose it.
        /// </summary>
        public static XmlReader GetExXmlReader(this CoreXmlBlob payload)
        {
            if (payload == null || payload.Length == 0)
                return null;

            var settings = SecureXmlExtensions.CreateStandardXmlReaderSettings();
            var reader = XmlReader.Create(payload.GetStream(BlobMode.ReadOnly), settings);

            reader.MoveToContent();
            return reader;
        }

        public static string GetXmlBlob(this ICoreObject xmlPart)
        {
            var data    = xmlPart.GetAttributeSet<IInterfacePartData>();
            var payload = data.Payload;
            return payload.GetXmlContent();
        }

        /// <summary>
        /// Reads the error store of the part's root data, not of the part itself.
        /// </summary>
        public static string GetErrorStoreString(this ICoreObject xmlPart)
        {
            var data    = xmlPart.GetRootData();
            var payload = data.ErrorStore;
            return payload.GetXmlContent();
        }

        public static void SavePayload(this ICoreObject part, string rawXmlData)
        {
            var blob = new CoreXmlBlob(rawXmlData);
            part.SavePayload(blob);
        }

        /// <summary>
        /// A null blob clears the payload: CRC becomes 0 and an empty blob is stored. For a
        /// non-null blob the CRC32 of its content is computed; if it equals the stored CRC nothing
        /// is written, so an unchanged payload does not mark the object dirty.
        /// </summary>
        public static void SavePayload(this ICoreObject part, CoreXmlBlob blob)
        {
            var data = part.GetAttributeSet<IInterfacePartData>();
            if (blob == null)
            {
                data.PayloadCRC = 0;
                data.Payload    = new CoreXmlBlob();

                // Force OFC to increase version, in order to discard compiled sections on save
                if (part.IsExactTypeOf(InterfacePartData.TypeId))
                {
                    var coreAttr = part.GetCoreAttributes();
                    var name     = coreAttr.Name;
                    // The part name keeps everything up to and including the last '#' and ends in
                    // '0'; "abc#1f2e" becomes "abc#0". Without a '#' the whole name becomes "0".
                    coreAttr.Name = name.Substring(0, name.LastIndexOf('#') + 1) + '0';
                }
                return;
            }
            var stream = blob.GetStream(BlobMode.ReadOnly);
            var crc    = Siemens.Welrator.Lang.Toolbox.Algoritm.CRC32.Calculator.ComputeChecksum(stream);
            if (data.PayloadCRC == crc)
                return;

            var part_meta = part.Prepare();

            AttributeValueInfo[] values;
            // Exact InterfacePartData parts encode the CRC in their name, so content changes also
            // change the name. Example: "abc#0" with CRC 0x1f2e becomes "abc#1f2e".
            if (part.IsExactTypeOf(InterfacePartData.TypeId))
            {
                // set the payload and mark the object dirty with name change 
                var name      = part.GetName();
                var suffixPos = name.LastIndexOf('#') + 1;
                name = name.Substring(0, suffixPos) + crc.ToString("x");
                values = new[]
                {
                    new AttributeValueInfo(part_meta, nameof(IInterfacePartData.Payload), blob),
                    new AttributeValueInfo(part_meta, nameof(IInterfacePartData.PayloadCRC), crc),
                    new AttributeValueInfo(InterfaceModelMeta.CoreAttributesInfo, nameof(ICoreAttributes.Name), name)
                };
            }
            else
            {
                values = new[]
                {
                    // set the payload and mark the object dirty
                    new AttributeValueInfo(part_meta, nameof(IInterfacePartData.Payload), blob),
                    new AttributeValueInfo(part_meta, nameof(IInterfacePartData.PayloadCRC), crc)
                };
            }
            // All values are written in one SetAttributes call, so payload, CRC and name change
            // together.
            part.SetAttributes(values);
        }

        public static uint GetPayloadCRC(this ICoreObject part)
        {
            var data = part.GetAttributeSet<IInterfacePartData>();
            return data.PayloadCRC;
        }

        /// <summary>
        /// Inverse of the overload below; the two switches must list the same seven sections. Any
        /// other section throws NotSupportedException naming it.
        /// </summary>
        public static uint MapSectionID(DOLExternal.Section section)
        {
            switch (section)
            {
            case DOLExternal.Section.Input:    return MemberIDs.InputSection   ;
            case DOLExternal.Section.Output:   return MemberIDs.OutputSection  ;
            case DOLExternal.Section.InOut:    return MemberIDs.InOutSection   ;
            case DOLExternal.Section.Static:   return MemberIDs.StaticSection  ;
            case DOLExternal.Section.Temp:     return MemberIDs.TempSection    ;
            case DOLExternal.Section.Return:   return MemberIDs.ReturnSection  ;
            case DOLExternal.Section.Constant: return MemberIDs.ConstantSection;
            default:
                throw new NotSupportedException("Section not supported: " + section);
            }
        }

        /// <summary>
        /// Any id that is not one of the seven section member ids throws NotSupportedException.
        /// </summary>
        public static DOLExternal.Section MapSectionID(uint id)
        {
            switch (id)
            {
            case MemberIDs.InputSection:    return DOLExternal.Section.Input   ;
            case MemberIDs.OutputSection:   return DOLExternal.Section.Output  ;
            case MemberIDs.InOutSection:    return DOLExternal.Section.InOut   ;
            case MemberIDs.StaticSection:   return DOLExternal.Section.Static  ;
            case MemberIDs.TempSection:     return DOLExternal.Section.Temp    ;
            case MemberIDs.ReturnSection:   return DOLExternal.Section.Return  ;
            case MemberIDs.ConstantSection: return DOLExternal.Section.Constant;
            default:
                throw new NotSupportedException();
            }
        }

        public static bool IsValidObject(ICoreObject coreObject)
        {
            return coreObject.IsValidObject();
        }

        /// <summary>
        /// Collects eagerly, in this order: the linked block, the object behind UsedByBlock, then
        /// every UsedByLibraryBlocks entry. Missing links add nothing and duplicates are not
        /// removed; a null root throws.
        /// </summary>
        internal static IEnumerable<ICoreObject> GetLinkedBlocks(this ICoreObject root)
        {
            if (root == null)
            {
                throw new ArgumentNullException(nameof(root));
            }

            var blocks = new List<ICoreObject>();
            var block = root.GetLinkedBlock();
            if (block != null)
            {
                blocks.Add(block);
            }
            var externalInterface = root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
            if (externalInterface != null)
            {
                blocks.Add(externalInterface);
            }
            using (var elements = root.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
            {
                if (elements != null && elements.Count > 0)
                {
                    foreach (var libElement in elements)
                    {
                        blocks.Add(libElement);
                    }
                }
            }
            return blocks;
        }

        /// <summary>
        /// The root's SourceObjectID is set to the block id on every call, while the name data and
        /// version-element name are rewritten only when the name or namespace state differs from
        /// what the root stores.
        /// </summary>
        public static void SetBlockNameToRoot(IDeclaration decl, ICoreObject rootCoreObject)
        {
            var data = rootCoreObject.GetRootData();
            data.SourceObjectID = decl.CoreObject.Id.ToString();
            string blockName;
            bool hasNamespace;
            if (HasNameRelevantChange(decl, rootCoreObject, out blockName, out hasNamespace))
            {
                SetBlockNameToRoot(decl.CoreObject, rootCoreObject, blockName, hasNamespace);
            }
        }

        /// <summary>
        /// Stores the name and namespace flag, then rebuilds the root's own name from the block,
        /// keeping the root's IsConstant state in that name.
        /// </summary>
        public static void SetBlockNameToRoot(ICoreObject blockCoreObject, ICoreObject rootCoreObject, string blockName, bool hasNamespace)
        {
            var data = rootCoreObject.GetRootData();
            data.BlockName    = blockName;
            data.HasNamespace = hasNamespace;

            var coreAttr = rootCoreObject.GetCoreAttributes();
            coreAttr.Name = InterfaceModelHelper.MakeVersionElementName(blockCoreObject, coreAttr.IsConstant);
        }

        /// <summary>
        /// The block name is the declaration name unless the block logic offers a namespace entity;
        /// then the fully qualified name is used and hasNamespace is true only for a non-empty
        /// namespace. Both out values are set even when the result is false, so SetBlockNameToRoot
        /// can use them directly.
        /// </summary>
        public static bool HasNameRelevantChange(IDeclaration decl, ICoreObject root, out string blockName, out bool hasNamespace)
        {
            blockName    = decl.Name;
            hasNamespace = false;
            var nameSpace = decl.BlockLogicObject.GetService<INamespaceEntity>();
            if (nameSpace != null)
            {
                hasNamespace = !string.IsNullOrEmpty(nameSpace.Namespace);
                blockName    = nameSpace.FullyQualifiedName; //absolute name from inner
            }
            var rootData = root.GetRootData();
            return rootData.HasNamespace != hasNamespace
                || rootData.BlockName  != blockName;
        }

        /// <summary>
        /// Roots from a system library are judged on the make level and the instance-DB source
        /// only. All other roots check externals first, then type references, and stop at the first
        /// check that asks for a compile.
        /// </summary>
        public static bool NeedCompile(IStorageManager storageManager, bool checkOnly, bool checkLibIDBSource = false)
        {
            var block    = storageManager.Declaration.CoreObject;
            var realRoot = storageManager.RealRootObject;

            if (realRoot.IsRootFromSysLib())
            {
                if (block.HasMakeLevel(MakeLevel.INTERFACE))
                {
                    return true;
                }

                // check consistency of source reference for licensed libs in read mode
                return NeedsCompileIDBofLibBlock(block, checkLibIDBSource);
            }

            // Created lazily by IsAnyExternalOutOfDate and handed on, so the references check
            // reuses it when the externals check already built one.
            UnitAccessChecker unitAccessChecker = null;

            // check consistency for external references
            if (IsAnyExternalOutOfDate(block, realRoot, checkOnly, ref unitAccessChecker))
                return true;

            if (IsAnyReferenceOutOfDate(storageManager, realRoot, unitAccessChecker))
                return true;

            return false;
        }

        /// <summary>
        /// No instance-DB source means no compile; a source that is a TRef always needs one.
        /// Otherwise differing VersionIds need a compile, and with checkLibIDBSource equal versions
        /// are also validated against the library of the source's library root part, where any
        /// result other than SUCCESS needs a compile.
        /// </summary>
        private static bool NeedsCompileIDBofLibBlock(ICoreObject block, bool checkLibIDBSource)
        {
            var source = block.GetSourceOfIDB();
            if (source == null)
                return false;

            // FC/FB/Type -> yes, if not found 
            if (source.IsTRef)
                return true;

            // different versions -> yes
            var src = source.GetAttributeSet<ICoreTypeObjectAttributes>();
            var dst = block.GetAttributeSet<ICoreTypeObjectAttributes>();
            var needCompile = src.VersionId != dst.VersionId;
            if (!needCompile && checkLibIDBSource)
            {
                var rootPart = source.GetLibraryRootPart();
                var data     = rootPart.GetAttributeSet<IInterfaceLibraryData>();
                var check    = CheckElementVersion(data, block.GetTargetInfo());
                needCompile  = check != PlcLibrary.DOLExternal.ValidationResult.SUCCESS;
            }
            return needCompile;
        }

        /// <summary>
        /// For externals linked to a block, the current user root of that block must match the
        /// stored external. Outside project conversion the block's constant section must also be
        /// accessible from this block. The checker is created on first use and passed back by ref.
        /// </summary>
        private static bool IsAnyExternalOutOfDate(ICoreObject block, ICoreObject root, bool checkOnly, ref UnitAccessChecker unitAccessChecker)
        {
            VELVOTROInfo target = null;
            foreach (var external in root.EnumerateAllExternals())
            {
                var currentRoot = external.GetLinkedBlock();
                if (currentRoot != null)
                {
                    // root -> vex -> library/library copy
                    if (!BlockInterfaceContext.IsProjectConvertActive)
                    {
                        if (unitAccessChecker == null)
                        {
                            unitAccessChecker = new UnitAccessChecker(block.GetIECPLObject());
                        }

                        if (!unitAccessChecker.IsUnitAccessible(currentRoot, DOLExternal.Section.Constant))
                        {
                            return true;
                        }
                    }
                    if (RootsEqualsRoot(currentRoot, currentRoot.GetUserRootPart(), external, checkOnly))
                        continue;

                    return true;
                }
                
                // If IDB not compiled check only consistency of main interface
                if (checkOnly && root.IsRootOfIDB() )
                {
                    currentRoot = block.GetSourceOfIDB();
                    return currentRoot == null || !RootsEqualsRoot(currentRoot, currentRoot.GetRootPart(), external, true);
                }

                // root -> vex -> nullentry

                // root -> vex -> library copy
                if (target == null)
                {
                    target = block.GetTargetInfo();
                }

                if (NeedCompile(external, target, checkOnly))
                {
                    return true;
                }
            }
            return false;
        }

        // the external root points by user root or itself by constant root of type lib element
        // avoid call of recompile :
        // ) if user or constant root matches the user or constant root
        public static bool RootsEqualsRoot(ICoreObject ofBlock, ICoreObject curRoot, ICoreObject preRoot, bool checkOnly)
        {
            if (curRoot == preRoot)
                return true;

            if (curRoot == null)
                return false;
            
            var coreAttr = curRoot.GetCoreAttributes();
            if (!coreAttr.IsConstant)
                return false;

            var preData = preRoot.GetRootData();
            var timestamps = ofBlock.GetAttributeSet<ITimestampData>();
            if (timestamps.InterfaceModified != preData.InterfaceModified)
                return false;

            if (ofBlock.GetName() != preData.BlockName)
                return false;

            if (preData.BlockRID != 0 && ofBlock.GetBlockNumber() != new RId2(preData.BlockRID).BlockNumber)
                return false;

            // Fails only when both the names and the payload CRCs differ; equal names or an equal
            // CRC are accepted.
            if (coreAttr.Name != preRoot.GetName() && curRoot.GetPayloadCRC() != preRoot.GetPayloadCRC())
                return false;

            if (curRoot.GetErrorStoreString() != preRoot.GetErrorStoreString())
                return false;

            if (curRoot.GetRootData().HasNamespace != preData.HasNamespace)
                return false;

            if (checkOnly)
                return true;

            var preTarget = preRoot.GetTarget();
            if (preTarget == null || preTarget != curRoot.GetTarget())
                return false;

            ofBlock.SetBlockToVersionElementLink(curRoot);
            preRoot.ReplaceRootBy(curRoot, true, all: true);
            return true;
        }

        /// <summary>
        /// Non-constant roots need a compile unless a dependent block exists below the controller
        /// target and its root part is this external. For constant roots a missing block is enough
        /// in check-only mode; otherwise the library element is copied into the project and the
        /// result depends on whether the copy's library root part is this external. An existing
        /// block is checked through library validation.
        /// </summary>
        private static bool NeedCompile(ICoreObject externalRoot, VELVOTROInfo plc, bool checkOnly)
        {
            var lastTarget = plc.ControllerTarget;
            var block = externalRoot.GetDependentBlockFromRoot(lastTarget);
            var rootContext = externalRoot.GetRootContext();

            if (!rootContext.Has(InterfaceContext.IsConstant))
            {
                return block == null || block.GetRootPart() != externalRoot;
            }
            var libData = externalRoot.GetAttributeSet<IInterfaceLibraryData>();
            PlcLibrary.DOLExternal.ValidationResult check;
            if (block == null)
            {
                if (checkOnly)
                    return true;

                // This copy is a side effect of the check; it runs only when checkOnly is false.
                block = libData.CopyLibElementToProject(plc)?.CoreObject;
                var rootData = block?.GetLibraryRootPart();
                return rootData != externalRoot;
            }
            check = CheckElementVersion(libData, plc);
            return check != PlcLibrary.DOLExternal.ValidationResult.SUCCESS;
        }

        /// <summary>
        /// Each stored external type reference is compared with the block at its slot, in a fixed
        /// order: existence and TRef, structure and offset timestamps, external type name,
        /// namespace flag, RID, library reference, then unit access. The first mismatch returns
        /// true.
        /// </summary>
        public static bool IsAnyReferenceOutOfDate(IStorageManager storageManager, ICoreObject root, UnitAccessChecker unitAccessChecker)
        {
            if (!root.HasReferences())
            {
                return false;
            }

            var manager = storageManager.ExternalTypeReferenceManager;
            foreach (IExternalTypeReference typeRef in manager.ExternalTypes)
            {
                var block = manager.GetReferencedBlock(typeRef.SubPartIndex);
                if (block == null || block.IsTRef)
                {
                    return true;
                }

                // check equality of timestamps
                var time = block.GetAttributeSet<ITimestampData>();
                if (typeRef.StructureModified != time.StructureModified)
                {
                    return true;
                }
                if (typeRef.OffsetRelevantModified != time.OffsetRelevantModified)
                {
                    return true;
                }

                // verify block names and root name as original IE && compare DataStructName
                if (typeRef.Name != InterfaceModelHelper.GetExternalTypeName(block))
                {
                    return true;
                }

                // namespace
                if (((INamespaceInfo)typeRef).HasNamespace != block.BlockHasNamespace())
                {
                    return true;
                }

                if (typeRef.BlockRid != (uint)block.GetRid())
                {
                    return true;
                }

                // external reference need Retrieve for lib element reference
                if ((typeRef.LibRef != null) && (typeRef.LibRef != LibBlockRef.Retrieve(block)))
                {
                    return true;
                }

                // If no checker was passed in, one is built on the declaration here and reused for
                // the remaining references.
                if (unitAccessChecker == null)
                {
                    unitAccessChecker = new UnitAccessChecker(storageManager.Declaration);
                }
                if (!unitAccessChecker.IsUnitAccessible(block, DOLExternal.Section.Constant))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A block without block logic, without a namespace entity or with an empty namespace
        /// counts as having none.
        /// </summary>
        private static bool BlockHasNamespace(this ICoreObject block)
        {
            var blockLogic = block.GetIECPLObject();
            var nameSpace = blockLogic?.GetService<INamespaceEntity>();
            return nameSpace != null && !string.IsNullOrEmpty(nameSpace.Namespace);
        }

        /// <summary>
        /// Both arguments are required; the element is validated by its VersionId and PartName
        /// against the PLC library of the given target info.
        /// </summary>
        public static PlcLibrary.DOLExternal.ValidationResult CheckElementVersion(IInterfaceLibraryData libData, VELVOTROInfo plc)
        {
            if (libData == null)
                throw new ArgumentNullException(nameof(libData));
            if (plc == null)
                throw new ArgumentNullException(nameof(plc));

            // validation of library element
            var check = plc.PlcLibrary.IsValid(new PlcLibElementVersionId(libData.VersionId), libData.PartName);
            return check;
        }

        /// <summary>
        /// Returns without change when the block has no user root part. The order matters: step 1
        /// records the slot positions of the type-library elements to relink, step 3 writes the new
        /// links into those same slots of the copy, and step 4 throws if the copy still links back
        /// to the block or to a target.
        /// </summary>
        public static void CreateTypeLibElement(IDeclaration decl)
        {
            decl.LoadUndoManager();

            // 0. verify data
            var root   = decl.CoreObject;
            var rootPart = root.GetUserRootPart();
            if (rootPart == null)
                return;

            // 1. collect parts that should be copied
            List<ICoreObject> toCopy;
            PEDictionary<int, ICoreObject> typeLibElementsToRelink;
            rootPart.CollectPartsToCopy(out toCopy, out typeLibElementsToRelink);

            // 2. copy all parts to new container
            var newRoot = CopyToTypeLibContainer(rootPart, root, toCopy);

            // 3. relink all postponed version elements like ValuePart, UDAPart, AttributePart and TypeLibElements
            if (typeLibElementsToRelink.Count > 0)
            {
                UpdateReferencedTypeLibElements(decl, newRoot, typeLibElementsToRelink);
            }

            // 4. relink all UsedTypeLibElements to new Lib
            VerifyLinkedParts(newRoot);
        }

        /// <summary>
        /// Checks the copy produced by CopyToTypeLibContainer: IsSysLib must be set, no back link
        /// to a block may remain, and no used part may still sit below a target. Null slots are
        /// passed over.
        /// </summary>
        private static void VerifyLinkedParts(ICoreObject newRoot)
        {
            if (!newRoot.GetRootContext().Has(InterfaceContext.IsSysLib))
                throw new BlockInterfaceException(newRoot.GetName() + ": missing flag InsideTypeLibrary");

            // verify backlinks to block
            if (newRoot.HasLinks(InterfaceVersionRootData.UsedByBlock))
                throw new BlockInterfaceException(newRoot.GetName() + ": has link back to block - UsedByBlock");
            if (newRoot.HasLinks(InterfaceVersionRootData.VersionElementToBlock))
                throw new BlockInterfaceException(newRoot.GetName() + ": has link back to block - VersionElementToBlock");

            // verify targetless links - no more links to other roots
            foreach (var subPart in newRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedParts, false))
            {
                if (subPart?.GetTarget() != null)
                    throw new BlockInterfaceException(newRoot.GetName() + ": external " + subPart.GetName() + " is still below an target!");
            }
        }

        /// <summary>
        /// Each recorded slot of the new root gets the CurrentLibraryInterface of the library
        /// element that matches the old entry below the declaration's target. During project
        /// conversion a missing element is searched in the project library by block name and
        /// structure timestamp; if it is still missing, BlockInterfaceException is thrown. A slot
        /// is written only when that interface is not yet anywhere in the list.
        /// </summary>
        private static void UpdateReferencedTypeLibElements(IDeclaration decl, ICoreObject newRoot, PEDictionary<int, ICoreObject> typeLibElementsToRelink)
        {
            using (var elements = newRoot.GetParts())
            {
                var pivot = decl.Target;
                foreach (var curLib in typeLibElementsToRelink)
                {
                    var libRoot = curLib.Value;
                    var newLib  = libRoot.GetLibElementFromRoot(pivot, true);

                    // try fallback for missing constant  
                    ICoreObject current;
                    if (newLib == null)
                    {
                        if (GlobalContext.CurrentContext == OperationContext.CONVERTPROJECT)
                        {
                            var missingData = libRoot.GetRootData();
                            newLib          = decl.CoreObject.FindMissingDependencyInProjectLibrary(missingData.BlockName, missingData.StructureModified);
                        }
                        if (newLib == null)
                            throw new BlockInterfaceException(decl + ": cannot find type lib element for " + libRoot.GetName());
                    }
                    current = newLib.GetLinkedObject(BlockInterfaceBaseData.CurrentLibraryInterface);
                    if (elements.IndexOf(current) == -1)
                    {
                        elements[curLib.Key] = current;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the collected parts into the type-library part container chosen by the block's
        /// context and the root's version bits. IsSysLib is set on the source root data before
        /// copying, so the copy carries it, which VerifyLinkedParts later requires.
        /// </summary>
        static ICoreObject CopyToTypeLibContainer(ICoreObject root, ICoreObject block, List<ICoreObject> toCopy)
        {
            // finally: lock version element, if version element was free -> no copy needed
            VersionElementWorkflowHandler.Instance.LockVersionElement(root, block, false);

            var rootData = root.GetRootData();
            rootData.Context |= InterfaceContext.IsSysLib;

            var sourceContext = block.Context;
            
            var typeLibPartContainer = InterfaceModelHelper.GetTypeLibPartContainer(sourceContext, rootData.Context & InterfaceContext.VERSION_MASK);

            var newRoots = sourceContext.CopyObjects(toCopy.ToArray(), typeLibPartContainer);
            // toCopy starts with the root part, so the first copy is the new type root.
            var typeRoot = newRoots[0];

            block.RemoveLinks(BlockInterfaceBaseData.CurrentLibraryInterface);
            block.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, typeRoot);

            // The copy must not point back to the block: the source id is cleared and
            // VersionElementToBlock links are dropped, both of which VerifyLinkedParts checks.
            typeRoot.GetRootData().SourceObjectID = null;
            typeRoot.RemoveLinks(InterfaceVersionRootData.VersionElementToBlock);

            var userRoot = block.GetCopyVersionElement(true, false);
            userRoot.UpdateVersionGuid(block, typeRoot);
            return typeRoot;
        }

        /// <summary>
        /// The root part is always first in toCopy. Null slots and parts below another target are
        /// skipped; exact InterfacePartData parts are copied, and all other parts below the same
        /// target are kept with their slot position for relinking. pos also counts null slots, so
        /// the keys are real slot indices.
        /// </summary>
        private static void CollectPartsToCopy(this ICoreObject rootPart, out List<ICoreObject> toCopy, out PEDictionary<int, ICoreObject> typeLibElementsToRelink)
        {
            var blockSource   = rootPart.GetTarget();
            toCopy              = new List<ICoreObject>(4) { rootPart };
            typeLibElementsToRelink = new PEDictionary<int, ICoreObject>();
            using (var subParts = rootPart.GetParts())
            {
                int pos = -1;
                foreach (var part in subParts)
                {
                    pos++;
                    if (part == null)
                        continue;
                    if (part.GetTarget() != blockSource)
                        continue;

                    if (part.IsExactTypeOf(InterfacePartData.TypeId))
                    {
                        toCopy.Add(part);
                        continue;
                    }
                    typeLibElementsToRelink.Add(pos, part);
                }
            }
        }

        /// <summary>
        /// Moves every root that uses previousRoot over to newRoot. Users on the same target, or
        /// all users with creatingElement, get the sub part swapped directly. For users on other
        /// targets the matching type-library element below newRoot's target is flagged to check
        /// externals; if it has no user root yet, newRoot is cloned into the project for it, linked
        /// as its current interface and swapped in. Returns true when at least one user was
        /// connected.
        /// </summary>
        private static bool UpdateUsingsOfRoot(ICoreObject previousRoot, ICoreObject newRoot, bool creatingElement = false)
        {
            var connectedToBlock = false;
            var target = newRoot.GetTarget();
            foreach (var usedByRoot in previousRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions, false))
            {
                if (creatingElement || (usedByRoot.GetTarget() == target))
                {
                    usedByRoot.ReplaceSubPart(previousRoot, newRoot, true);
                    connectedToBlock = true;
                    continue;
                }
                var matchingRoot = usedByRoot.GetMatchingTypeLibElementBelowTarget(target, null, true);
                if (matchingRoot != null)
                {
                    matchingRoot.SetCheckExternals(true);
                    if (matchingRoot.GetUserRootPart() == null)
                    {
                        var newRootInBlock = newRoot.CloneTypeLibRootToProject(usedByRoot, matchingRoot, false);
                        matchingRoot.AddLink(BlockInterfaceBaseData.CurrentInterface, newRootInBlock);
                        matchingRoot.UpdateSourceObjectId(newRootInBlock);

                        newRootInBlock.ReplaceSubPart(previousRoot, newRoot, true);

                        UpdateOwnSubPartWrapper(matchingRoot.GetDeclaration(), newRootInBlock);
                        connectedToBlock = true;
                    }
                }
            }
            return connectedToBlock;
        }

        /// <summary>
        /// Instance DBs, and calls without a new root while the storage manager has no view
        /// context, only reset the root. Otherwise the root wrapper is pointed at the new object,
        /// and when sub parts are already loaded they are reloaded, the line collection, value part
        /// and UDA part are dropped, and the structure change version is raised. Without loaded sub
        /// parts there is no cache to refresh.
        /// </summary>
        internal static void UpdateOwnSubPartWrapper(IDeclaration decl, ICoreObject newRootObject = null)
        {
            decl.LoadUndoManager();
            var storageManager = decl.StorageManager;
            if (((newRootObject == null) && (storageManager.ViewContext == null))
                || (decl.IsInstanceDB))
            {
                storageManager.ResetRoot(true);
                return;
            }
            
            var rootPart = storageManager.Root;
            if (newRootObject != null && rootPart.PartCoreObject != newRootObject)
            {
                rootPart.PartCoreObject = newRootObject;
            }

            if (!rootPart.HasSubPartsLoaded)
                return;

            rootPart.LoadSubParts(true);
            rootPart.PrepareRead();
            rootPart.ClearLineCollection();
            storageManager.ValuePartManager.UnloadValuePart();
            storageManager.UDAPartManager.UnloadUdaPart();

            decl.UpdateStructureChangeVersion();
        }

        /// <summary>
        /// Refreshes only the cached wrapper at pos, which is cheaper than a full reload; instance
        /// DBs still reset the whole root.
        /// </summary>
        internal static void UpdateOwnSubPartWrapper(IDeclaration decl, int pos, ICoreObject newSubPartObject)
        {
            decl.LoadUndoManager();
            if (decl.IsInstanceDB)
            {
                decl.StorageManager.ResetRoot(true);
                return;
            }

            decl.RootPart.RefreshCachedSubPart(pos, newSubPartObject);
            decl.UpdateStructureChangeVersion();
        }

        /// <summary>
        /// Does nothing when the block already has a user root part; versionObject is only checked
        /// for null.
        /// </summary>
        public static void InstantiateTypeLibraryElement(IDeclaration decl, IVersionObject versionObject)
        {
            if (versionObject == null)
                throw new ArgumentNullException(nameof(versionObject));

            var userRoot = InterfaceModelHelper.GetUserRootPart(decl.CoreObject);
            if (userRoot != null)
                return;

            var libRoot = decl.CoreObject.GetLibraryRootPart();

            InstantiateTypeLibElement(decl, libRoot);
        }

        /// <summary>
        /// The root is copied without sub parts, linked as the block's current interface and named.
        /// Then the sub parts not bound to the target are copied, type-library dependencies
        /// relinked and the cached wrappers rebuilt from the new root. Referenced blocks are
        /// restored last, once the external type manager reflects the new root.
        /// </summary>
        public static ICoreObject InstantiateTypeLibElement(IDeclaration decl, ICoreObject root)
        {
            // copy root to target as version element
            var newRoot = CopyRootPartToTarget(root, decl.Target);

            var block = decl.CoreObject;
            block.AddLink(BlockInterfaceBaseData.CurrentInterface, newRoot);

            // set visual name
            SetBlockNameToRoot(decl, newRoot);

            // copy subparts
            CopySubPartsToTarget(decl, newRoot, false);

            // verify typelib dependencies
            RelinkTypeLibDependencies(decl, newRoot);

            // refresh subparts
            ((IBLBlockInterfaceInternal)decl).RefreshCachedSubParts(newRoot);

            RestoreReferencedBlocks(decl, newRoot);
            return newRoot;
        }

        /// <summary>
        /// The referenced-block list must already be long enough for every external type's
        /// SubPartIndex, otherwise BlockInterfaceException is thrown. Types with a library
        /// reference are copied from the library into the project; all others are looked up or
        /// created by name and block class below the block's target.
        /// </summary>
        private static void RestoreReferencedBlocks(IDeclaration decl, ICoreObject newRoot)
        {
            using (var refBlockContainer = newRoot.GetReferencedBlocks())
            {
                if (refBlockContainer.Count <= 0)
                    return;

                var block = decl.CoreObject;
                var pivot = block.GetTarget();
                var manager = decl.StorageManager.ExternalTypeReferenceManager;
                foreach (IExternalType externalType in manager.ExternalTypes)
                {
                    if (externalType.SubPartIndex >= refBlockContainer.Count)
                    {
                        throw new BlockInterfaceException(decl.Name + ": collection for referenced types was not resized");
                    }

                    ICoreObject userVersion = (externalType.LibRef != null) ? manager.CopyLibElementToProject((IExternalTypeReference)externalType) : pivot.FindOrCreateLinkTarget(externalType.Name, externalType.BlockClass, false);
                    refBlockContainer[(int)externalType.SubPartIndex] = userVersion;
                }
            }
        }

        /// <summary>
        /// Without a user root the library root is instantiated, and other user blocks on the same
        /// target are moved from the library root to the new one; the block is linked to the new
        /// root only when such users existed. With a user root, only a missing tracking guid is
        /// repaired. Wrappers are refreshed only when something changed.
        /// </summary>
        public static ICoreObject EditTypeLibElement(IDeclaration decl)
        {
            var block = decl.CoreObject;

            var hasChanged = false;
            var root = InterfaceModelHelper.GetUserRootPart(block);
            if (root == null)
            {
                var libRoot = block.GetLibraryRootPart();
                // Copy Library to User Version
                root = InstantiateTypeLibElement(decl, libRoot);

                if (libRoot.RelinkUserBlocks(root, decl.Target))
                {
                    block.SetBlockToVersionElementLink(root);
                }

                hasChanged = true;
            }
            else
            {
                root.RepairMissingTrackingGuid();
            }
            // On the instantiate path RelinkTypeLibDependencies has already run inside
            // InstantiateTypeLibElement; it runs again here for both paths.
            hasChanged |= RelinkTypeLibDependencies(decl, root);

            if (hasChanged)
            {
                UpdateOwnSubPartWrapper(decl, root);
            }
            return root;
        }

        /// <summary>
        /// Only users below the given target are switched; users on other targets keep the library
        /// root.
        /// </summary>
        private static bool RelinkUserBlocks(this ICoreObject libRoot, ICoreObject newRoot, ICoreObject target)
        {
            var hasChanged = false;
            foreach (var userBlock in libRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions, false))
            {
                if (userBlock.GetTarget() == target)
                {
                    userBlock.ReplaceSubPart(libRoot, newRoot, true);
                    hasChanged = true;
                }
            }
            return hasChanged;
        }

        /// <summary>
        /// Walks the slots from the end and replaces every type-library root that belongs to
        /// another target with the user root of the matching element below the declaration's
        /// target. EditTypeLibElement is called for matching elements without a user root, so the
        /// relinking recurses through dependency chains. When the roots differ or the external was
        /// renamed, a temporary root named after the stored external type is used instead;
        /// otherwise the user root is locked.
        /// </summary>
        private static bool RelinkTypeLibDependencies(IDeclaration decl, ICoreObject root)
        {
            // update all linked elements from type lib
            var hasChanged = false;
            var target = decl.Target;
            var currentVersionElement = decl.CoreObject.GetCopyVersionElement(false);
            using (var subParts = root.GetParts())
            {
                for (int pos = subParts.Count; --pos >= 0;)
                {
                    var subPart = subParts[pos];
                    if (subPart == null)
                        continue;

                    // exclude user structures, linked type library elements
                    if (subPart.IsExactTypeOf(InterfacePartData.TypeId))
                        continue;

                    if (subPart.GetTarget() == target)
                        continue;

                    // exclude user structures, linked type library elements
                    if (!subPart.IsRootFromTypeLib())
                        continue;

                    var matchingTypeLibElement = subPart.GetMatchingTypeLibElementBelowTarget(target, currentVersionElement, false);
                    if (matchingTypeLibElement != null)
                    {
                        var userRoot = matchingTypeLibElement.GetUserRootPart() ?? EditTypeLibElement(matchingTypeLibElement.GetDeclaration());
                        // RootsEqualsRoot runs with checkOnly here, so this comparison never
                        // relinks anything by itself.
                        if (!RootsEqualsRoot(matchingTypeLibElement, userRoot, subPart, checkOnly: true)
                            || decl.IsExternalTypeLibElementRenamed(pos, matchingTypeLibElement))
                        {
                            var externalRefedType = ((IExternalTypeManager)decl.RootPart.ExternalTypeInstanceManager).GetExternalTypeRef(pos);
                            userRoot = GetOrCreateTempExternalRoot(externalRefedType.Name, subPart, matchingTypeLibElement, userRoot);

                            matchingTypeLibElement.SetBlockToVersionElementLink(userRoot);
                        }
                        else
                        {
                            VersionElementWorkflowHandler.Instance.LockVersionElement(userRoot, matchingTypeLibElement, false);
                        }

                        subParts[pos] = userRoot;
                        hasChanged = true;
                    }
                }
            }
            return hasChanged;
        }

        /// <summary>
        /// Compares the name stored for the external type reference at the slot with the element's
        /// current name.
        /// </summary>
        private static bool IsExternalTypeLibElementRenamed(this IDeclaration decl, int subPartIndex, ICoreObject externalType)
        {
            var manager   = decl.StorageManager.ExternalTypeInstanceManager;
            var typeRef   = ((IExternalTypeManager)manager).GetExternalTypeRef(subPartIndex);
            return typeRef.Name != externalType.GetName();
        }

        /// <summary>
        /// Reuses a version element of the external, other than localExternalRoot, whose block name
        /// equals externalName (ordinal) and whose own name starts with "t". Otherwise externalRoot
        /// is copied into the parent of localExternalRoot, which must not be null; the copy must be
        /// constant or BlockInterfaceException is thrown.
        /// </summary>
        private static ICoreObject GetOrCreateTempExternalRoot(string externalName, ICoreObject externalRoot, ICoreObject external, ICoreObject localExternalRoot)
        {
            foreach (var typeLibVersionElement in external.EnumerateAllVersionElements())
            {
                if (ReferenceEquals(typeLibVersionElement, localExternalRoot))
                    continue;

                var version = typeLibVersionElement.GetRootData();
                if (!string.Equals(version.BlockName, externalName))
                    continue;

                var coreAttr = typeLibVersionElement.GetCoreAttributes();
                if (!coreAttr.Name.StartsWith("t", StringComparison.Ordinal))
                    continue;

                return typeLibVersionElement;
            }

            ICoreObject tempExternalRoot = localExternalRoot.GetParent().CopyObject(externalRoot);
            var tempExternalRootAttributes = tempExternalRoot.GetCoreAttributes();
            if (!tempExternalRootAttributes.IsConstant)
            {
                throw new BlockInterfaceException(external.GetName() + ": try linking non-constant " + tempExternalRoot.GetName());
            }

            // Only the first character is replaced: "c12" becomes "t12", which lets the search
            // above find this root next time.
            tempExternalRootAttributes.Name = "t" + tempExternalRootAttributes.Name.Substring(1);
            tempExternalRoot.GetRootData().BlockName = externalName;

            return tempExternalRoot;
        }

        /// <summary>
        /// The root is always the first object copied, so index 0 of the result is the new root.
        /// With includeSubParts, targets inside master copies receive every part collected
        /// recursively from the root; other targets receive only the used parts of exact type
        /// InterfacePartData.
        /// </summary>
        public static ICoreObject CopyRootPartToTarget(ICoreObject root, ICoreObject target, bool includeSubParts = false)
        {
            // target incarnation
            var targetContainer = target.GetPartContainer();

            // create copy structure of the type library user structure
            var copyPars = new CopyParams(targetContainer);
            var copyingLinks = new List<ICoreObject>() { root };
            if (includeSubParts)
            {
                var filterType = targetContainer.Context.Meta.GetObjectType(InterfacePartData.TypeId);

                if (target.IsInsideMasterCopies())
                {
                    copyingLinks.AddRange(root.CollectLibPartsToCopy());
                }
                else
                {
                    copyingLinks.AddRange(root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedParts, filterType));
                }
            }
            copyPars.Add(copyingLinks, BlockInterfaceContainerBase.InterfaceParts);
            var newRoot = targetContainer.Context.CopyObjects(copyPars)[0];

            return newRoot;
        }

        /// <summary>
        /// Requires a library root, otherwise BlockInterfaceException is thrown. With a user root,
        /// unbound sub parts are copied to the target, IsSysLib is cleared and callers are marked
        /// for interface and block make. Without one, the currently loaded root becomes the source
        /// and is copied whole to the target as the new current interface. Either way, users of the
        /// source move to the new root, the source version element is released once no library
        /// block uses it, and the library-interface link is removed.
        /// </summary>
        public static void DisconnectTypeLibraryElement(IDeclaration decl)
        {
            decl.LoadUndoManager();

            // target incarnation
            var currentRoot = decl.CoreObject;
            var sourceRoot  = currentRoot.GetLibraryRootPart();
            if (sourceRoot == null)
            {
                throw new BlockInterfaceException(decl + ": internal error: trying to disconnect a type library element without LibraryInterface!");
            }
            var targetRoot = currentRoot.GetUserRootPart();
            if (targetRoot != null)
            {
                CopySubPartsToTarget(decl, targetRoot, true);
                targetRoot.GetRootData().Context &= ~InterfaceContext.IsSysLib;
                currentRoot.MarkCallersForMake(MakeLevel.INTERFACE | MakeLevel.BLOCK, MakeLevel.INTERFACE, false);
            }
            else
            {
                // sourceRoot is replaced here so that usings are later moved away from the root
                // the wrapper actually holds.
                sourceRoot = decl.RootPart.PartCoreObject;
                targetRoot = CopyRootToTarget(decl);

                currentRoot.AddLink(BlockInterfaceBaseData.CurrentInterface, targetRoot);

                var data    = targetRoot.GetRootData();
                data.Context        &= ~InterfaceContext.IsSysLib;
                data.SourceObjectID = currentRoot.Id.ToString();
            }
            if (UpdateUsingsOfRoot(sourceRoot, targetRoot))
            {
                currentRoot.SetBlockToVersionElementLink(targetRoot);
            }
            
            if (!sourceRoot.HasLinks(InterfaceVersionRootData.UsedByLibraryBlocks))
            {
                VersionElementWorkflowHandler.Instance.ReleaseVersionElement(sourceRoot);
            }

            currentRoot.RemoveLinks(BlockInterfaceBaseData.CurrentLibraryInterface);
        }

        /// <summary>
        /// Only exact InterfacePartData parts below another target than the declaration's are
        /// copied, into the root's own parent container, and written back to the same slot
        /// positions. With refreshSubParts and loaded sub parts, the cached wrapper at each slot is
        /// pointed at its copy too. Returns at once when nothing needs copying.
        /// </summary>
        private static void CopySubPartsToTarget(IDeclaration decl, ICoreObject root, bool refreshSubParts = true)
        {
            var pivot = decl.Target;
            using (var subParts = root.GetParts())
            {
                // Search for "unbound" parts on this level and "bind" it to a new version element
                // If there are some changes, do not subscribe a new subparts list of this root
                var refreshSubParts1 = new PEDictionary<ICoreObject, int>();
                var pos = 0;
                foreach (var part in subParts)
                {
                    if (part != null && part.IsExactTypeOf(InterfacePartData.TypeId) && part.GetTarget() != pivot)
                    {
                        refreshSubParts1.Add(part, pos);
                    }
                    pos++;
                }
                if (refreshSubParts1.Count == 0)
                    return;

                var partContainer = root.GetParent();
                var sources       = refreshSubParts1.Keys.ToArray();
                var newParts      = pivot.Context.CopyObjects(sources, partContainer);

                var versionObject = decl.RootPart;
                // if user structure - create new VersionElements and relink
                for (int i = 0; i < sources.Length; i++)
                {
                    pos     = refreshSubParts1[sources[i]];
                    subParts[pos] = newParts[i];

                    // old xRef into new Root
                    if (refreshSubParts && versionObject.HasSubPartsLoaded)
                    {
                        versionObject.GetSubPart(pos).PartCoreObject = newParts[i];
                    }
                }
            }
        }

        /// <summary>
        /// Copies the current root together with every user structure part into the target's part
        /// container, and points the wrapper and any loaded sub-part wrappers at the copies. The
        /// root is entered with position -1 so it comes first among the keys and is skipped by the
        /// wrapper loop, which starts at index 1.
        /// </summary>
        private static ICoreObject CopyRootToTarget(IDeclaration decl)
        {
            // target incarnation
            var target      = decl.Target;
            
            var versionObject     = decl.RootPart;
            var currentRootPart   = versionObject.PartCoreObject;
            var refreshSubParts1 = new PEDictionary<ICoreObject, int> { { currentRootPart, -1 } };
            using (var subParts = currentRootPart.GetParts())
            {
                var pos = 0;
                foreach (var part in subParts)
                {
                    if (part != null && (part.IsExactTypeOf(InterfacePartData.TypeId)))
                    {
                        refreshSubParts1.Add(part, pos);
                    }
                    pos++;
                }
            }

            var targetContainer = target.GetPartContainer();

            // create copy structure of the type library user structure
            var sources    = refreshSubParts1.Keys.ToArray();
            // Guards the assumption that the first key is the version root; any other type there
            // throws.
            if (!sources[0].IsExactTypeOf(InterfaceVersionRootData.TypeId))
            {
                throw new BlockInterfaceException(decl + ": internal error: BlockInterfaceVersionRoot at pos 0 expected!");
            }

            var newParts   = target.Context.CopyObjects(sources, targetContainer);
            var newRootPart = newParts[0];
            versionObject.PartCoreObject = newRootPart;

            // if user structure - create new VersionElements and relink
            if (versionObject.HasSubPartsLoaded)
            {
                for (int i = 1; i < sources.Length; i++)
                {
                    var refreshSubPartsIndex = refreshSubParts1[sources[i]];
                    // old xRef into new Root
                    versionObject.GetSubPart(refreshSubPartsIndex).PartCoreObject = newParts[i];
                }
            }
            return newRootPart;
        }

        /// <summary>
        /// For each target that still uses the deleted root, one replacement copy is made and
        /// shared by all parent roots on that target. Parent roots that are being deleted
        /// themselves, have no target, or whose target is inside the type library are skipped; when
        /// the deleted object's target lies outside the library environment, only that target is
        /// handled. Each copy gets a deferred action that creates a textual reference to it after
        /// deletion; the list of actions is returned, or null when there are none.
        /// </summary>
        public static IList<Action> OnDeletingTypeLibElement(ICoreObject objectToDelete, ICoreObject rootOfDeletedObejct, ICoreObjectCollection parentRoots, IDeleteContext deleteContext)
        {
            var postponedHandling = new List<Action>();

            var linkedObject     = objectToDelete.GetTarget();
            if (linkedObject.IsInsideLibaryEnvironment())
            {
                // A null linkedObject lifts the target restriction in the loop below.
                linkedObject = null;
            }
            ICoreObject[] libPartsToCopy = null;

            var replacedParent = new PEDictionary<ICoreObject, ICoreObject>();
            foreach (var parentRoot in parentRoots)
            {
                // avoid missing references in subparts
                if (deleteContext.IsDeleteObject(parentRoot))
                    continue;

                var target = parentRoot.GetTarget();
                if (target == null)
                    continue;

                ICoreObject replacedTarget;
                if (!replacedParent.TryGetValue(target, out replacedTarget))
                {
                    if (target.IsInsideTypeLibrary() ||
                        (linkedObject != null && target != linkedObject))
                    {
                        continue;
                    }
                    var parent = parentRoot.GetParent();
                    // Master copies need the full set of library parts, collected once and reused
                    // for every master-copy target; elsewhere a copy of the deleted root alone is
                    // used.
                    if (target.IsInsideMasterCopies())
                    {
                        if (libPartsToCopy == null)
                        {
                            libPartsToCopy = rootOfDeletedObejct.CollectLibPartsToCopy();
                        }
                        var context          = parent.Context;
                        var relationInfo     = context.Meta.GetRelation(BlockInterfaceContainerBase.InterfaceParts);
                        var copiedParts      = context.CopyObjects(libPartsToCopy, parent, relationInfo);
                        replacedTarget = copiedParts[0];
                    }
                    else
                    {
                        replacedTarget = parent.CopyObject(rootOfDeletedObejct);
                    }
                    replacedTarget.SetExpandoAttribute("<TemporaryUpdateHelperTypeLib>", true);
                    var postHandling = PrepareDeferredTRefCreation(objectToDelete, replacedTarget, target, deleteContext);
                    postponedHandling.Add(postHandling);

                    replacedParent.Add(target, replacedTarget);
                }
                // For each blockInterfaceParts link a similar link from typeLibPartContainer
                // For others copy and relink it to this object

                parentRoot.ReplaceSubPart(rootOfDeletedObejct, replacedTarget, true);

                // block to external was replaced by updateOf version element - set make info
                var block = parentRoot.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                if (block != null && !deleteContext.IsDeleteObject(block))
                {
                    block.SetMakeBlock();
                }
            }

            return postponedHandling.Count > 0 ? postponedHandling : null;
        }

        /// <summary>
        /// The result starts with rootToCopy followed by every part reached through UsedParts, each
        /// only once. Seeding the visited roots with rootToCopy keeps the recursion from revisiting
        /// it.
        /// </summary>
        private static ICoreObject[] CollectLibPartsToCopy(this ICoreObject rootToCopy)
        {
            var sources    = new PEHashSet<ICoreObject> { rootToCopy };
            var otherRoots = new PEHashSet<ICoreObject>();
            rootToCopy.CollectSubParts(otherRoots, sources);
            var result = new ICoreObject[otherRoots.Count + 1];
            var i = 0;
            result[i] = rootToCopy;
            foreach (var root in otherRoots)
            {
                result[++i] = root;
            }
            return result;
        }

        /// <summary>
        /// Non-root sub parts are added directly; a version root is added and descended into only
        /// the first time it is seen, which also stops cycles between roots.
        /// </summary>
        private static void CollectSubParts(this ICoreObject sourceRoot, PEHashSet<ICoreObject> toCopy, PEHashSet<ICoreObject> roots)
        {
            foreach (var subPart in sourceRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedParts, false))
            {
                if (!subPart.IsExactTypeOf(InterfaceVersionRootData.TypeId))
                {
                    toCopy.Add(subPart);
                    continue;
                }
                // recursive call on founded root
                if (roots.Add(subPart))
                {
                    toCopy.Add(subPart);
                    subPart.CollectSubParts(toCopy, roots);
                }
            }
        }

        /// <summary>
        /// Type, name and starting folder are captured now, while the block still exists. With a
        /// visible-part environment the name comes from the environment's parent and the folder is
        /// resolved later; otherwise the block's name is used, and the folder is the nearest parent
        /// not being deleted. The returned action does nothing when newRoot was deleted meanwhile,
        /// asks the folder service for a folder when none is usable, and creates a textual
        /// reference linked to newRoot, of class FunctionBlock for FB_LIKE contexts and DB
        /// otherwise.
        /// </summary>
        private static Action PrepareDeferredTRefCreation(ICoreObject instanceBlock, ICoreObject newRoot, ICoreObject target, IDeleteContext deleteContext)
        {
            var type = instanceBlock.GetObjectType();

            ICoreObject folder         = null;
            string      name;
            
            // prefer references to old environment instead of main folder!
            var environment = instanceBlock.GetLinkedObject(CodeBlockData.VisiblePartInverse);
            if (environment == null)
            {
                name = instanceBlock.GetName();
                
                // Initial folder to search within if no VisiblePart available
                folder = instanceBlock.GetParent();
                while (deleteContext.IsDeleteObject(folder))
                {
                    folder = folder.GetParent();
                }
            }
            else
            {
                name   = environment.GetParent().GetName();
            }

            return () =>
            {
                if (newRoot.IsDeleted)
                    return;

                if ((folder == null) || folder.IsDeleted)
                {
                    IFolderService folderService = target.GetCommonService<IFolderService>();
                    folder = folderService.GetAppropriateFolder(target, type, target.IsInsideMasterCopies());
                }

                var context = newRoot.GetRootContext();
                var blockClass = context.IsBlockType(InterfaceContext.FB_LIKE) ? BlockClass.FunctionBlock : BlockClass.DB;

                var deferredTref = target.Context.CreateTextualReference(name, folder, type, blockClass.ToString());
                deferredTref.AddLink(BlockInterfaceBaseData.BlockToVersionElements, newRoot);
            };
        }

        /// <summary>
        /// All three arguments are required. Instance DBs switch their source block; other blocks
        /// update both their external roots and their referenced blocks.
        /// </summary>
        public static void TryUpdateUserBlockToNewLibElement(IDeclaration decl, ICoreObject currentlyLinked, ICoreObject newLibElement)
        {
            if (decl == null)
                throw new ArgumentNullException("decl");
            if (currentlyLinked == null)
                throw new ArgumentNullException("currentlyLinked");
            if (newLibElement == null)
                throw new ArgumentNullException("newLibElement");

            if (decl.IsInstanceDB)
            {
                TryUpdateInstanceDbToNewSourceBlock(decl, currentlyLinked, newLibElement);
                return;
            }
            var rootPart = decl.RootPart;
            TryUpdateUserBlockToNewExternal(rootPart, currentlyLinked, newLibElement);
            TryUpdateUserBlockToNewReference(rootPart, currentlyLinked, newLibElement);
        }

        /// <summary>
        /// The first used part of the instance root is the interface taken from the source block.
        /// If it already belongs to newLibElement nothing happens, and if it belongs to a block
        /// other than currentlyLinked InvalidOperationException is thrown. An interface that is a
        /// block's current root, or is used by more than one version, is copied first so that other
        /// users keep the original.
        /// </summary>
        public static void TryUpdateInstanceDbToNewSourceBlock(IDeclaration decl, ICoreObject currentlyLinked, ICoreObject newLibElement)
        {
            var root = decl.StorageManager.RealRootObject;
            if (root == null && !decl.CoreObject.IsCreated)
                return;

            var interfaceObject = root.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts);
            if (interfaceObject.GetLinkedBlock() == newLibElement)
                return;

            if (interfaceObject.GetLinkedBlock() != currentlyLinked)
                throw new InvalidOperationException();

            var hasChanged = false;
            if (interfaceObject.IsCurrentRootOfUserBlock() || interfaceObject.GetLinkCount(InterfaceVersionRootData.UsedByVersions) > 1)
            {
                var newRootPart = root.GetParent().CopyObject(interfaceObject);
                var coreAttr = newRootPart.GetCoreAttributes();
                var name = coreAttr.Name;
                // Everything up to the first ':' is replaced: "abc:12" becomes "xBIVE:12". Without
                // a ':' the whole name is kept after the new prefix.
                coreAttr.Name = "xBIVE:" + name.Substring(name.IndexOf(':') + 1);
                root.ReplaceSubPart(interfaceObject, newRootPart, true);

                // A snapshot that took its offsets from the old interface is moved to the copy.
                var snapInterface = decl.CoreObject.GetLinkedObject(DataBlockData.SnapshotData);
                if (snapInterface != null)
                {
                    var providingOffsets = snapInterface.GetLinkedObject(SnapshotData.ProvidingOffsets);
                    if (providingOffsets == interfaceObject)
                    {
                        snapInterface.RemoveLinks(SnapshotData.ProvidingOffsets);
                        snapInterface.AddLink(SnapshotData.ProvidingOffsets, newRootPart);
                    }
                }

                interfaceObject = newRootPart;

                hasChanged = true;
            }
            interfaceObject.RemoveLinks(InterfaceVersionRootData.VersionElementToBlock);
            interfaceObject.AddLink(InterfaceVersionRootData.VersionElementToBlock, newLibElement);

            // reset child nodes to force fixing restored links
            // skip, if already hasChanged
            if (!hasChanged)
            {
                interfaceObject.ResetBusinessLogic("BlockInterface.Factory");
            }

            UpdateOwnSubPartWrapper(decl, interfaceObject);
        }

        /// <summary>
        /// Scans the sub parts from the end, skipping user structures, and resolves each to its
        /// linked block or to the library element below the root's target. The first match for
        /// currentlyLinked is handed to MergeOrPrepareUpdate and ends the scan. If none matched but
        /// some sub part already resolves to newLibElement, the wrapper is refreshed.
        /// </summary>
        static private void TryUpdateUserBlockToNewExternal(IXmlPartRoot rootPart, ICoreObject currentlyLinked, ICoreObject newLibElement)
        {
            var rootPartCoreObject = rootPart.PartCoreObject;
            var pivot = rootPartCoreObject.GetTarget();

            using (var libRoots = rootPartCoreObject.GetParts())
            {
                var linkedBlockForNewLibElementFound = false;
                for (var i = libRoots.Count; --i >= 0;)
                {
                    var subPart = libRoots[i];
                    if (subPart == null || subPart.IsExactTypeOf(InterfacePartData.TypeId))
                        continue;

                    var curRoot = subPart.GetLinkedBlock() ?? subPart.GetLibElementFromRoot(pivot, true);
                    if (curRoot == currentlyLinked)
                    {
                        MergeOrPrepareUpdate(rootPart, currentlyLinked, newLibElement, libRoots, i, subPart);
                        return;
                    }
                    linkedBlockForNewLibElementFound |= (curRoot == newLibElement); 
                }
                if(linkedBlockForNewLibElementFound)
                {
                    UpdateOwnSubPartWrapper(rootPart.Declaration);
                }
            }
        }

        /// <summary>
        /// If a version element of newLibElement is already among the sub parts, the external types
        /// are merged onto it and nothing is replaced. Otherwise a version element whose name
        /// equals the external root's name is reused (the last one found), or the external root is
        /// cloned into the project for newLibElement.
        /// </summary>
        private static void MergeOrPrepareUpdate(IXmlPartRoot rootPart, ICoreObject currentlyLinked, ICoreObject newLibElement, ICoreObjectCollection subParts, int i, ICoreObject externalRoot)
        {
            ICoreObject newRootCandidate = null;
            var latestVersion = externalRoot.GetName();
            foreach (var libRoot in newLibElement.EnumerateAllVersionElements())
            {
                if (subParts.IndexOf(libRoot) >= 0)  // library root is found in user block -> instance overlay needed
                {
                    rootPart.ExternalTypeInstanceManager.RefreshXRef(i, currentlyLinked, newLibElement);
                    rootPart.ExternalTypeInstanceManager.MergeExternalTypes(i, libRoot);
                    return;
                }
                if (libRoot.GetName() == latestVersion)
                {
                    newRootCandidate = libRoot;
                }
            }

            var parent  = rootPart.PartCoreObject;
            if (newRootCandidate == null)
            {
                newRootCandidate = parent.CloneTypeLibRootToProject(externalRoot, newLibElement, false);
            }

            // This method can be called recursively, because there are links from referenced block to already prepared subparts.

            // replace the vex link to the lib element by an link to new created target root
            parent.VerifyTargetsOfRoots(newRootCandidate);

            // replace old root to new root below versionexternal node
            // why don't use the same function like used to create new root? -- we would have build an infinite loop in CreateTypeLibElement, because 
            // BELongsTo relations from subparts points to the lib version elements and this links could not be overwritten. So we have repair all links manually here.
            var localExternalParent = subParts[i];
            var freeRoot            = VersionElementWorkflowHandler.Instance.GetFreeVersionElement(rootPart.StorageManager);
            freeRoot.ReplaceSubPart(localExternalParent, newRootCandidate, false);
            VersionElementWorkflowHandler.Instance.ReleaseVersionElement(localExternalParent);

            UpdateOwnSubPartWrapper(rootPart.Declaration, i, newRootCandidate);
        }

        /// <summary>
        /// Returns when the block references nothing. When currentlyLinked is referenced and
        /// newLibElement is too, the references are merged onto the existing entry; when only
        /// currentlyLinked is referenced, its slot is overwritten in place. If only newLibElement
        /// is present, the structure change version is raised so cached data is rebuilt.
        /// </summary>
        static private void TryUpdateUserBlockToNewReference(IXmlPartRoot rootPart, ICoreObject currentlyLinked, ICoreObject newLibElement)
        {
            using (var libRoots = rootPart.PartCoreObject.GetReferencedBlocks())
            {
                if (libRoots.Count == 0)
                    return;

                // check for parts should be created
                var elementRoot = libRoots.IndexOf(newLibElement) >= 0;

                var pos = libRoots.IndexOf(currentlyLinked);
                if (pos >= 0)
                {
                    if (elementRoot)
                    {
                        rootPart.ExternalTypeReferenceManager.RefreshXRef(pos, currentlyLinked, newLibElement);
                        rootPart.ExternalTypeReferenceManager.MergeReferencedTypes(pos, newLibElement);
                        return;
                    }

                    // update external refencedBlocks, unlink actual serial block
                    // update it manually, because CopyFromProjectLibraryToProject can't work for a edited type.
                    libRoots[pos] = newLibElement;
                    return;
                }
                if (elementRoot)
                {
                    rootPart.Declaration.UpdateStructureChangeVersion();
                }
            }
        }

        /// <summary>
        /// Returns, keyed by constant name, the pair (own value, other value) for each position
        /// where the values differ; values are compared as strings, and an empty constant list
        /// gives an empty result.
        /// </summary>
        public static IDictionary<string, KeyValuePair<string, string>> DetermineChangedStructuralConstants(Declaration decl, ICoreObject otherRoot)
        {
            var rootPart1 = decl.RootPart;
            var otherRootPart = otherRoot.GetService<XmlPartRoot>();

            var constants = rootPart1.StructuralConstantManager.Constants.ToArray();
            var otherConstants = otherRootPart.StructuralConstantManager.Constants.ToArray();
            var inconsistentConstants = new PEDictionary<string, KeyValuePair<string, string>>();
            // Assumes otherRoot holds at least as many constants, in the same order; otherConstants is
            // indexed by the positions of constants.
            if (constants != null && constants.Length != 0)
            {
                for (int i = 0; i < constants.Length; i++)
                {
                    IStructuralConstant c1 = constants[i];
                    IStructuralConstant c2 = otherConstants[i];
                    if (c1.Value != c2.Value)
                    {
                        inconsistentConstants.Add(c1.Name, new KeyValuePair<string, string>(c1.Value, c2.Value));
                    }
                }
            }
            return inconsistentConstants;
        }

        /// <summary>
        /// Blocks whose environment is a CodeBlockDataByCopyVersionObject take the name of that
        /// environment's parent, unless that name is null or empty; all others keep the declaration
        /// name.
        /// </summary>
        public static string ResolveBlockName(IDeclaration declaration)
        {
            var name = declaration.Name;
            var environment = declaration.CoreObject.GetCoreAttributes().Environment;
            if (environment != null && environment.IsTypeOf(typeof(CodeBlockDataByCopyVersionObject)))
            {
                var environmentParent = environment.GetParent();
                var envName = environmentParent != null ? environmentParent.GetCoreAttributes().Name : null;
                if (!string.IsNullOrEmpty(envName))
                {
                    name = envName;
                }
            }
            return name;
        }

        /// <summary>
        /// Always false during system library creation, for instance DBs, and for PLCs whose
        /// environment is not File. Otherwise the root's context, reduced to the filter bits, is
        /// compared recursively with the context of its externals.
        /// </summary>
        public static bool IsInconsistentTypeLibraryBlock(IDeclarationStorage decl)
        {
            if (BlockInterfaceContext.IsCreateSysLibActive)
                return false;

            if (decl.IsInstanceDB || decl.PLC.Environment != TargetEnvironment.File)
                return false;

            var root = decl.RootPart;
            return IsInconsistentTypeLibraryBlock(root.PartCoreObject, root.InterfaceContext & c_ContextFilter, new PEHashSet<ICoreObject>());
        }

        /// <summary>
        /// Stops at the first library block whose declaration is a PLC library element.
        /// </summary>
        public static bool IsAnyLinkedBlockFromPlcLibrary(ICoreObject interfaceRootObject)
        {
            var usedByBlock = false;
            using (var versions = interfaceRootObject.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
            {
                foreach (var version in versions)
                {
                    var usedBlock = version.GetDeclaration() as IBLBlockInterfaceInternal;
                    usedByBlock = usedBlock.IsPlcLibraryElement();
                    if (usedByBlock)
                        break;
                }
            }

            return usedByBlock;
        }

        /// <summary>
        /// Depth-first over non-constant externals: any whose filtered context differs from
        /// mainContext makes the block inconsistent. Example: main WITH_OLD_STRUCT against an
        /// external with WITH_OLD_STRUCT | WITH_NEW_STRUCT gives true. Constant externals are
        /// neither compared nor descended into, and checkedRoots stops repeated visits and cycles.
        /// </summary>
        private static bool IsInconsistentTypeLibraryBlock(ICoreObject root, InterfaceContext mainContext, PEHashSet<ICoreObject> checkedRoots)
        {
            foreach (var external in root.EnumerateAllExternals())
            {
                if (!checkedRoots.Add(external))
                    continue;

                var rootContext = external.GetRootContext();
                if (rootContext.Has(InterfaceContext.IsConstant))
                    continue;

                if ((rootContext & c_ContextFilter) != mainContext)
                {
                    return true;
                }
                if (IsInconsistentTypeLibraryBlock(external, mainContext, checkedRoots))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
