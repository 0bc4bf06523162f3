/*
 * Works out, for one FLD statement, the DB register definition it produces, as zero or one
 * ClassicDBRegisterDefinition. GetDefinitions branches on the family type of the statement's gate.
 * Call parts go through GetFullQualifiedDefinitionFromCall, which picks a single-instance,
 * multi-instance or parameter-derived definition from the code block and data block operand types.
 * A DB_O gate yields an open-DB definition. Undefined or Invalid parts read only the PinCVW pin,
 * and any other family scans its connections for a global DB access. The stored block is used only
 * to build exception messages.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLInternal.FLDGate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLInternal.IECPLCore;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.DB
{
    /// <summary>
    /// FLD implementation of a definition provider 
    /// </summary>
    internal class FldClassicDBRegisterDefintionsProvider : IDefinitionProvider<ClassicDBRegisterDefinition>
    {
        /// <summary>
        /// Read only when building ControlFlowGraphException messages, to report the block
        /// interface and the index of the compile unit holding the failing part.
        /// </summary>
        private readonly IBlock m_Block;

        /// <summary>
        /// The block is required and is stored as given; a null block throws ArgumentNullException.
        /// </summary>
        public FldClassicDBRegisterDefintionsProvider(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            m_Block = block;
        }

        /// <summary>
        /// Determines the definitions of a block register and a database
        /// </summary>
        public IEnumerable<ClassicDBRegisterDefinition> GetDefinitions(IAnalyzerStatement analyzeStatement)
        {
            if (analyzeStatement == null)
            {
                throw new ArgumentNullException("analyzeStatement");
            }
            // The gate family of this part decides which of the branches below builds the
            // definition.
            IFLDPart part = analyzeStatement.GetLanguageSpecificRepresentation<IFLDPart>();
            ClassicDBRegisterDefinition retVal = null;
            // Set by every family-specific branch even when it produced no definition, so only
            // families other than Call, Misc, Undefined and Invalid reach the connection scan.
            bool found = false;

            IFLDPartConnection relevantConnection;

            if (part.GateFacade.FamilyFacade.FamilyType == FamilyType.Call)
            {
                retVal = GetFullQualifiedDefinitionFromCall(analyzeStatement, part);
                found = true;
            }
            else if (part.GateFacade.FamilyFacade.FamilyType == FamilyType.Misc)
            {
                switch (part.GateFacade.GateType)
                {
                    // A DB_O gate always gets an open-DB definition. DbIdentifier is set only when
                    // the PinDBNumO pin has a wire whose first reference has an operand; it is
                    // that ITypeOperand's Number, e.g. 10 gives "10".
                    case GateTypeInternal.DB_O:

                        // Check if the O_DB is connected and set the open DB identifier
                        part.AccessHelper.TryGetConnection(PinNames.PinDBNumO, out relevantConnection);
                        retVal = CreateOpenDBRegisterDefinition(analyzeStatement);
                        // Only the first reference of the wire is considered; GetReferences is
                        // called again for each check.
                        if (relevantConnection != null && relevantConnection.Wire != null && relevantConnection.Wire.AccessHelper.GetReferences().FirstOrDefault() != null && relevantConnection.Wire.AccessHelper.GetReferences().FirstOrDefault().Operand != null)
                        {
                            var op = relevantConnection.Wire.AccessHelper.GetReferences().FirstOrDefault().Operand;
                            var typeOperand = op as ITypeOperand;
                            retVal.DbIdentifier = typeOperand.Number.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                }
                // Any Misc gate other than DB_O ends here with retVal still null, and the
                // connection scan below is skipped.
                found = true;
            }
            else if ((part.GateFacade.FamilyFacade.FamilyType == FamilyType.Undefined) || (part.GateFacade.FamilyFacade.FamilyType == FamilyType.Invalid))
            {
                // check InOut Pins first
                part.AccessHelper.TryGetConnection(PinNames.PinCVW, out relevantConnection);
                // For Undefined and Invalid families only the PinCVW connection is consulted; if
                // it yields no global access, the result is empty.
                retVal = GetFullQualifiedDefinitionFromConnection(analyzeStatement, relevantConnection);
                found = true;
            }

            if (!found)
            {
                // Connections are walked from the highest index down and the first hit stops the
                // loop. With connections 0 to 3 where 1 and 3 carry a global access, the
                // definition comes from 3.
                for (int i = part.AccessHelper.ConnectionsCount - 1; i >= 0; i--)
                {
                    relevantConnection = part.Connections.Values[i];
                    retVal = GetFullQualifiedDefinitionFromConnection(analyzeStatement, relevantConnection);
                    if (retVal != null)
                    {
                        break;
                    }
                }
            }

            if (retVal != null)
            {
                // The result holds at most one definition; a null retVal becomes an empty
                // sequence.
                return Enumerable.Repeat(retVal, 1);
            }
            return Enumerable.Empty<ClassicDBRegisterDefinition>();
        }

        /// <summary>
        /// FLD
        /// </summary>
        public SectionLanguage Language
        {
            get { return SectionLanguage.Fld; }
        }

        #region private methods

        /// <summary>
        /// Returns null when the connection or its wire is missing, the wire has no references, or
        /// the first reference's operand is not an IGlobalAccess. Only that first reference is
        /// inspected.
        /// </summary>
        private static ClassicDBRegisterDefinition GetFullQualifiedDefinitionFromConnection(IAnalyzerStatement analyzeStatement, IFLDPartConnection connection)
        {
            ClassicDBRegisterDefinition retVal = null;
            if (connection != null && connection.Wire != null)
            {
                IFLDReference reference = connection.Wire.AccessHelper.GetReferences().FirstOrDefault();
                if (reference != null)
                {
                    IGlobalAccess globalAccess = reference.Operand as IGlobalAccess;
                    if (globalAccess != null)
                    {
                        retVal = CreateFullQualifiedDbRegisterDefiniton(analyzeStatement, globalAccess);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Only CALL, LIB and UDI gate types are handled; any other gate type, or a null part,
        /// gives null.
        /// </summary>
        private ClassicDBRegisterDefinition GetFullQualifiedDefinitionFromCall(IAnalyzerStatement analyzeStatement, IFLDPart part)
        {
            ClassicDBRegisterDefinition retVal = null;
            if (part != null)
            {
                // call part
                if (part.GateFacade.GateType == GateTypeInternal.CALL)
                {
                    // For CALL, an FC code block is resolved from its call parameters. An FBB code
                    // block is resolved from its data block type, and any other code block type
                    // throws.
                    var codeblockType = part.AsCallPart.GetCodeBlockOperandType();
                    switch (codeblockType)
                    {
                        case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FC:
                            retVal = GetFullQualifiedDefinitionFromCallInfoParameters(analyzeStatement, part);
                            break;

                        case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FBB:
                            var dataBlockType = part.AsCallPart.GetDataBlockOperandType();
                            switch (dataBlockType)
                            {
                                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DB:
                                    // A DB-typed data block gives a multi-instance definition,
                                    // which carries no DB number.
                                    retVal = CreateMultiInstanceDBDefinition(analyzeStatement);
                                    break;

                                case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FBB:
                                    // The data block operand is cast directly to IDBBlock. A null
                                    // operand leads to a null definition, while an operand of
                                    // another type throws InvalidCastException.
                                    retVal = CreateSingleInstanceDBDefinition(analyzeStatement, (IDBBlock)(part.AsCallPart.DataBlock).Operand);
                                    break;

                                default:
                                    // The message finds the part's compile unit through its net's
                                    // RefID and reports that unit's index within the block's
                                    // compile units.
                                    throw new ControlFlowGraphException(string.Format("Unexpected single instance ident type {0} in block {1}, CompileUnit index {2}.",
                                        dataBlockType, this.m_Block.BlockInterface, this.m_Block.CompileUnits.IndexOf(this.m_Block.CompileUnits.GetCompileUnit(part.Net.Dependency.CompileUnit.RefID))));
                            }
                            break;

                        default:
                            throw new ControlFlowGraphException(string.Format("Unexpected call block type {0} in block {1}, CompileUnit index {2}.",
                                codeblockType, this.m_Block.BlockInterface, this.m_Block.CompileUnits.IndexOf(this.m_Block.CompileUnits.GetCompileUnit(part.Net.Dependency.CompileUnit.RefID))));
                    }
                }
                // library part
                else if (part.GateFacade.GateType == GateTypeInternal.LIB || part.GateFacade.GateType == GateTypeInternal.UDI)
                {
                    // LIB and UDI parts map their data block type as follows: FBB or FCC gives
                    // single-instance, DB or FB gives multi-instance, and Any falls back to
                    // scanning the call parameters.
                    var iLibPart = part.AsInstructionPart;
                    var dataBlockType = iLibPart.GetDataBlockOperandType();
                    switch (dataBlockType)
                    {
                        case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FBB:
                        case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FCC:
                            retVal = CreateSingleInstanceDBDefinition(analyzeStatement, (IDBBlock)(iLibPart.DataBlock).Operand);
                            break;

                        case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DB:
                        case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FB:
                            retVal = CreateMultiInstanceDBDefinition(analyzeStatement);
                            break;

                        case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Any:
                            retVal = GetFullQualifiedDefinitionFromLibraryCallParameters(analyzeStatement, part);
                            break;

                        default:
                            throw new ControlFlowGraphException(string.Format("Unexpected single instance ident type {0} in block {1}, CompileUnit index {2}.",
                                dataBlockType.ToString(), this.m_Block.BlockInterface, this.m_Block.CompileUnits.IndexOf(this.m_Block.CompileUnits.GetCompileUnit(part.Net.Dependency.CompileUnit.RefID))));
                    }
                }
            }
            return retVal;
        }

        private static ClassicDBRegisterDefinition GetFullQualifiedDefinitionFromCallInfoParameters(IAnalyzerStatement analyzerStatement, IFLDPart part)
        {
            // Returns null unless the part is an IFLDCallPart with a call part and a block
            // interface, because the parameter scan needs BlockIF to type the parameters.
            var call = part as IFLDCallPart;
            if (call == null || call.AsCallPart == null || call.AsCallPart.BlockIF == null)
            {
                return null;
            }
            return GetFullQualifiedDefinitionFromParameters(analyzerStatement, call);
        }

        private static ClassicDBRegisterDefinition GetFullQualifiedDefinitionFromLibraryCallParameters(IAnalyzerStatement analyzerStatement, IFLDPart part)
        {
            var call = part.AsCallPart;
            if (call == null)
            {
                return null;
            }
            // Only LIB and UDI gates reach the parameter scan here; other gate types give null.
            if ((part.GateFacade.GateType == GateTypeInternal.LIB || part.GateFacade.GateType == GateTypeInternal.UDI))
            {
                return GetFullQualifiedDefinitionFromParameters(analyzerStatement, call);
            }
            return null;
        }

        /// <summary>
        /// Walks the call's operands as (section, reference, parameter index) tuples and uses the
        /// first whose reference operand is an IGlobalAccess and whose parameter type does not
        /// exclude a real DB access. The index is 1-based, as it is reduced by one to read the
        /// parameter info. With inputOnly set, operands outside the Input and Inout sections are
        /// skipped.
        /// </summary>
        public static ClassicDBRegisterDefinition GetFullQualifiedDefinitionFromParameters(IAnalyzerStatement analyzerStatement, IFLDCallPart callPart, bool inputOnly = false)
        {
            Tuple<Section, IReference, int> firstMatch = null;
            foreach (var operand in OperandIterator.GetOperandIterator(callPart))
            {
                if (inputOnly && (operand.Item1 != Section.Input && operand.Item1 != Section.Inout))
                {
                    continue;
                }
                // Stays true when the parameter type cannot be looked up, i.e. no parameter info
                // exists or the index exceeds its count. IsFullQualifiedAccess alone then decides.
                bool possibleOpenDbInterfaces = true;
                TypeClass opType;
                if (callPart.GateFacade.GateType == GateTypeInternal.LIB || callPart.GateFacade.GateType == GateTypeInternal.UDI)
                {
                    // LIB and UDI parts take parameter types from the generic interface's library
                    // parameter info; other parts take them from BlockIF.
                    IFLDInstructionPart iLibPart = (IFLDInstructionPart)callPart;
                    var libInterfaceParams = iLibPart.GenericInterface.LibraryParameterInfo;
                    // The bound check matches the 1-based index. For example, index 3 needs at
                    // least three entries and reads entry 2.
                    if (libInterfaceParams != null && libInterfaceParams.Count() >= operand.Item3)
                    {
                        opType = libInterfaceParams[operand.Item3 - 1].Type.TypeClass;
                        possibleOpenDbInterfaces = IsRealGlobalDBAccessPossible(opType);
                    }
                }
                else if (callPart.BlockIF != null && callPart.BlockIF.BlockParameterInfos.Count >= operand.Item3)
                {
                    var blockParam = callPart.BlockIF.BlockParameterInfos[operand.Item3 - 1];
                    opType = blockParam.Type.TypeClass;
                    possibleOpenDbInterfaces = IsRealGlobalDBAccessPossible(opType);
                }

                // The loop stops at the first qualifying operand, so later parameters with a
                // global access are ignored.
                if (possibleOpenDbInterfaces && IsFullQualifiedAccess(operand.Item2))
                {
                    firstMatch = operand;
                    break;
                }
            }

            if (firstMatch != null)
            {
                // The cast holds because IsFullQualifiedAccess accepted only references whose
                // operand is an IGlobalAccess.
                return CreateFullQualifiedDbRegisterDefiniton(analyzerStatement, (IGlobalAccess)firstMatch.Item2.Operand);
            }

            return null;
        }

        /// <summary>
        /// True only when the reference and its operand are non-null and the operand is an
        /// IGlobalAccess.
        /// </summary>
        static bool IsFullQualifiedAccess(IReference reference)
        {
            if (reference != null && reference.Operand != null)
            {
                if (reference.Operand is IGlobalAccess)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false for the listed elementary, date and time, timer, counter, character,
        /// bit-string, pointer, block and Any type classes, and true for every other type class. A
        /// parameter typed INT is therefore never chosen even when its operand is a global access,
        /// while a type class outside the list is.
        /// </summary>
        static bool IsRealGlobalDBAccessPossible(TypeClass opType)
        {
            switch (opType)
            {
                case TypeClass.SINT:
                case TypeClass.USINT:
                case TypeClass.INT:
                case TypeClass.UINT:
                case TypeClass.DINT:
                case TypeClass.UDINT:
                case TypeClass.REAL:
                case TypeClass.LREAL:
                case TypeClass.BOOL:
                case TypeClass.DT:
                case TypeClass.DTL:
                case TypeClass.DATE:
                case TypeClass.WSTRING:
                case TypeClass.CHAR:
                case TypeClass.WCHAR:
                case TypeClass.TIME:
                case TypeClass.DTLX:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.LTIME_OF_DAY:
                case TypeClass.TOD:
                case TypeClass.LTOD:
                case TypeClass.LDT:
                case TypeClass.IEC_TIMER:
                case TypeClass.LTIME:
                case TypeClass.LTIMER:
                case TypeClass.DATE_AND_TIMER:
                case TypeClass.DATE_AND_LTIMER:
                case TypeClass.COUNTER:
                case TypeClass.IEC_COUNTER:
                case TypeClass.TIMER:
                case TypeClass.C16UTF8:
                case TypeClass.C32UTF8:
                case TypeClass.C32UTF32:
                case TypeClass.C32UTF16:
                case TypeClass.IEC_LTIMER:
                case TypeClass.LWORD:
                case TypeClass.WORD:
                case TypeClass.DWORD:
                case TypeClass.BYTE:
                case TypeClass.ConstRef:
                case TypeClass.VoidPointer:
                case TypeClass.DB:
                case TypeClass.FB:
                case TypeClass.FC:
                case TypeClass.FBB:
                case TypeClass.FCC:
                case TypeClass.Any:
                    return false;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Creates the definition without a DbIdentifier; for DB_O the caller fills it in when the
        /// number pin is wired.
        /// </summary>
        private static ClassicDBRegisterDefinition CreateOpenDBRegisterDefinition(IAnalyzerStatement analyzeStatement)
        {
            ClassicDBRegisterDefinition retVal = new ClassicDBRegisterDefinition(analyzeStatement)
            {
                DefinitionType = ClassicDBRegisterDefinition.DefinitionTypes.OpenDbFld
            };

            return retVal;
        }

        /// <summary>
        /// DBNumber is read inside the scope opened by IdentManager.Register(), which is disposed
        /// once the identifier is set. Invariant-culture formatting keeps the number's text
        /// independent of the current culture.
        /// </summary>
        private static ClassicDBRegisterDefinition CreateFullQualifiedDbRegisterDefiniton(IAnalyzerStatement analyzeStatement, IGlobalAccess fullQualifiedAccess)
        {
            ClassicDBRegisterDefinition retVal = new ClassicDBRegisterDefinition(analyzeStatement);
            using (fullQualifiedAccess.IdentManager.Register())
            {
                retVal.DefinitionType = ClassicDBRegisterDefinition.DefinitionTypes.FullQualifiedAccessFld;
                retVal.DbIdentifier = fullQualifiedAccess.DBNumber.ToString(CultureInfo.InvariantCulture);
            }
            return retVal;
        }

        /// <summary>
        /// Returns null when no DB block is given. Otherwise DbIdentifier is the block's Number in
        /// invariant-culture text.
        /// </summary>
        private static ClassicDBRegisterDefinition CreateSingleInstanceDBDefinition(IAnalyzerStatement analyzerStatement, IDBBlock dbBlockIdent)
        {
            ClassicDBRegisterDefinition retVal = null;
            if (dbBlockIdent != null)
            {
                retVal = new ClassicDBRegisterDefinition(analyzerStatement)
                {
                    DefinitionType = ClassicDBRegisterDefinition.DefinitionTypes.SingleInstanceDbFld,
                    DbIdentifier = dbBlockIdent.Number.ToString(CultureInfo.InvariantCulture)
                };
            }
            return retVal;
        }

        /// <summary>
        /// The multi-instance definition records only its type and statement; no DB number is set.
        /// </summary>
        private static ClassicDBRegisterDefinition CreateMultiInstanceDBDefinition(IAnalyzerStatement analyzerStatement)
        {
            ClassicDBRegisterDefinition retVal = new ClassicDBRegisterDefinition(analyzerStatement)
            {
                DefinitionType = ClassicDBRegisterDefinition.DefinitionTypes.MultiInstanceDiFld
            };

            return retVal;
        }

        #endregion private methods
    }
}
