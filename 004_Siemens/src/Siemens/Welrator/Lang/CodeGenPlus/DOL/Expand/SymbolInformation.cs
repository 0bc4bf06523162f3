/*
 * Builds the symbol information written for one block call: the callee's name, one node for the
 * called instance and one node per actual parameter, and reference entries that point into each
 * node's symbol text. FillSymbolInformation is the entry point. It writes the callee name, then
 * has the instance helper and then the parameter helper append nodes to one shared list in that
 * order, and finally hands the list to the ISymbolInformationSink. It describes the written node
 * area with a VARef in the TEMP register area. Reference entries are found by searching each
 * displayed symbol string from left to right for "#"-prefixed or quoted parameter names, recursing
 * into the index expressions of variable-indexed accesses. All output goes through the sink, and
 * nothing is written when no sink is given.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Siemens.Automation.DomainModel;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

using Siemens.Welrator.Lang.BlockInterface.DOLInternal;

using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Info;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;

using Siemens.Welrator.Lang.PlusExpandDebugInfo;

using Siemens.Welrator.Lang.Errors.DOLInternal;

using Siemens.Welrator.PlcLanguages.BlockLogic;

using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;

using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.SymbolInformation;

using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

using Siemens.Welrator.PlcLanguages.PLInterface;
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand {
    /// <summary>
    /// Keeps the compile context, ident manager and sink given to the constructor; the methods
    /// below never change these fields, so all per-call results live in locals and in what is
    /// passed to the sink.
    /// </summary>
    internal class SymbolInformation {
        /// <summary>
        /// Put in place of native index identifiers in parameter names by
        /// ReplaceVirtualResourcesInVariableIndexedAccess, so the stored symbol text shows this
        /// marker instead of those identifiers.
        /// </summary>
        private const string unknownSymbol = "???";

        /// <summary>
        /// Supplies the current code block's type, used to skip parameter references in EP blocks,
        /// and logs each written symbol offset against the ident it names.
        /// </summary>
        private ICompileContext m_cctx;

        /// <summary>
        /// Resolves the callee's TypeOperandRefId into the type operand whose display text becomes
        /// the callee name.
        /// </summary>
        private IIdentManager m_identManager;

        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess SymbolInfoLink;

        /// <summary>
        /// Created only when the constructor's initSymbolInfoLink flag is set, otherwise it stays
        /// null.
        /// </summary>
        public SymbolInfoLinkData SymbolInfoLinkData;

        /// <summary>
        /// When null, FillSymbolInformation returns false at once; otherwise every name, symbol,
        /// node and reference of a call is written through this sink.
        /// </summary>
        public ISymbolInformationSink m_symbolInformationWriter;

        public SymbolInformation(ICompileContext cctx, IIdentManager identManager, bool initSymbolInfoLink, ISymbolInformationSink symbolInformationWriter) {
            m_cctx = cctx;
            m_identManager = identManager;
            m_symbolInformationWriter = symbolInformationWriter;

            // With the flag set, the caller offset starts at zero and the own-symbols offset is
            // placed after one SYM_TYPE-sized item as computed by TypeToBitsize.
            if (initSymbolInfoLink) {
                SymbolInfoLinkData = new SymbolInfoLinkData();
                SymbolInfoLinkData.OffsetCallerOffset = 0;
                // The casts to int and back to TypeClass leave the value SYM_TYPE unchanged; only
                // its TypeToBitsize result is stored.
                SymbolInfoLinkData.OffsetOwnSymbols = ((TypeClass)(((int)(TypeClass.SYM_TYPE))
                            )).TypeToBitsize();
            }
        }

        /// <summary>
        /// Both out values are zeroed first, so they stay 0 when false is returned. A nonzero
        /// symbolInfoPathValue turns on the reference entries, and either nonzero request or path
        /// value turns on the logging of written symbols in the compile context.
        /// </summary>
        public bool FillSymbolInformation(ICallInfo callInfo, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area mc7PlusArea, ushort blockNumber, bool isLittle, ushort symbolInfoReqValue, uint symbolInfoPathValue, out uint symbolInfoStructOffset, out uint symbolInfoLength) {
            symbolInfoStructOffset = 0;
            symbolInfoLength = 0;

            if (m_symbolInformationWriter == null) {
                return false;
            }

            // The callee's interface info is needed only for its type operand ref id, which gives
            // the callee's name and type class.
            IBlockInterfaceInfo calleeInfo = callInfo.BlockInterfaceInfo;

            //// generate the name of the callee
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand typeIdent = (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand)(m_identManager.Get(calleeInfo.TypeOperandRefId));
            // The type class decides later whether an instance name is looked up; only FBINS and
            // MIINS callees get one.
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass calleeType = typeIdent.Type.TypeClass;
            // The callee name is written before any symbol or node, so the sink receives it first
            // for every call.
            m_symbolInformationWriter.WriteCalleeName(typeIdent.Display());

            //// generate information for each Parameter, each branch of an array and for the callee itself...
            List<SymbolInformationNode> symbolInfoNodesList = new List<SymbolInformationNode>();

            // The instance node must be added first because the parameter nodes follow it in the
            // list, and the layout counts it as node zero.
            FillSymbolInformationForTheInstance(symbolInfoNodesList, callInfo, calleeType, symbolInfoReqValue, symbolInfoPathValue);
            // The out argument of the next call replaces this value with ParaNum + 1, which still
            // counts the instance node.
            uint outputsymbolInfoNodesCount = 1; // including the instance node
            // Appends one node per parameter in parameter order, including parameters with no
            // actual value, so the node count never depends on which parameters are supplied.
            FillSymbolInformationForTheParameters(symbolInfoNodesList, callInfo, symbolInfoReqValue, symbolInfoPathValue, out outputsymbolInfoNodesCount);

            // The sink returns the offset of the written node list, which becomes the VARef offset
            // in the temp area.
            uint symbolInfoNodeOffset = m_symbolInformationWriter.WriteSymbolInformationNode(symbolInfoNodesList);

            // The length is the node count times the per-node struct length; for example a call
            // with 3 parameters has 4 nodes, giving 4 × SymbolInformationStructLenCPUv3.
            uint symbolLength = Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.Constants.SymbolInformationStructLenCPUv3 * outputsymbolInfoNodesCount;
            // Area and DBNumber come from the caller's arguments, while the register is always
            // TEMP because the nodes are addressed in temp memory.
            VARef symbolInfoVARef = new VARef() {
                Area = (byte)mc7PlusArea,
                DBNumber = blockNumber,
                Length = symbolLength,
                Offset = symbolInfoNodeOffset, // offset in temp DB
                RID = (uint)RegisterID.TEMP
            };

            // Owner and block-number-match are both passed as 1 for every call; the returned value
            // is the offset of the resulting struct.
            symbolInfoStructOffset = m_symbolInformationWriter.WriteSymbolInformation(1 /* symbolInfoOwner */, 1 /* symbolInfoBlockNumMatch*/, symbolInfoVARef);
            // The reported length comes from the sink and not from symbolLength, which covers only
            // the node list.
            symbolInfoLength = m_symbolInformationWriter.GetSymbolInformationStructLength();

            return true;
        }

        /// <summary>
        /// fills the Symbol Information struct and the Added Symbol Information for the instance
        /// </summary>
        private void FillSymbolInformationForTheInstance(List<SymbolInformationNode> symbolInfoNodesList, Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass calleeType, ushort symbolInfoReqValue, uint symbolInfoPathValue) {
            // An empty name is kept for callees that are not FB or multi-instance calls, so the
            // instance node is still written with an empty symbol.
            string instanceName = "";
            uint instanceOffset = 0;
            bool instanceHasEntryPoint = false;
            // the Added Symbol Information starts always with 0
            uint symbolRefIndex = 0;
            // Stays null for other callee types, which also skips the logging step below.
            IIdent instanceIdent = null;
            List<SymbolInformationReference> referencesList = new List<SymbolInformationReference>();
            // Filled only by CreateInstanceReferenceBytes; when it is left empty, WriteSymbol
            // receives no referenced nodes.
            List<uint> referencedSymbolNodesList = new List<uint>();

            // for the instance (calleeType == elementary type and want symbol info: instance name is an empty string)
            if (calleeType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FBINS
                || calleeType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.MIINS) {
                // The instance DB is preferred; the callee cast to IMultInstAccess is tried next;
                // the plain callee is the last fallback.
                instanceIdent = callInfo.IDB;
                if (instanceIdent == null) {
                    instanceIdent = callInfo.Callee as IMultInstAccess;
                }
                // This fallback also covers a callee that is not an IMultInstAccess, as the cast
                // before it gives null then.
                if (instanceIdent == null) {
                    instanceIdent = callInfo.Callee;
                }
                // All three sources may be null, in which case the name stays empty and no
                // reference is attempted.
                if (instanceIdent != null) {
                    instanceName = instanceIdent.Display();
                    //// in order to generate the Added Symbol Information, we only need to look for in the callee
                    if (symbolInfoPathValue > 0 && instanceIdent is IInterfaceAccess) {
                        // Reference entries are built only with a nonzero path value and an
                        // interface access; the result marks whether the node gets a reference
                        // index.
                        instanceHasEntryPoint = CreateInstanceReferenceBytes(referencesList, referencedSymbolNodesList, instanceIdent);
                    }
                }
            }

            // The symbol is written even when the name is empty, so every call has an instance
            // symbol offset.
            instanceOffset = m_symbolInformationWriter.WriteSymbol(instanceName, referencedSymbolNodesList);

            // Logging happens for either nonzero value, even when no reference entries were built.
            if (symbolInfoReqValue > 0 || symbolInfoPathValue > 0) {
                if (instanceIdent != null) {
                    // 5888180, 715544 and 1744510
                    this.m_cctx.LogNameBlockingIdent(instanceIdent, instanceOffset);
                }
            }

            SymbolInformationNode symbolInfoNode = null;
            symbolRefIndex = 0;
            // The instance node links to its references only when both the path value is set and
            // an entry point was created; otherwise all its reference fields are zero.
            if (symbolInfoPathValue != 0 & instanceHasEntryPoint == true) {
                symbolRefIndex = m_symbolInformationWriter.WriteSymbolInformationReference(referencesList, true, true);
                // The instance node uses a fixed count of 1, because CreateInstanceReferenceBytes
                // adds exactly one reference entry.
                symbolInfoNode = new SymbolInformationNode(instanceOffset, 1, symbolRefIndex, 0, 0);
            }
            else {
                symbolInfoNode = new SymbolInformationNode(instanceOffset, 0, 0, 0, 0);
            }
            // Adding to the shared list makes this node index 0 of the written node list.
            symbolInfoNodesList.Add(symbolInfoNode);
        }

        /// <summary>
        /// fills the Symbol Information struct and the Added Symbol Information for the parameter
        /// </summary>
        private void FillSymbolInformationForTheParameters(List<SymbolInformationNode> symbolInfoNodesList, Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo, ushort symbolInfoReqValue, uint symbolInfoPathValue, out uint outputsymbolInfoNodesCount) {
            // These locals are declared outside the loop, so each iteration resets the ones it
            // relies on.
            IIdent iterateObject = null;
            string iterateObjectName = "";
            uint iterateObjectOffset = 0;
            uint symbolRefIndex = 0;
            // Reset at the end of every iteration; without that, a parameter with no actual value
            // would take over the previous parameter's true value and write stale references.
            bool iterateObjectHasEntryPoint = false;
            // Starts at 1 for the instance node and grows by one per parameter, so it ends as
            // ParaNum + 1.
            uint iterateObjectReferencePointer = 1;
            // Collects the references of every parameter with an entry point, so they can also be
            // written once as a whole after the loop.
            List<SymbolInformationReference> allReferencesList = new List<SymbolInformationReference>();
            // Parameter indices are 1-based here; GetOrigSymbolIdent converts them to 0-based.
            for (int i = 1; i <= callInfo.ParaNum; i++) {
                // Fresh lists per parameter keep each node's referenced symbols separate from the
                // others.
                List<SymbolInformationReference> referencesList = new List<SymbolInformationReference>();
                List<uint> referencedSymbolNodesList = new List<uint>();

                // Clearing these means a parameter with no actual value gets an empty name and no
                // logging.
                iterateObject = null;
                iterateObjectName = "";

                // A null actual parameter still gets a node, with an empty symbol and no
                // references.
                IReference iterateObjectRef = callInfo.GetActPara(i);
                if (iterateObjectRef != null) {
                    // The ident recorded in the STL call info, when present, is used in place of
                    // the resolved operand.
                    IIdent origSymbolIdent = GetOrigSymbolIdent(callInfo, i);
                    if (origSymbolIdent != null) {
                        iterateObject = origSymbolIdent;
                    }
                    else {
                        iterateObject = iterateObjectRef.Operand;
                    }
                    // Idents with a non-negative ref id and constants are shown by their display
                    // text as it is.
                    if (iterateObject.RefId >= 0 || iterateObject is IConstant) {
                        iterateObjectName = iterateObject.Display();
                    }
                    else if (iterateObject is ISimaticStorage) {
                        ISimaticStorage storage = iterateObject as ISimaticStorage;
                        // Indirect DB accesses get a name only when they carry an IdPath;
                        // otherwise the name stays empty.
                        if (storage is IIndirectDBAccess) {
                            if (storage.IdPath != null) {
                                iterateObjectName = iterateObject.Display();
                            }
                        }
                        else {
                            // delete VR Block ID from access
                            iterateObjectName = iterateObject.Display();
                            // Native index identifiers in an indexed access are replaced by "???",
                            // so the stored name does not show them.
                            iterateObjectName = ReplaceVirtualResourcesInVariableIndexedAccess(iterateObject, iterateObjectName, unknownSymbol);
                        }
                    }

                    // References are searched only for idents with a ref id or for storages, and
                    // only with a nonzero path value.
                    if (symbolInfoPathValue > 0) {
                        if (iterateObject.RefId >= 0 || iterateObject is ISimaticStorage) {
                            // The out count is the number of references found in this parameter's
                            // name and becomes the node's reference count.
                            iterateObjectHasEntryPoint = CreateSymbolInfoReferenceBytes(referencesList, referencedSymbolNodesList, iterateObject, iterateObjectName, out symbolRefIndex);
                        }
                    }
                }

                // Written for every parameter, even an empty one, so each node has a symbol
                // offset.
                iterateObjectOffset = m_symbolInformationWriter.WriteSymbol(iterateObjectName, referencedSymbolNodesList);

                if (symbolInfoReqValue > 0 || symbolInfoPathValue > 0) {
                    // Unlike the instance, only idents with global scope are logged against their
                    // symbol offset.
                    if (iterateObject != null && iterateObject.Scope == OperandScope.GLOBAL) {
                        // 5888180, 715544 and 1744510
                        this.m_cctx.LogNameBlockingIdent(iterateObject, iterateObjectOffset);
                    }
                }

                SymbolInformationNode symbolInfoNode = null;
                // symbolRefIndex is read only when an entry point was found in this same
                // iteration, so a value left from an earlier parameter is never used.
                if (symbolInfoPathValue != 0 & iterateObjectHasEntryPoint == true) {
                    // The two flags differ from the instance call (true, true), and the returned
                    // index is stored as the node's third value.
                    uint allSymbolsIndex = m_symbolInformationWriter.WriteSymbolInformationReference(referencesList, true, false);
                    // For a parameter, the second value is the number of references and not a
                    // fixed 1 as for the instance.
                    symbolInfoNode = new SymbolInformationNode(iterateObjectOffset, symbolRefIndex, allSymbolsIndex, 0, 0);
                }
                else {
                    symbolInfoNode = new SymbolInformationNode(iterateObjectOffset, 0, 0, 0, 0);
                }
                symbolInfoNodesList.Add(symbolInfoNode);

                // Only parameters with references add to the combined list, so the final write is
                // skipped when no parameter had any.
                if (iterateObjectHasEntryPoint) {
                    allReferencesList.AddRange(referencesList);
                }
                iterateObjectHasEntryPoint = false;
                // Counts every parameter, whether or not it had an actual value.
                iterateObjectReferencePointer++;
            }
            if (allReferencesList.Count > 0) {
                // The combined references of all parameters are written once more, with the flags
                // reversed compared to the per-parameter writes.
                m_symbolInformationWriter.WriteSymbolInformationReference(allReferencesList, false, true);
            }

            // This hands back ParaNum + 1, the total node count including the instance node.
            outputsymbolInfoNodesCount = iterateObjectReferencePointer;
        }

        /// <summary>
        /// creates the Symbol Information for "instances" - that is called("the name of the FC")
        /// </summary>
        private bool CreateInstanceReferenceBytes(List<SymbolInformationReference> symbolInfoReferenceList, List<uint> referencedNodeList, IIdent access) {
            // Stays 0 for temp-section storages, which have no call parameter to refer to.
            uint referencedNode = 0;
            uint pointer = 1; // the "pointer" is the address of the "next referenced symbol" (but since we won't use it. we use a dummy symbol)
            // Stays 1 for temp storages; otherwise it becomes the length of the access's lexical
            // identifier text.
            uint referencedStringLength = 1;
            ISimaticStorage storage = access as ISimaticStorage;

            // if the callee is not an interface access then we have no Symbol Information
            if (!(storage is IInterfaceAccess)) {
                // Non-interface accesses get no reference entry, and the caller then treats the
                // instance as having no entry point.
                return false;
            }

            //for the input/output or out parameter we need the name and length of the first access (if the access is not dot-accessed)
            if (storage.Section != Section.SECTION_TEMP) {
                // Only the first base access object is used, which gives the call parameter index
                // of the root of a dotted access.
                IBaseAccessObject baseStorage = ((ISimaticStorage)access).BaseAccessObjects[0];
                IMember member = baseStorage.GetMember();
                referencedNode = (uint)member.GetCallParameterIndex();
                // The length is taken from the identifier string in international mnemonics, so it
                // does not depend on the mnemonic setting.
                referencedStringLength = (uint)StringUtilities.GetMnemonicDependentUtilities(Mnemonic.International).GetLexicalIdentString(access).Length;
            }

            // Exactly one reference is added, always with type -1 and pointer 1.
            symbolInfoReferenceList.Add(new SymbolInformationReference(-1 /* reference Type */, referencedNode /*reference node index*/, pointer /* Pointer */, referencedStringLength /* referencedStringLength */));
            referencedNodeList.Add(referencedNode);
            // Returns true for every interface access, including temp-section ones, which get node
            // 0 and length 1.
            return true;
        }

        /// <summary>
        /// creates the Symbol Information for the "dynamic part" - all the "boxes" in the chain
        /// Returns true, when a Symbol Info chain is generated - otherwise false.
        /// </summary>
        private bool CreateSymbolInfoReferenceBytes(List<SymbolInformationReference> symbolInfoReferenceList,
                                                    List<uint> referencedNodeList,
                                                    IIdent access,
                                                    string symbolString,
                                                    out uint numberOfInfoRefs) {
            uint referencedNode = 1; // in could be that we have a constant here, where we don't know the variable name
            int length = 0; // the actual length (in characters) of the searched string 
            int searchPos = 0; // the position of the search string (minus one) -1 if not found
            int searchFormalParameterStartPos = 0;
            // Kept for resolving the index ref ids in the variable-index pass below.
            IBaseIdentManager identMgr = access.IdentManager;
            numberOfInfoRefs = 0;

            // The root parameter reference is built only for non-temp interface parameters, and
            // never when the current code block is an EP block.
            if (PlusExpandUtilities.IsInterfaceNoTempParameter(access) && (m_cctx.CodeBlock.Blocktype != BlockClass.EP)) {
                IBaseAccessObject[] baseAccessObjects = ((ISimaticStorage)access).BaseAccessObjects;
                if (baseAccessObjects != null && baseAccessObjects.Length > 0) {
                    IBaseAccessObject rootObj = baseAccessObjects[0];
                    string baseStorageName = rootObj.Name;

                    // The first-level member gives the call parameter index of the top parameter,
                    // even for a nested member access.
                    IMember member = rootObj.GetMember().FirstLevelMember;

                    Section section = Section.SECTION_NOT_DEFINED;
                    Section originalSection = Section.SECTION_NOT_DEFINED;
                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass topStructType = PlusExpandUtilities.GetTopType(access as IInterfaceAccess);
                    // Inside a multi-instance or SFB instance, the section the member originally
                    // belonged to is used instead of the storage's own section, when it can be
                    // determined.
                    if ((topStructType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.MIINS)
                        || (topStructType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SFBINS)) {
                        if (PlusExpandUtilities.IsInsideMultiInstance(rootObj.GetMember(), out originalSection)) {
                            section = originalSection;
                            // we have a multi instance, we know which section it belongs to
                        }
                        else {
                            section = ((ISimaticStorage)access).Section;
                        }
                    }
                    else {
                        section = ((ISimaticStorage)access).Section;
                    }

                    // The search text must start with "#" because that is how parameter names
                    // appear in the displayed symbol string.
                    if (!(baseStorageName.StartsWith("#"))) {
                        baseStorageName = "#" + baseStorageName;
                    }

                    // A temp section yields node 0 and length 0, so any match found is recorded as
                    // a reference of zero length.
                    if (section == Section.SECTION_TEMP) {
                        referencedNode = 0; // no reference here, we cannot create a Symbol Information for this
                    }
                    else {
                        length = baseStorageName.Length; // add the string length of the parameter name
                        referencedNode = (uint) member.GetCallParameterIndex();
                    }

                    // Ordinal search from the current start position; for "#Motor.Speed" and root
                    // "Motor", "#Motor" is found at 0.
                    searchPos = symbolString.IndexOf(baseStorageName, searchFormalParameterStartPos, StringComparison.Ordinal);
                    if (searchPos == -1) {
                        // The fallback searches the quoted form, inserting a quote after "#" and
                        // one at the end, so "#Motor" becomes "#\"Motor\"" and its length grows by
                        // 2.
                        baseStorageName = baseStorageName.Insert(1, "\"");
                        baseStorageName = baseStorageName + "\"";

                        if (section == Section.SECTION_TEMP) {
                            length = 0; // no reference here, we cannot create a Symbol Information for this
                        }
                        else {
                            length = baseStorageName.Length; // add the string length of the parameter name
                        }
                        searchPos = symbolString.IndexOf(baseStorageName, searchFormalParameterStartPos, StringComparison.Ordinal);
                    }

                    // When neither form is found, no root reference is added and the index pass
                    // starts searching from position 0.
                    if (searchPos > -1) {
                        // Moving the start past the match keeps the later index searches from
                        // matching this same name again; in the example the next search starts at
                        // 6.
                        searchFormalParameterStartPos = searchPos + length;

                        referencedNodeList.Add(referencedNode /*reference node index*/);
                        // The pointer is 1-based, so a match at position 0 is stored as pointer 1
                        // with length 6.
                        symbolInfoReferenceList.Add(new SymbolInformationReference(-1 /* reference Type */,
                            referencedNode /*reference node index, i.e. parameter*/,
                            (uint)(searchPos + 1) /* Pointer */, (uint)length /* referencedStringLength */));
                        numberOfInfoRefs += 1;
                    }
                }
            }
            //for other parameters we extract all names and create references for it

            if (PlusExpandUtilities.IsInterfaceParameter(access)) {
                // Every interface parameter, not only non-temp ones, gets its variable index
                // expressions scanned.
                IBaseAccessObject[] baseAccessesObjects = (access as ISimaticStorage).BaseAccessObjects;
                if (baseAccessesObjects != null && baseAccessesObjects.Length > 0) {
                    foreach (IBaseAccessObject bao in baseAccessesObjects) {
                        // Only indexed storages whose base access object lists index ref ids are
                        // scanned, and each one continues from where the previous search stopped.
                        if ((access as ISimaticStorage).HasIndex == HasIndex.INDEXED && bao.RefIdIndices != null && bao.RefIdIndices.Length > 0) {
                            CreateVarIndexSymbolInfoRefBytes(symbolInfoReferenceList, referencedNodeList, identMgr, bao, symbolString, searchFormalParameterStartPos, out searchFormalParameterStartPos, numberOfInfoRefs, out numberOfInfoRefs);
                        }
                    }
                }
            }
            // An entry point exists only if at least one reference was found, whether by the root
            // search or by the index pass.
            return numberOfInfoRefs != 0;
        }

        /// <summary>
        /// Carries the search position and the reference count in and out, so references are found
        /// strictly from left to right across recursion levels.
        /// </summary>
        private void CreateVarIndexSymbolInfoRefBytes(List<SymbolInformationReference> symbolInfoReferenceList, List<uint> referencedNodeList,
            IBaseIdentManager identManager, IBaseAccessObject accessObject, string symbolString, int startSearchPos, out int outStartSearchPos, uint numberOfInfoRefs, out uint outNumberOfInfoRefs) {

            uint referencedNode = 1; // in could be that we have a constant here, where we don't know the variable name
            int length;
            int searchPos;

            // Setting the out values to the inputs first means they are returned unchanged when no
            // index name is found.
            outStartSearchPos = startSearchPos;
            outNumberOfInfoRefs = numberOfInfoRefs;

            // Each index ref id is resolved through the ident manager, and only interface input
            // parameters are searched for.
            foreach (int refIdIndex in accessObject.RefIdIndices) {
                IIdent refIdIndex_ident = identManager.Get(refIdIndex);
                if (PlusExpandUtilities.IsInterfaceInputParameter(refIdIndex_ident)) {

                    string baseStorageName = refIdIndex_ident.Display();

                    int i = 1; // number of base storages in storage (storage can either be an IDiscreteAccessObject or INotDiscreteAccessObject)
                    // Only the first base access object of an index parameter produces a
                    // reference; the later ones are visited only for their own nested indices.
                    foreach (IBaseAccessObject accessObj in ((ISimaticStorage)refIdIndex_ident).BaseAccessObjects) {
                        // for Parameter (which was generated by VarIdxAccess) extract the parameter name from refIdIndex and look for it in symbolstring
                        string accessSearchString = accessObj.Name;
                        // For a string such as "#arr[#idx]", the index "#idx" is searched from
                        // position 4, after "#arr", and is found at 5.
                        if (i == 1) {
                            IMember firstLevelMemberForVarIdxToSymbolInfo = accessObj.GetMember().FirstLevelMember;
                            // The first-level member gives the call parameter index of the index
                            // parameter itself.
                            referencedNode = (uint)firstLevelMemberForVarIdxToSymbolInfo.GetCallParameterIndex();

                            if (!(accessSearchString.StartsWith("#"))) {
                                accessSearchString = "#" + accessSearchString;
                            }

                            length = accessSearchString.Length;
                            // Starting at startSearchPos stops a name that occurs earlier in the
                            // string, such as the root array name, from being matched again.
                            searchPos = symbolString.IndexOf(accessSearchString, startSearchPos, StringComparison.Ordinal);
                            // As in the root search, the quoted form "#\"name\"" is tried when the
                            // plain "#" form is missing, and the length is updated to match.
                            if (searchPos == -1) {
                                accessSearchString = accessSearchString.Insert(1, "\"");
                                accessSearchString = accessSearchString + "\"";

                                length = accessSearchString.Length;
                                searchPos = symbolString.IndexOf(accessSearchString, startSearchPos, StringComparison.Ordinal);
                            }

                            // In the example, the match at 5 is stored as pointer 6 with length 4,
                            // and the search resumes at 9.
                            if (searchPos > -1) {
                                startSearchPos = searchPos + length;
                                outStartSearchPos = startSearchPos;
                                referencedNodeList.Add(referencedNode /*reference node index*/);
                                symbolInfoReferenceList.Add(new SymbolInformationReference(-1 /* reference Type */,
                                    referencedNode /*reference node index*/,
                                    (uint)(searchPos + 1) /* Pointer */, (uint)length /* referencedStringLength */));
                                numberOfInfoRefs++;
                                outNumberOfInfoRefs = numberOfInfoRefs;
                            }
                        }

                        // if the storage again contains array accesses then we have to use a recursive approach
                        if (((ISimaticStorage)refIdIndex_ident).HasIndex == HasIndex.INDEXED && accessObj.RefIdIndices != null && accessObj.RefIdIndices.Length > 0) {
                            // Nested index expressions are handled by recursing with the current
                            // position and count, and taking both back afterwards so the following
                            // indices continue after them.
                            CreateVarIndexSymbolInfoRefBytes(symbolInfoReferenceList, referencedNodeList, identManager, accessObj, symbolString, startSearchPos, out outStartSearchPos, numberOfInfoRefs, out outNumberOfInfoRefs);
                            startSearchPos = outStartSearchPos;
                            numberOfInfoRefs = outNumberOfInfoRefs;
                        }
                        i++;// for loop
                    }
                }
            }
        }

        /// <summary>
        /// sometimes we can get the "original access" from the STL Call Info, that can optimize the symbol information
        /// </summary>
        private IIdent GetOrigSymbolIdent(Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo, int parameterIndex) {
            // Only STL call infos carry the original symbol function information; for any other
            // call info this returns null.
            Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal stlCallInfo = callInfo as Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal;

            IIdent retVal = null;
            if (stlCallInfo != null) {
                ISymbolFunctionInformation origFunctionInfo = stlCallInfo.SymbolFunctionInformation;
                if (origFunctionInfo != null) {
                    // The 1-based parameter index is converted to the 0-based index used by the
                    // function information.
                    ISymbolParameterInformation origParamInfo = origFunctionInfo.GetParameter((int)(parameterIndex - 1));
                    if (origParamInfo != null) {
                        List<ISymbolIdentPosition> idents = origParamInfo.GetIdentPositions();
                        if (idents != null && idents.Count > 0) {
                            // The first non-null ident position decides the result, even when its
                            // ident is not an IIdent, in which case null is returned.
                            foreach (ISymbolIdentPosition identPosition in idents) {
                                if (identPosition != null) {
                                    retVal = identPosition.GetIdent() as IIdent;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // A null result makes the caller use the actual parameter's own operand.
            return retVal;
        }

        /// <summary>
        /// Returns the input string unchanged when it is null or empty, or when the access is not
        /// an indexed storage.
        /// </summary>
        private string ReplaceVirtualResourcesInVariableIndexedAccess(IIdent access, string tobeReplacedString, string replaceString) {
            string retVal = tobeReplacedString;
            if (!string.IsNullOrEmpty(tobeReplacedString) && (access is ISimaticStorage) && ((ISimaticStorage)access).HasIndex == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.HasIndex.INDEXED) {
                var identMgr = access.IdentManager;
                // Every base access object is scanned, so indices at any level of a dotted access
                // are replaced.
                foreach (var bam in ((ISimaticStorage)access).BaseAccessObjects) {
                    if ((bam.RefIdIndices != null) && (bam.RefIdIndices.Length > 0)) {
                        foreach (var i in bam.RefIdIndices) {
                            IIdent refIdIndex_ident = identMgr.Get(i);
                            // Only native idents are replaced; index idents of other kinds stay
                            // visible in the name.
                            INativeIdent nativeIdent = refIdIndex_ident as INativeIdent;
                            if (nativeIdent != null) {
                                // The replacement is returned from a lambda, so characters such as
                                // "$" in replaceString are taken literally. For example, index "i"
                                // turns "a[i].b" into "a[???].b" and leaves "ix" untouched.
                                string baseStorageName = nativeIdent.Display();
                                // Only whole occurrences of the name are replaced, not parts of
                                // longer names.
                                retVal = Regex.Replace(retVal, "(?<!\\w)" + Regex.Escape(baseStorageName) + "(?!\\w)", m => replaceString);
                            }
                        }
                    }
                }
            }
            return retVal;
        }
    }
}
