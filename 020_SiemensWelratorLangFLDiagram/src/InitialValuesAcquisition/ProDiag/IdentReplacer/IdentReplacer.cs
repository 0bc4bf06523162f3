/*
 * Copies the identifiers a block uses from a source ident manager into the parser's ident manager
 * and reports which source RefId became which target RefId. ReplaceLocalIdentsWithGlobalIdents
 * reads RefIds from XML nodes and passes each new one to
 * ReplaceLocalIdentWithGlobalIdentBasedOnIdentType, which chooses how to rebuild the ident from
 * its kind. Structured accesses go through ReplaceStructurePathIndicesWithGlobalIdents, which
 * calls back into the per-ident method for every index ident in a path, so the two recurse. When
 * an ident cannot be rebuilt, a one-byte interface access with unknown area takes its place.
 */
namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.IdentReplacer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInternal;

    internal class IdentReplacer : IIdentReplacer
    {
        /// <summary>
        /// The IIdentManager that holds the original IIdents used in this block.
        /// </summary>
        public IIdentManager SourceIdentManager { get; }

        /// <summary>
        /// The IIdentManager for which the IIdents should be used after parsing.
        /// </summary>
        public IIdentManager TargetIdentManager { get; }

        /// <summary>
        /// Parses operand text into its own ident manager, which the constructor also takes as the
        /// target manager, so re-parsed idents land in the target.
        /// </summary>
        public IParserInternal Parser { get; }

        /// <summary>
        /// Path elements of the instance the source block runs in; when the first element names
        /// something, they are put in front of every interface access path.
        /// </summary>
        public List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement> InstanceInfo { get; }

        public IdentReplacer(IIdentManager sourceIdentManager, IParserInternal parser, List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement> sourceBlockInstanceInfo)
        {
            if (sourceIdentManager == null)
            {
                throw new ArgumentNullException("sourceIdentManager");
            }

            if (parser == null)
            {
                throw new ArgumentNullException("parser");
            }

            if (sourceBlockInstanceInfo == null)
            {
                throw new ArgumentNullException("sourceBlockInstanceInfo");
            }

            this.SourceIdentManager = sourceIdentManager;
            // The target is always the parser's manager, which keeps Parser.Operand results and
            // factory-created idents in the same manager.
            this.TargetIdentManager = parser.IdentManager;
            this.Parser = parser;
            this.InstanceInfo = sourceBlockInstanceInfo;
        }

        /// <summary>
        /// Returns a map from source RefId to target RefId for the referenced idents; an empty node
        /// list yields an empty map.
        /// </summary>
        public IDictionary<int, int> ReplaceLocalIdentsWithGlobalIdents(XmlNodeList localIdentsRefIds, int compileUnitRefIdForInstructionTemplateValue, IIllegalInterfaceAccessChecker illegalInterfaceAccessChecker)
        {
            if (localIdentsRefIds == null)
            {
                throw new ArgumentNullException("localIdentsRefIds");
            }

            if (compileUnitRefIdForInstructionTemplateValue < 0)
            {
                throw new ArgumentOutOfRangeException("compileUnitRefIdForInstructionTemplateValue");
            }

            if (illegalInterfaceAccessChecker == null)
            {
                throw new ArgumentNullException("illegalInterfaceAccessChecker");
            }

            IDictionary<int, int> identRefIdReplacements = new Dictionary<int, int>();

            // create new IIdents in target IdentManager
            foreach (XmlNode localIdentsInflNode in localIdentsRefIds)
            {
                if (localIdentsInflNode.Attributes != null)
                {
                    int sourceIdentRefId;
                    // A RefId that fails to parse leaves the value at 0, and the next check skips
                    // 0, so such nodes add nothing.
                    int.TryParse(localIdentsInflNode.Attributes["RefId"].Value, out sourceIdentRefId);

                    // The ContainsKey check also skips RefIds that were already added as a side
                    // entry of an earlier ident, such as the type operand of a block interface
                    // info.
                    if (0 != sourceIdentRefId && !identRefIdReplacements.ContainsKey(sourceIdentRefId))
                    {
                        // The read registration on the source manager is held only while this one
                        // ident, and any index idents in its path, are looked up and rebuilt.
                        using (this.SourceIdentManager.Register(IdentManagerRegisterMode.Read))
                        {
                            IIdent sourceIdent = this.SourceIdentManager.Get(sourceIdentRefId);

                            // Entries are copied with the indexer, so a key that appears again
                            // overwrites the earlier target RefId instead of throwing.
                            ReplaceLocalIdentWithGlobalIdentBasedOnIdentType(sourceIdent, compileUnitRefIdForInstructionTemplateValue, illegalInterfaceAccessChecker)
                                .ToList()
                                .ForEach(x => { identRefIdReplacements[x.Key] = x.Value; });
                        }
                    }
                }
            }

            return identRefIdReplacements;
        }

        /// <summary>
        /// Each branch builds a replacement in the target manager. Illegal accesses, labels and
        /// block interface infos return early. All other kinds fall through to the validity check
        /// at the end and add one entry keyed by sourceIdent.RefId.
        /// </summary>
        public IDictionary<int, int> ReplaceLocalIdentWithGlobalIdentBasedOnIdentType(IIdent sourceIdent, int compileUnitRefIdForInstructionTemplateValue, IIllegalInterfaceAccessChecker illegalInterfaceAccessChecker)
        {
            if (sourceIdent == null)
            {
                throw new ArgumentNullException("sourceIdent");
            }

            if (compileUnitRefIdForInstructionTemplateValue < 0)
            {
                throw new ArgumentOutOfRangeException("compileUnitRefIdForInstructionTemplateValue");
            }

            if (illegalInterfaceAccessChecker == null)
            {
                throw new ArgumentNullException("illegalInterfaceAccessChecker");
            }

            IDictionary<int, int> identRefIdReplacements = new Dictionary<int, int>();

            IIdent tmpIdent = sourceIdent;
            if (illegalInterfaceAccessChecker.IsIllegalInterfaceAccess(sourceIdent))
            {
                // Do not create an InterfaceAccess, because this would be added to the ComProject as cross reference which would cause the UnsupportedVariable error
                IInterfaceAccess newFakeInterfaceAccessIdent = TargetIdentManager.IdentFactory.CreateInterfaceAccess(null, 0, OperandWidth.Byte, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.Unknown);
                identRefIdReplacements[sourceIdent.RefId] = newFakeInterfaceAccessIdent.RefId;
                return identRefIdReplacements;
            }

            if (sourceIdent is ILabel)
            {
                // Labels map to 0, so no target ident is created for them.
                identRefIdReplacements[sourceIdent.RefId] = 0;
                return identRefIdReplacements;
            }

            if (sourceIdent is IInstruction)
            {
                // create new ident from a LibraryObjectId string
                string instructionNameString = string.Format("GUID:{0}", ((IInstruction)sourceIdent).LibraryObjectId);
                // The new ident is created by name from the library object id, in the source
                // ident's scope. Its template data is then copied location by location.
                tmpIdent = TargetIdentManager.IdentFactory.CreateIdent(null, instructionNameString, tmpIdent.Scope, AccessModifier.Default);

                // Get TemplateValues from source Instruction and set them at the new IInstruction
                foreach (var loc in sourceIdent.Locations)
                {
                    // Each location is found by its net id and UId; when TemplateValueHandler is
                    // missing, null template values are passed on.
                    IInstructionUsage instUsage = ((IInstruction)sourceIdent).GetInstructionUsageForLocation(loc.NetId, loc.UId);
                    IList<TemplateValue> tmpValue = instUsage.TemplateValueHandler?.GetTemplateValues();
                    string tmpCompilerSel = instUsage.PrivateCompilerSelector.GetPrivateCompilerSelector();
                    IInstruction newInstruction = (IInstruction)tmpIdent;
                    // This skip happens only when the factory returned null; a non-null ident that
                    // is not an IInstruction fails at the cast above.
                    if (newInstruction == null)
                    {
                        continue;
                    }

                    newInstruction.SetTemplateValueCompilerSelectorAndImplementation(compileUnitRefIdForInstructionTemplateValue, loc.UId, tmpValue, tmpCompilerSel, true, false);
                }
            }
            else if (sourceIdent is IBlockInterfaceInfoInternal)
            {
                IBlockInterfaceInfoInternal blockInterfaceInfoIdent = sourceIdent as IBlockInterfaceInfoInternal;
                // This branch yields two entries: one for the type operand and one for the block
                // interface info itself, each pointing at its new target counterpart. It returns
                // before the validity check, so neither new ident is checked.
                IIdent typeOperandIdent = SourceIdentManager.Get(blockInterfaceInfoIdent.TypeOperandRefId);

                // Create a target TypeOperand
                IIdent newTypeIdent = TargetIdentManager.IdentFactory.CreateIdent(null, blockInterfaceInfoIdent.TypeOperand.Name, OperandScope.Global, AccessModifier.Default);
                identRefIdReplacements[typeOperandIdent.RefId] = newTypeIdent.RefId;

                IBlockInterfaceInfo newBlockInterfaceInfo = TargetIdentManager.IdentFactory.CreateBlockInterfaceInfo(null, newTypeIdent.RefId);
                identRefIdReplacements[blockInterfaceInfoIdent.RefId] = newBlockInterfaceInfo.RefId;

                return identRefIdReplacements;
            }
            else if (sourceIdent is IDBBlock)
            {
                tmpIdent = TargetIdentManager.IdentFactory.CreateIdent(null, sourceIdent.Name, sourceIdent.Scope, AccessModifier.Default);
            }
            else if (sourceIdent is IAddress)
            {
                // Addresses are rebuilt by parsing their display text with the parser, which
                // writes into the target manager.
                Parser.Operand(sourceIdent.Display(), out tmpIdent, out _, null);
            }
            else if (sourceIdent is IConstant)
            {
                IConstant constIdent = sourceIdent as IConstant;
                tmpIdent = TargetIdentManager.IdentFactory.CreateConstant(null, constIdent.AbsDispString, constIdent.ConstantValue, constIdent.FormatFlags);
            }
            else if (sourceIdent is IGlobalAccess)
            {
                IGlobalAccess globalAccessIdent = sourceIdent as IGlobalAccess;
                var storagePath = (sourceIdent as IWelratorStorageInternal)?.GetStructurePath();
                // Without a structure path, the access is recreated from its DB number, absolute
                // offset, width and area. With a path, its index idents are first mapped to target
                // RefIds.
                if (storagePath == null || storagePath.Length == 0)
                {
                    tmpIdent = TargetIdentManager.IdentFactory.CreateGlobalAccess(globalAccessIdent.DBNumber, globalAccessIdent.AbsOffset, globalAccessIdent.Width, globalAccessIdent.AccessedArea);
                }
                else
                {
                    storagePath = ReplaceStructurePathIndicesWithGlobalIdents(storagePath, compileUnitRefIdForInstructionTemplateValue, illegalInterfaceAccessChecker);
                    tmpIdent = TargetIdentManager.IdentFactory.CreateStorageFromStructurePath(null, storagePath, sourceIdent.Scope, globalAccessIdent.AccessModifier);
                }
            }
            else if (sourceIdent is ISimpleAccess)
            {
                ISimpleAccess simpleAccessIdent = sourceIdent as ISimpleAccess;
                var storagePath = (sourceIdent as IWelratorStorageInternal)?.GetStructurePath();
                // A simple access without a path becomes a one-element path of its own name with
                // no indices and no dereference, so the index pass below leaves it unchanged.
                if (storagePath == null || storagePath.Length == 0)
                {
                    storagePath = new Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[1] { new Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement(sourceIdent.Name, null, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.DerefFlags.NoDeref) };
                }

                storagePath = ReplaceStructurePathIndicesWithGlobalIdents(storagePath, compileUnitRefIdForInstructionTemplateValue, illegalInterfaceAccessChecker);

                // Unlike the other path-based calls, this one passes the simple access modifier in
                // the position where the others pass the scope.
                tmpIdent = TargetIdentManager.IdentFactory.CreateStorageFromStructurePath(null, storagePath, simpleAccessIdent.SimAccModifier, simpleAccessIdent.AccessModifier);
            }
            else if (sourceIdent is IIndirectDBAccess)
            {
                // Indirect DB accesses are not rebuilt; a one-byte interface access at offset 1
                // with unknown area takes their place.
                tmpIdent = TargetIdentManager.IdentFactory.CreateInterfaceAccess(null, 1, OperandWidth.Byte, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.Unknown);
            }
            else if (sourceIdent is IInterfaceAccess)
            {
                IWelratorStorageInternal interfaceAccess = sourceIdent as IWelratorStorageInternal;

                var instancePath = interfaceAccess.GetStructurePath();

                // Reading InstanceInfo[0] requires the instance list to hold at least one element.
                // Example: two instance elements and a three-element access path give a
                // five-element path, with the instance elements at 0 and 1 and the access path at
                // 2 to 4.
                if (!string.IsNullOrEmpty(InstanceInfo[0].Element))
                {
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] tmpPath = new Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[instancePath.Length + InstanceInfo.Count];
                    InstanceInfo.CopyTo(tmpPath, 0);
                    // The instance indices are copied, so the remapping below leaves InstanceInfo
                    // with source RefIds for later and nested calls.
                    for (int k = 0; k < InstanceInfo.Count; k++)
                    {
                        tmpPath[k].Indices = tmpPath[k].Indices?.ToArray();
                    }
                    instancePath.CopyTo(tmpPath, InstanceInfo.Count);
                    instancePath = tmpPath;
                }

                instancePath = ReplaceStructurePathIndicesWithGlobalIdents(instancePath, compileUnitRefIdForInstructionTemplateValue, illegalInterfaceAccessChecker);
                // The combined path, whose indices are now target RefIds, is created as a global
                // ident with the source access modifier.
                tmpIdent = TargetIdentManager.IdentFactory.CreateIdent(null, instancePath, OperandScope.Global, interfaceAccess.AccessModifier);
            }
            else
            {
                // Everything else that might yet hit this code path: treat as global variable
                Parser.Operand(sourceIdent.Display(), out tmpIdent, out _, null);
            }

            // A null result, or one that reports itself invalid, is replaced by the same one-byte
            // placeholder used for indirect DB accesses.
            IIdentInternal tmpIdentInternal = tmpIdent as IIdentInternal;
            if (tmpIdentInternal == null || !tmpIdentInternal.IsValid())
            {
                tmpIdent = TargetIdentManager.IdentFactory.CreateInterfaceAccess(null, 1, OperandWidth.Byte, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.Unknown);
            }

            identRefIdReplacements[sourceIdent.RefId] = tmpIdent.RefId;
            return identRefIdReplacements;
        }

        /// <summary>
        /// Rewrites each non-negative index in the path in place, from a source RefId to its target
        /// RefId, and returns the same array, so the caller's array is changed too.
        /// </summary>
        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] ReplaceStructurePathIndicesWithGlobalIdents(Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] pathElements, int compileUnitRefIdForInstructionTemplateValue, IIllegalInterfaceAccessChecker illegalInterfaceAccessChecker)
        {
            if (pathElements == null)
            {
                throw new ArgumentNullException("pathElements");
            }

            if (compileUnitRefIdForInstructionTemplateValue < 0)
            {
                throw new ArgumentOutOfRangeException("compileUnitRefIdForInstructionTemplateValue");
            }

            if (illegalInterfaceAccessChecker == null)
            {
                throw new ArgumentNullException("illegalInterfaceAccessChecker");
            }

            for (int p = 0; p < pathElements.Length; p++)
            {
                var pathElem = pathElements[p];
                if (pathElem.Indices == null || pathElem.Indices.Length == 0)
                {
                    continue;
                }

                for (int i = 0; i < pathElem.Indices.Length; i++)
                {
                    int oldIndexRefId;

                    oldIndexRefId = pathElem.Indices[i];
                    // Negative index values are left as they are and are not looked up.
                    if (oldIndexRefId < 0)
                    {
                        continue;
                    }

                    IIdent oldIndexIdent = SourceIdentManager.Get(oldIndexRefId);
                    // Each index ident goes through the full per-ident mapping, so nested paths
                    // recurse. Only the entry for the index ident itself is used; other entries
                    // from that call, such as a type operand, are dropped.
                    IDictionary<int, int> indexReplacements = ReplaceLocalIdentWithGlobalIdentBasedOnIdentType(oldIndexIdent, compileUnitRefIdForInstructionTemplateValue, illegalInterfaceAccessChecker);

                    pathElements[p].Indices[i] = indexReplacements[oldIndexIdent.RefId]; // index will be changed in place
                }
            }

            return pathElements;
        }
    }
}
