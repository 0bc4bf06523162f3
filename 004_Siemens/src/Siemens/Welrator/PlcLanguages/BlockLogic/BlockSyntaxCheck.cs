/*
 * Decides whether a code block, library type or library master copy may be called from the block
 * under check, and creates the ident for such a call. InsertCall first runs CanInsertAsCall. It
 * then replaces a code block with the object it is derived from and copies library objects into
 * the project. Last, it asks IdentManager's factory for an instruction or type-operand ident
 * placed at the network's compile-unit RefID (or -1) and the token UId. The validity checks
 * compare the callee with IECPLObject, the calling block, and with the compile unit carried in
 * identification.DataTag. The explicit IBlockSyntaxCheckInternal members forward to inherited
 * members.
 */
using System;
using System.Linq;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    // IBlockSyntaxCheckInternal stands in 005's PlcLanguages/BlockLogic/IBlockSyntaxCheckInternal.cs,
    // which holds all of its members and GetTypesForVariantCompare besides.

    /// <summary>
    /// Syntax check of a block, including the insertion of calls to other blocks.
    /// </summary>
    public class BlockSyntaxCheck : SyntaxCheck, IBlockSyntaxCheckInternal, IBlockSyntaxCheck
    {
        /// <summary>
        /// Gets the block interface info for the given reference id.
        /// </summary>
        /// <param name="refId">Reference id of the ident</param>
        /// <returns>The block interface info or null</returns>
        public IBlockInterfaceInfo GetBlockInterfaceInfo(int refId)
        {
            // The "as" cast yields null when the ident found is not a block interface info, so
            // callers must check the result.
            return IdentManager.Get(refId) as IBlockInterfaceInfo;
        }

        /// <summary>
        /// Creates a block interface info for the given type reference id.
        /// </summary>
        /// <param name="refId">Reference id of the type</param>
        /// <param name="uId">UId of the token, must not be 0</param>
        /// <param name="identification">Identification of the network</param>
        /// <returns>Reference id of the created block interface info, 0 if none was created</returns>
        public int GetBlockInterfaceRefIdFromTypeRefId(int refId, int uId, IIdentification identification)
        {
            // A zero UId is rejected before any ident work, so no ident is ever created without a
            // token location.
            if (uId == 0)
            {
                throw new ArgumentException("The specifeid UId must not be 0.", "uId");
            }
            // Unlike InsertCall, a null identification is allowed here; the location then gets
            // NetId -1.
            ICompileUnit compileUnit = identification != null ? (ICompileUnit)identification.DataTag : null;
            // The location is marked Hidden and carries no access kind, unlike the Call location
            // built in InsertCall.
            CrossRefLocation location = new CrossRefLocation
            {
                NetId = compileUnit != null ? compileUnit.RefID : -1,
                UId = uId,
                Hidden = true
            };
            IBlockInterfaceInfo blockInterfaceInfo = IdentManager.IdentFactory.CreateBlockInterfaceInfo(location, refId);
            // A null result from the factory is reported as 0, the value callers read as "nothing
            // created".
            if (blockInterfaceInfo == null)
            {
                return 0;
            }
            return blockInterfaceInfo.RefId;
        }

        /// <summary>
        /// Checks whether the given object can be inserted as a call.
        /// </summary>
        /// <param name="coreObject">Object to be called</param>
        /// <param name="identification">Identification of the network</param>
        /// <returns>True if the object can be called in the current context</returns>
        public bool CanInsertAsCall(ICoreObject coreObject, IIdentification identification)
        {
            // A null identification throws even when coreObject is null, so the argument check
            // comes before the "not callable" result.
            if (identification == null)
            {
                throw new ArgumentNullException("identification");
            }
            // Null or deleted objects are never callable and fall through to false.
            if (coreObject != null && !coreObject.IsDeleted)
            {
                // Library types and master copies are judged only by the library-type rules, never
                // by the code-block rules below.
                if (coreObject.IsTypeOf(typeof(LibraryTypeData)) || coreObject.IsTypeOf(typeof(LibraryMasterCopyData)))
                {
                    return IsLibraryTypeValidCallInCurrentContext(coreObject);
                }
                // For an enabled library type or version, a visible part that is a code block
                // decides the result. Otherwise control falls through to the code-block check on
                // the object itself.
                if (IecplLibraryTypeHelper.EnabledTypeOrVersionCoreObjectType(coreObject))
                {
                    ICoreObject visiblePart = IecplLibraryTypeHelper.GetVisiblePartFromCoreObjectInLibrary(coreObject, false);
                    if (visiblePart != null && visiblePart.IsTypeOf(typeof(CodeBlockData)))
                    {
                        IIECPLObject visibleBlock = IecplUtilities.GetIECPLObject(visiblePart);
                        return visibleBlock != null && IsCodeBlockValidCallInCurrentContext(visibleBlock, identification);
                    }
                }
                if (coreObject.IsTypeOf(typeof(CodeBlockData)))
                {
                    IIECPLObject block = IecplUtilities.GetIECPLObject(coreObject);
                    return block != null && IsCodeBlockValidCallInCurrentContext(block, identification);
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts a call of the given object.
        /// </summary>
        /// <param name="coreObject">Object to be called</param>
        /// <param name="uId">UId of the call token</param>
        /// <param name="identification">Identification of the network</param>
        /// <param name="messageCell">Messages of the insertion</param>
        /// <param name="instanceName">Name of the instance</param>
        /// <param name="local">Whether the instance is local</param>
        /// <returns>Reference id of the created ident, 0 if none was created</returns>
        public int InsertCall(ICoreObject coreObject, int uId, IIdentification identification, out IMessageCell messageCell, out string instanceName, out bool local)
        {
            if (identification == null)
            {
                throw new ArgumentNullException("identification");
            }
            // The out values are assigned before the first return so that every path, the early
            // ones included, leaves them defined.
            instanceName = string.Empty;
            local = false;
            messageCell = null;
            if (coreObject == null)
            {
                return 0;
            }
            if (!CanInsertAsCall(coreObject, identification))
            {
                return 0;
            }

            // The derived-from swap happens after CanInsertAsCall, so validity was judged on the
            // object passed in, while the ident is built for the object it derives from.
            if (coreObject.IsTypeOf(typeof(CodeBlockData)))
            {
                ICoreObject derivedFrom = coreObject.GetLinkedObject(SWObjectData.IsDerivedFrom);
                if (derivedFrom != null)
                {
                    coreObject = derivedFrom;
                }
            }
            ICoreObject callee = coreObject;
            // A library object cannot be referenced directly, so it is first copied into the
            // project and the copy becomes the callee.
            if (IecplUtilities.IsInsideLibaryEnvironment(coreObject))
            {
                ICoreObject target = IECPLObject.ControllerTarget;
                VELVOTROLibraryService libraryService = WorkingContextExtensionFacade.Instance.GetCommonService<VELVOTROLibraryService>(WorkingContext);
                if (coreObject.IsTypeOf(IECPLLibraryTypeData.FullName))
                {
                    ICoreTypeObjectAttributes typeAttributes = coreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                    // The library type is looked up by its version id with a "VGUID:" prefix and
                    // copied into the controller target's types namespace.
                    callee = libraryService.FindAndCopyLibraryType("VGUID:" + typeAttributes.VersionId.ToString(), target, LibraryElementNamespace.Types, false);
                }
                else
                {
                    ISplSwUnitManager unitManager = (ISplSwUnitManager)IECPLObject.PLC.UnitManager;
                    if (unitManager != null)
                    {
                        // Other library objects are copied into the unit containing this block
                        // when a unit manager exists; otherwise they go to the controller target.
                        target = ((IBusinessLogicObject)unitManager.GetContainingUnit(CoreObject)).CoreObject;
                    }
                    callee = libraryService.CopyCustomerLibraryObjectToProject(coreObject, target, false);
                    // A copy that comes back deleted is treated as a failed copy, which leads to a
                    // 0 result.
                    if (callee != null && callee.IsDeleted)
                    {
                        callee = null;
                    }
                }
            }

            // A DataTag that is not an ICompileUnit makes this cast throw; a null DataTag gives
            // NetId -1.
            ICompileUnit compileUnit = (ICompileUnit)identification.DataTag;
            CrossRefLocation location = new CrossRefLocation();
            location.AccessKind = CrossRefAccessKind.Call;
            location.NetId = compileUnit != null ? compileUnit.RefID : -1;
            location.UId = uId;
            if (callee != null)
            {
                IIdent ident;
                // Instructions and instruction proxies get an instruction ident; every other
                // callee gets a type-operand ident.
                if (callee.IsTypeOf(typeof(IECPLInstructionData)) || callee.IsTypeOf(typeof(IECPLInstructionProxyData)))
                {
                    ident = IdentManager.IdentFactory.CreateInstruction(location, callee);
                }
                else
                {
                    ident = IdentManager.IdentFactory.CreateTypeOperand(location, callee);
                }
                if (ident != null)
                {
                    return ident.RefId;
                }
            }
            // Reached when the library copy failed or the factory returned null.
            return 0;
        }

        /// <summary>
        /// Callers already rejected a null identification, so only the callee is checked here.
        /// </summary>
        private static bool IsCodeBlockValidCallInCurrentContext(IIECPLObject callee, IIdentification identification)
        {
            if (callee == null)
            {
                throw new ArgumentNullException("callee");
            }
            ICompileUnit compileUnit = (ICompileUnit)identification.DataTag;
            // Without a compile unit and its parent block there is no caller to compare with, so
            // the call is refused.
            if (compileUnit != null && compileUnit.Parent != null)
            {
                VELVOTROInfo calleePlc = callee.PLC;
                VELVOTROInfo callerPlc = ((ITargetInfoProvider)compileUnit.Parent).PLC;
                ICoreObject calleeCoreObject = ((IBusinessLogicObject)callee).CoreObject;
                bool isInLibrary = IecplUtilities.IsInsideLibaryEnvironment(calleeCoreObject);
                if (isInLibrary)
                {
                    // A library callee whose name equals the calling block's name is refused. The
                    // comparison is ordinal and case-sensitive.
                    if (string.Equals(callee.Name, ((IIECPLObject)compileUnit.Parent).Name))
                    {
                        return false;
                    }
                    ICoreObject derivedFrom = calleeCoreObject.GetLinkedObject(CodeBlockData.IsDerivedFrom);
                    // A library block derived from an instruction proxy is callable only if the
                    // caller PLC's library holds the proxy's interface version.
                    if (derivedFrom != null && derivedFrom.IsTypeOf(IECPLInstructionProxyData.FullName))
                    {
                        IGenericInterfaceData interfaceData = derivedFrom.GetAttributeSet<IGenericInterfaceData>();
                        if (callerPlc.PlcLibrary.LookupInLibrary(new PlcLibElementVersionId(interfaceData.Version), (LookupContext)null) == null)
                        {
                            return false;
                        }
                    }
                }
                // Outside the library, the callee must belong to the same PLC as the caller; a
                // block of another PLC gives false.
                if (isInLibrary || calleePlc == callerPlc)
                {
                    BlockClass blockClass = callee.Blocktype;
                    // Blocks of undefined class and organization blocks (OB) cannot be called.
                    if (blockClass == BlockClass.Undef || blockClass == BlockClass.OB)
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides validity for library objects against the PLC of the calling block.
        /// </summary>
        private bool IsLibraryTypeValidCallInCurrentContext(ICoreObject calleeCoreObject)
        {
            VELVOTROInfo plc = IECPLObject.PLC;
            if (calleeCoreObject.IsTypeOf(typeof(IECPLInstructionData)))
            {
                // Instructions are matched by PLC family, derived from the controller target of
                // the calling block's PLC.
                string targetFamily = LCSDefines.GetLibraryPLCFamily(plc.ControllerTarget);
                return IsInstructionValidCallInCurrentContext(calleeCoreObject, targetFamily);
            }
            // Library types are matched by target group; an object that is neither an instruction
            // nor an IECPL library type gives false.
            return calleeCoreObject.IsTypeOf(typeof(IECPLLibraryTypeData)) && IsIecplLibraryTypeValidCallInCurrentContext(calleeCoreObject, plc.IsClassicPLC);
        }

        private bool IsInstructionValidCallInCurrentContext(ICoreObject calleeCoreObject, string targetFamily)
        {
            // Built-in instructions are never inserted as calls this way.
            if (PLCLibraryUtilities.IsBuiltIn(calleeCoreObject))
            {
                return false;
            }
            // The instance requirement is checked against the calling block's type before the
            // target scan is done.
            return !SyntaxCheck.IsInstanceRequiredAndCanNotBeCreated(calleeCoreObject, IECPLObject.Blocktype) && HasInstructionImplementationForTarget(calleeCoreObject, targetFamily);
        }

        private static bool IsIecplLibraryTypeValidCallInCurrentContext(ICoreObject calleeCoreObject, bool isClassic)
        {
            // Deleted visible parts are excluded, and the using block disposes the linked-object
            // collection even on an early return.
            using (ICoreObjectCollection visibleParts = calleeCoreObject.GetLinkedObjects(LibraryTypeData.VisibleParts, GetLinkedObjectsFlags.ExcludeDeleted))
            {
                TargetGroup targetGroup = isClassic ? TargetGroup.Classic : TargetGroup.Plus;
                foreach (ICoreObject visiblePart in visibleParts)
                {
                    // User types and function-block templates are skipped because their target
                    // group does not decide callability. The first remaining part whose group
                    // matches returns true.
                    if (!visiblePart.IsTypeOf(typeof(UserTypeData)) && !visiblePart.IsTypeOf(typeof(FunctionBlockTemplateData)))
                    {
                        IGeneralBlockSourceData sourceData = visiblePart.GetAttributeSet<IGeneralBlockSourceData>(false);
                        if (sourceData != null && sourceData.TargetGroup == targetGroup)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        private static bool HasInstructionImplementationForTarget(ICoreObject calleeCoreObject, string targetFamily)
        {
            // Only instructions carry the PLCArray read below, so any other object is rejected
            // with an exception.
            if (!calleeCoreObject.IsTypeOf(typeof(IECPLInstructionData)))
            {
                throw new ArgumentException("Provided CoreObject must be of type Siemens.Simatic.Lang.Model.Blocks.IECPLInstructionData.", "calleeCoreObject");
            }
            IGenericInterfaceData interfaceData = calleeCoreObject.GetAttributeSet<IGenericInterfaceData>();
            // An empty PLCArray means no target is listed, and the result is false.
            if (interfaceData.PLCArray.Length != 0)
            {
                using (XmlTextReader reader = interfaceData.PLCArray.GetXmlReader())
                {
                    while (reader.Read())
                    {
                        // Every Target element's Name attribute is scanned. For example,
                        // Name="FamA, FamB" with targetFamily "famb" matches on the trimmed,
                        // case-insensitive comparison of "FamB".
                        if (reader.NodeType == XmlNodeType.Element && string.Equals(reader.Name, "Target", StringComparison.InvariantCultureIgnoreCase) && reader.MoveToAttribute("Name"))
                        {
                            foreach (string family in reader.Value.Split(','))
                            {
                                if (string.Equals(family.Trim(), targetFamily, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        ICoreObject IBlockSyntaxCheckInternal.CoreObject
        {
            get
            {
                return CoreObject;
            }
        }

        IIECPLObject IBlockSyntaxCheckInternal.IECPLObject
        {
            get
            {
                return IECPLObject;
            }
        }

        System.Drawing.CharacterRange IBlockSyntaxCheckInternal.VariableIndexHighlight(string inputText, string findText, System.Collections.Generic.IList<System.Drawing.CharacterRange> highlightList)
        {
            // A null list passes through as null; otherwise it is copied into a List for the
            // inherited method.
            return VariableIndexHighlight(inputText, findText, highlightList != null ? highlightList.ToList() : null);
        }

        bool IBlockSyntaxCheckInternal.FindHelpId(System.Collections.Generic.IList<ErrorInfo> errorInfoList, BlockLogicError feedbackNumber)
        {
            // Same null-preserving conversion to List as in VariableIndexHighlight.
            return FindHelpId(errorInfoList != null ? errorInfoList.ToList() : null, feedbackNumber);
        }

        bool IBlockSyntaxCheckInternal.IsTypeOnCPUSupported(string type)
        {
            return IsTypeOnCPUSupported(type);
        }

        IParserInternal IBlockSyntaxCheckInternal.GetParser(ICompileUnit compileUnit, Siemens.Automation.DomainModel.Mnemonic mnemonic, PLInterface.IUIdProvider uidProvider)
        {
            return GetParser(compileUnit, mnemonic, uidProvider);
        }
    }
}
