/*
 * Checks, and optionally repairs, the declared types of constants wired to pins in the FLD compile
 * units of a block. CheckFLDTypeOfConstants walks a block's compile unit collection while
 * registered with the ident manager, hands each non-empty FLD unit to a new CUCFLDTypeOfConstants,
 * and logs every ErrorInfoTypeOfConstant it gets back. CUCFLDTypeOfConstants loads the unit's
 * network and lets an update helper report each constant reference together with the formal type
 * of its pin. Those reports pass through a chain of conversion rules that decide which mismatches
 * count. In repair mode every reported reference is recorded and its constant is rewritten with
 * the formal type, and the network is written back to the compile unit.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.TypeOfConstant {
    /// <summary>
    /// Block-level driver: it decides whether a block is eligible at all and turns the per-unit
    /// error records into logger calls, while the per-unit work lives in CUCFLDTypeOfConstants.
    /// </summary>
    internal class CheckFLDTypeOfConstants {
        /// <summary>
        /// Registration mode passed to the ident manager for a check run; CUCFLDTypeOfConstants
        /// registers again per unit with the same mode.
        /// </summary>
        private const Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode CheckRegisterMode = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.EventingNotAffected;
        private readonly Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger.IFLDCheckAndRepairLogger m_ICheckAndRepairLogger;
        private readonly Siemens.Welrator.Lang.Toolbox.IActionContext m_CheckAndRepairContext;
        /// <summary>
        /// Both dependencies are mandatory; the logger receives one entry per error record and the
        /// context is forwarded unchanged to every CUCFLDTypeOfConstants so it can look up a cached
        /// network.
        /// </summary>
        public CheckFLDTypeOfConstants(Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger.IFLDCheckAndRepairLogger checkAndRepairLogger, Siemens.Welrator.Lang.Toolbox.IActionContext checkAndRepairContext) {
            if (checkAndRepairLogger == null) {
                throw new System.ArgumentNullException("checkAndRepairLogger");
            }
            if (checkAndRepairContext == null) {
                throw new System.ArgumentNullException("checkAndRepairContext");
            }
            m_ICheckAndRepairLogger = checkAndRepairLogger;
            m_CheckAndRepairContext = checkAndRepairContext;
        }
        /// <summary>
        /// Returns true when nothing was found or the block was skipped, and false when any FLD
        /// compile unit yields at least one error record; the loop still visits every unit, so all
        /// errors are logged. The repair flag both switches each unit into fixing mode and selects
        /// whether records are logged as repairs or as errors.
        /// </summary>
        public bool ExecuteCommentCheckRepair(Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnitCollection compileUnitCollection, bool repair) {
            if (compileUnitCollection == null) {
                throw new System.ArgumentNullException("compileUnitCollection");
            }
            bool result = true;
            // Blocks whose know-how protection is active, and blocks on a PLC that is not a plus
            // PLC, are skipped and count as consistent. The protection test runs first, so the PLC
            // lookup only happens for unprotected blocks.
            if (!IsClosedKHP(compileUnitCollection) && IsPlusPLC(compileUnitCollection)) {
                // The registration lasts as long as the cookie; disposing it at the end of the
                // using block ends the registration, also when a unit check throws.
                using (Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie cookie = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IBaseIdentManager)((Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)compileUnitCollection.Parent).IdentManager).Register(CheckRegisterMode)) {
                    // Type checks only run when the ident manager reports no ident problems; a
                    // null result from CheckIdents counts as empty, while any reported problem
                    // skips the whole block and leaves the result true.
                    if ((((Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal)cookie.IdentManager).CheckIdents()?.Count ?? 0) == 0) {
                        foreach (Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit in compileUnitCollection) {
                            System.Collections.Generic.IList<ErrorInfoTypeOfConstant> errorInfos;
                            // A unit contributes errors only if it has content, is programmed in
                            // FLD, its check reports failure and the returned list has entries;
                            // short-circuiting means the unit checker is only created for
                            // non-empty FLD units.
                            if (!compileUnit.IsEmpty && CheckLanguageAffected.IsFldProgrammingLanguage(compileUnit) && !new CUCFLDTypeOfConstants(compileUnit, m_CheckAndRepairContext).TryCheck(repair, out errorInfos) && errorInfos != null && errorInfos.Count > 0) {
                                result = false;
                                foreach (ErrorInfoTypeOfConstant errorInfo in errorInfos) {
                                    // Builds a key=value line such as "ReferenceUId=12,
                                    // ConstantRefId=7, ConstantName=..., ExpectedType=...,
                                    // TypeOfConstant=..."; a missing expected or actual type is
                                    // written as an empty value instead of throwing.
                                    string message = string.Format("{0}={1}, {2}={3}, {4}={5}, {6}={7}, {8}={9}",
                                        "ReferenceUId", errorInfo.ReferenceUId,
                                        "ConstantRefId", errorInfo.ConstantRefId,
                                        "ConstantName", errorInfo.ConstantName,
                                        "ExpectedType", errorInfo.ExpectedType != null ? errorInfo.ExpectedType.Name : string.Empty,
                                        "TypeOfConstant", errorInfo.TypeOfConstant != null ? errorInfo.TypeOfConstant.Name : string.Empty);
                                    // In repair mode the same record is logged as a repair,
                                    // because the unit has already rewritten the constant by the
                                    // time TryCheck returns.
                                    if (repair) {
                                        m_ICheckAndRepairLogger.LogCheckFLDTypeOfConstantsRepair(message, compileUnit, errorInfo.ReferenceUId);
                                    } else {
                                        m_ICheckAndRepairLogger.LogCheckFLDTypeOfConstantsError(message, compileUnit, errorInfo.ReferenceUId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// The direct cast means a parent that does not implement ITargetInfoProvider throws
        /// InvalidCastException rather than yielding false.
        /// </summary>
        private static bool IsPlusPLC(Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnitCollection compileUnitCollection) {
            return ((Siemens.Welrator.PlcLanguages.BlockLogic.ITargetInfoProvider)compileUnitCollection.Parent).PLC.IsPlusPLC;
        }
        /// <summary>
        /// True only when the block carries know-how protection and that protection is currently
        /// active; a protected block whose protection is not active is still checked.
        /// </summary>
        private static bool IsClosedKHP(Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnitCollection compileUnitCollection) {
            Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block = compileUnitCollection.Parent;
            return ((Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)block).IsKnowHowProtected && Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicExtension.IsKnowHowProtectionActive((Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)block, false);
        }
    }
    /// <summary>
    /// Checks one compile unit. It is created per unit and takes IdentInfo and
    /// IdentFactoryExtensions from the loaded network, so TryCheck must set them before any type
    /// helper runs, since the helpers dereference IdentInfo.
    /// </summary>
    internal class CUCFLDTypeOfConstants {
        private const Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode CheckRegisterMode = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.EventingNotAffected;
        /// <summary>
        /// Programming language handed to the Net constructor when no cached network is available.
        /// </summary>
        private const Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage DefaultProgrammingLanguage = (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)0;
        /// <summary>
        /// Type classes and the constant format are compared directly against values from the type
        /// system; UndefinedTypeClass serves as the fallback type whenever a constant or its type
        /// is missing.
        /// </summary>
        private const Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass CharTypeClass = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)3;
        private const Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass StringTypeClass = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)19;
        private const Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass WCharTypeClass = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)61;
        private const Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass WStringTypeClass = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)62;
        private const Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass UndefinedTypeClass = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
        private const Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format StringConstantFormat = (Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format)17;
        private readonly Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit m_CompileUnit;
        private readonly Siemens.Welrator.Lang.Toolbox.IActionContext m_CheckendRepairContext;
        public CUCFLDTypeOfConstants(Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit, Siemens.Welrator.Lang.Toolbox.IActionContext checkAndRepairContext) {
            if (compileUnit == null) {
                throw new System.ArgumentNullException("compileUnit");
            }
            if (checkAndRepairContext == null) {
                throw new System.ArgumentNullException("checkAndRepairContext");
            }
            m_CompileUnit = compileUnit;
            m_CheckendRepairContext = checkAndRepairContext;
        }
        /// <summary>
        /// Assigned by TryCheck from the network's dependencies before any check runs; until then
        /// it is null.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IIdentInfo IdentInfo { get; set; }
        private Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IIdentFactoryExtensions IdentFactoryExtensions { get; set; }
        /// <summary>
        /// A mismatch is tolerated only when the gate allows implicit conversion for this PLC kind
        /// and the implicit conversion table yields a converter from actual to formal; the
        /// converter lookup only runs when the gate permits conversion.
        /// </summary>
        private bool IsAllowedImplicitConvert(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass actualType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDGate formalGate) {
            bool isPlusPlc = ((Siemens.Welrator.PlcLanguages.BlockLogic.ITargetInfoProvider)m_CompileUnit.Parent).PLC.IsPlusPLC;
            if (Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.IdentInfoForSyntaxCheck.IsImplicitConversionOnGateAllowed(formalGate, isPlusPlc)
                && Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.ConvertHelperBase.GetPairConverter(actualType, formalType, Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables.ImplicitConvertTable.GetTable(), IdentInfo, IdentFactoryExtensions) != null) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true when no error records were produced, including when the network could not
        /// be loaded. errorInfos is always a new, non-null list, so callers can read its Count
        /// without a null check.
        /// </summary>
        public bool TryCheck(bool fix, out System.Collections.Generic.IList<ErrorInfoTypeOfConstant> errorInfos) {
            errorInfos = new System.Collections.Generic.List<ErrorInfoTypeOfConstant>();
            using (((Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IBaseIdentManager)((Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)m_CompileUnit.Parent).IdentManager).Register(CheckRegisterMode)) {
                Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNet net = null;
                // A network cached in the consistency check context is preferred; if the cache
                // exists but cannot supply the net, the unit stays unchecked rather than falling
                // back to a fresh load.
                Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network.IFLDCompileCacheForNetwork networkCache = FLDConsistencyCheckCacheContextExtender.GetConsistencyCheckNetworkCache(m_CheckendRepairContext, m_CompileUnit);
                if (networkCache != null) {
                    if (!networkCache.TryGetOrCreateNetAndReadXMLAndCopy(out net, null, null)) {
                        net = null;
                    }
                } else {
                    // Without a cache the net is built directly from the compile unit, with no
                    // feedback context or error logger, and is discarded if reading its XML
                    // reports an error.
                    net = new Net(m_CompileUnit, DefaultProgrammingLanguage, (Siemens.Automation.CommonServices.IFeedbackContext)null, (Siemens.Welrator.PlcLanguages.BlockLogic.IErrorLogger)null);
                    if (net.Serialization.TryReadXmlFromCompileUnit().Error) {
                        net = null;
                    }
                }
                if (net != null) {
                    // Both properties must be assigned before CheckConstantRequiresUpdate, because
                    // the conversion and type helpers read them.
                    IdentInfo = net.Dependency.IdentInfo;
                    IdentFactoryExtensions = net.Dependency.IdentFactoryExtensions;
                    CheckConstantRequiresUpdate(fix, errorInfos, net);
                    // The network is written back only in fix mode and only when something was
                    // recorded, so a check-only run or a clean unit never modifies the compile
                    // unit.
                    if (fix && errorInfos.Count > 0) {
                        net.Serialization.WriteXmlToCompileUnit(null);
                    }
                }
            }
            return errorInfos.Count == 0;
        }
        /// <summary>
        /// Runs the update helper over all parts of the net with a callback and appends records to
        /// the caller's list rather than replacing it.
        /// </summary>
        private void CheckConstantRequiresUpdate(bool fix, System.Collections.Generic.IList<ErrorInfoTypeOfConstant> errorInfosInner, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNet net) {
            if (errorInfosInner == null) {
                throw new System.ArgumentNullException("errorInfosInner");
            }
            if (net == null) {
                throw new System.ArgumentNullException("net");
            }
            Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface.IFLDUpdateOperandTypeOfConstants constantsUpdate = Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType.UpdateOperandTypeOfConstantsHelper.Create(net);
            bool elementChanged;
            // The callback receives each reference with its cross reference location and the
            // formal type of its pin; both out flags default to false, so in check mode the helper
            // is told nothing changed and not to continue with another pin type.
            constantsUpdate.UpdateOperandTypeOfConstants(net.Parts.Values, new Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType.HandleConstantUpdateToCorrectType(
                (Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference reference, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation currentXRefLocation, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType, out bool continueWithNextPinType, out bool elementChangedInner) => {
                    continueWithNextPinType = false;
                    elementChangedInner = false;
                    // In fix mode every reference the helper reports is recorded and repaired,
                    // whereas in check mode only mismatches that pass IsRelevantTypeError are
                    // recorded.
                    if (fix || IsRelevantTypeError(formalType, reference)) {
                        // Missing parts fall back to defaults: a null reference gives UId 0, a
                        // missing ident gives RefId 0 and an empty name, and a missing operand
                        // type becomes the undefined type.
                        ErrorInfoTypeOfConstant errorInfo = new ErrorInfoTypeOfConstant {
                            ReferenceUId = reference != null ? reference.UId : 0,
                            ConstantRefId = reference?.Ident?.RefId ?? 0,
                            ExpectedType = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.ToOperandSoftwareType(formalType, false),
                            TypeOfConstant = reference?.Operand?.Type ?? Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.ToOperandSoftwareType(UndefinedTypeClass, false),
                            ConstantName = reference?.Ident?.Display() ?? string.Empty
                        };
                        errorInfosInner.Add(errorInfo);
                    }
                    // Repair replaces the constant by one of the formal type, parsing its value
                    // string again, and passes the helper's out flags back through the callback.
                    if (fix) {
                        constantsUpdate.CreateConstantWithCorrectTypeReparseValueString(reference, currentXRefLocation, formalType, out continueWithNextPinType, out elementChangedInner);
                    }
                }), out elementChanged);
        }
        /// <summary>
        /// Returns true only when a mismatch survives every exemption, tested in this order:
        /// implicit conversion, the LogErrorForType candidate test, Move box width, string to
        /// unordered, string to ordered, and signed to unsigned. For example, a candidate pair on a
        /// Move box with a 32 bit constant on a 16 bit pin is exempt.
        /// </summary>
        private bool IsRelevantTypeError(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference actualReference) {
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant actualConstant = actualReference?.Ident as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant;
            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart part = actualReference?.GetPart();
            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDGate formalGate = part?.Gate;
            // A reference whose ident is not a constant, or a constant without a type, is treated
            // as having the undefined type.
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType actualSwType = (actualConstant != null ? actualConstant.Type : null)
                ?? Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.ToOperandSoftwareType(UndefinedTypeClass, false);
            // Without a part or gate facade the gate type is Undef, which never matches Move.
            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal formalGateType = part?.GateFacade?.GateType ?? Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Undef;
            if (IsAllowedImplicitConvert(actualSwType.TypeClass, formalType, formalGate)) {
                return false;
            }
            // A false result means the pair is not a candidate at all, so pairs outside the single
            // character and int family cases are never reported in check mode.
            if (!LogErrorForType(actualSwType.TypeClass, formalType, actualConstant)) {
                return false;
            }
            if (IsMoveBoxAndTypeCombinationIsValid(formalGateType, actualSwType.TypeClass, formalType)) {
                return false;
            }
            if (IsStringToUnorderedCast(actualConstant, formalType)) {
                return false;
            }
            if (IsStringToOrderedCast(actualConstant, formalType)) {
                return false;
            }
            // Final exemption: a signed actual type on an unsigned formal type, as IdentInfo
            // classifies them.
            if (IsUnsignedToUnorderedCast(actualSwType.TypeClass, formalType)) {
                return false;
            }
            return true;
        }
        private bool IsUnorderedType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType) {
            return IdentInfo.IsUnorderedType(operandType);
        }
        private bool IsSignedType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType) {
            return IdentInfo.IsIntType(operandType);
        }
        private bool IsUnsignedType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType) {
            return IdentInfo.IsUnsignedType(operandType);
        }
        private bool IsUnsignedToUnorderedCast(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass actualType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType) {
            return IsSignedType(actualType) && IsUnsignedType(formalType);
        }
        /// <summary>
        /// True when the formal type is unordered and the constant either has StringTypeClass or
        /// has an unordered type written in StringConstantFormat; a null constant gives false.
        /// </summary>
        private bool IsStringToUnorderedCast(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant actualConstant, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType) {
            if (actualConstant != null && IsUnorderedType(formalType)) {
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass actualType = actualConstant.Type.TypeClass;
                if (actualType == StringTypeClass) {
                    return true;
                }
                if (IsUnorderedType(actualType) && actualConstant.ConstantFormat == StringConstantFormat) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same two string cases as IsStringToUnorderedCast, but for formal types that IdentInfo
        /// classifies as signed or unsigned.
        /// </summary>
        private bool IsStringToOrderedCast(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant actualConstant, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType) {
            if (actualConstant != null && (IsSignedType(formalType) || IsUnsignedType(formalType))) {
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass actualType = actualConstant.Type.TypeClass;
                if (actualType == StringTypeClass) {
                    return true;
                }
                if (IsUnorderedType(actualType) && actualConstant.ConstantFormat == StringConstantFormat) {
                    return true;
                }
            }
            return false;
        }
        private int BitLength(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType) {
            return IdentInfo.BitLength(operandType);
        }
        /// <summary>
        /// Only Move gates qualify; the combination is valid when both bit lengths are positive and
        /// the actual is at least as wide as the formal. Example: formal 16 and actual 32 gives
        /// true, formal 16 and actual 8 gives false, and a length of 0 on either side gives false.
        /// </summary>
        private bool IsMoveBoxAndTypeCombinationIsValid(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal formalGateType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass actualType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType) {
            bool isValid = false;
            if (formalGateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Move) {
                int formalBitLength = BitLength(formalType);
                int actualBitLength = BitLength(actualType);
                if (formalBitLength > 0 && actualBitLength > 0) {
                    isValid = actualBitLength >= formalBitLength;
                }
            }
            return isValid;
        }
        /// <summary>
        /// Decides whether a pair is a candidate for reporting at all: the single character case,
        /// or both types in the int, unsigned or unordered family.
        /// </summary>
        private bool LogErrorForType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass actualType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant actualConstant) {
            if (IsSingelCharOrWchar(actualType, formalType, actualConstant)) {
                return true;
            }
            if (IsNotMatchingIntOrUnsignedIntOrUnorderedType(actualType, formalType)) {
                return true;
            }
            return false;
        }
        private bool IsIntOrUnsignedIntOrUnorderedType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType) {
            return IdentInfo.IsIntOrUnsignedIntOrUnorderedType(operandType);
        }
        /// <summary>
        /// True when both types belong to that family, leaving the later exemptions to decide which
        /// of those pairs are reported.
        /// </summary>
        private bool IsNotMatchingIntOrUnsignedIntOrUnorderedType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass actualType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType) {
            return IsIntOrUnsignedIntOrUnorderedType(formalType) && IsIntOrUnsignedIntOrUnorderedType(actualType);
        }
        /// <summary>
        /// Matches a StringTypeClass constant on a CharTypeClass pin whose value string has exactly
        /// 3 characters, or a WStringTypeClass constant on a WCharTypeClass pin whose value string
        /// has exactly 6. The constant is dereferenced only after both type comparisons succeed.
        /// </summary>
        private static bool IsSingelCharOrWchar(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass actualType, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass formalType, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant actualConstant) {
            return (formalType == CharTypeClass && actualType == StringTypeClass && actualConstant.ConstantValue.StringVal.Length == 3)
                || (formalType == WCharTypeClass && actualType == WStringTypeClass && actualConstant.ConstantValue.StringVal.Length == 6);
        }
    }
    /// <summary>
    /// Record of one reported constant; ReferenceUId and ConstantRefId are 0 and ConstantName is
    /// empty when CheckConstantRequiresUpdate could not resolve them.
    /// </summary>
    public class ErrorInfoTypeOfConstant {
        public ErrorInfoTypeOfConstant() { }
        public int ReferenceUId { get; set; }
        public int ConstantRefId { get; set; }
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType TypeOfConstant { get; set; }
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType ExpectedType { get; set; }
        public string ConstantName { get; set; }
    }
}
