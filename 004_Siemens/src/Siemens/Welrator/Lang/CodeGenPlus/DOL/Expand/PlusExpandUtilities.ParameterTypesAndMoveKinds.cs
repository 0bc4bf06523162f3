using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using dolInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using IOperand = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand;
using RefToKind = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using dol = Siemens.Welrator.Lang.Types.DOLExternal;
using dolTypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
	/// ExpandUtilities class which contains utility functions used in different expand classes (moved from PlusExpand.cs)
	/// </summary>
    public partial class PlusExpandUtilities : Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.IPlusExpandUtilities
    {
        #region IsSpecialConvert
        /// <summary>
        /// Checks if it is a special convert.
        /// </summary>
        /// <param name="destType">The destination type.</param>
        /// <param name="sourceType">The source type.</param>
        /// <param name="sourceOperand">The source operand.</param>
        /// <param name="impliciter">The impliciter.</param>
        /// <returns></returns>
        internal static bool IsSpecialConvert(dolTypeSystem.TypeClass destType, dolTypeSystem.TypeClass sourceType, IIdent sourceOperand, ICallExpandImplicitConvertHelper impliciter)
        {
            // Equal type classes never need a special convert.
            if (destType == sourceType)
                return false;

            bool isEnumImplicit;

            // For indirect DB accesses, any conversion the impliciter allows counts as special.
            // The out flag is not used here.
            if (sourceOperand is dolInternal.IIndirectDBAccess && impliciter.IsAllowedImplicitConversion(sourceType, destType, out isEnumImplicit))
                return true;

            if (destType == dolTypeSystem.TypeClass.STRING && sourceType == dolTypeSystem.TypeClass.ARRAY_DYN)
                return true;//we want to use a special convert statement.

            if (sourceType == dolTypeSystem.TypeClass.STRING && destType == dolTypeSystem.TypeClass.ARRAY_DYN)
                return true;//we want to use a special convert statement.

            // AG04864817 (PT-FR: AD03288260) - STRING to ARRAY_DYN templates 
            if (destType == dolTypeSystem.TypeClass.STRING || destType == dolTypeSystem.TypeClass.ARRAY_DYN)
            {
                // ARRAY_STD into STRING or ARRAY_DYN also needs the special statement, in addition
                // to the direct STRING and ARRAY_DYN pairs above.
                if (sourceType == dolTypeSystem.TypeClass.ARRAY_STD) // array of string or array_dyn of char 
                    return true;
            }
            // AG04864817 (PT-FR: AD03288260) - ARRAY_DYN to STRING templates
            if (sourceType == dolTypeSystem.TypeClass.STRING || sourceType == dolTypeSystem.TypeClass.ARRAY_DYN)
            {
                // The reverse direction: STRING or ARRAY_DYN into ARRAY_STD.
                if (destType == dolTypeSystem.TypeClass.ARRAY_STD) //also the case new array of arby<...> := string<...>
                    return true;
            }
            return false;
        }
        #endregion  

        #region GetDimensionSize
        /// <summary>
        /// Returns the number of elements in one dimension 
        /// </summary>
        /// <param name="dataType">array information</param>
        /// <param name="currentDim">array dimension</param>
        /// <returns></returns>
        internal static int GetDimensionSize(ITypeData dataType, int currentDim)
        {
            int dimeSize;
            IDimension otherDimension = dataType.ArrayDimensions[currentDim + 1];
            // Counts elements of dimension currentDim + 1, not currentDim, so currentDim must be
            // at most ArrayDimensions.Length - 2. Example: bounds 0..9 give 10 elements.
            dimeSize = (otherDimension.UpperBound - otherDimension.LowerBound + 1);
            // Only the size of the last dimension is padded, and only for BOOL arrays, up to a
            // multiple of 8. Example: bounds 1..10 give 10, padded to 16; bounds 0..15 give 16 and
            // stay 16.
            if (currentDim == (dataType.ArrayDimensions.Length - 2))
                if ((dataType.OperandType == dol.TypeSystem.TypeClass.BOOL) && (dimeSize % 8) != 0)
                    dimeSize += 8 - dimeSize % 8;
            return dimeSize;
        }      

        #endregion        

        #region Grant
        /// <summary>
        /// Return true if the index is grant for the operator.
        /// </summary>
        /// <param name="plusOperator">The operator.</param>
        /// <param name="index">The index.</param>
        /// <param name="assignedAccess">The actual access.</param>
        /// <returns></returns>
        internal static bool ChecksGrantSize(PlusOperator plusOperator, int index, ActualAccessInfo assignedAccess)
        {
            // Operators not listed, and listed ones whose index is excluded, fall through to
            // false, so nothing is granted for them.
            switch (plusOperator)
            {
                case PlusOperator.CALL_FC_A:
                case PlusOperator.CALL_SFC_A:
                    if (assignedAccess.Type == dol.TypeSystem.TypeClass.POINTER) //stmt 401 is causing trouble at CX Z01
                        return true;
                    break;
                case PlusOperator.READ:
                case PlusOperator.READ_W:
                    // AG03833017 don't grant CX_READ with SRCBLK
                    {
                        // For READ and READ_W, a simple access with no base access objects, or
                        // with one whose RefIdIndices is null, is never granted, whatever its
                        // index.
                        ISimpleAccess simpleAccess = assignedAccess.Operand as ISimpleAccess;
                        if ((simpleAccess != null) && (simpleAccess.BaseAccessObjects == null || simpleAccess.BaseAccessObjects.Length == 0 ||
                            (simpleAccess.BaseAccessObjects.Length == 1 && simpleAccess.BaseAccessObjects[0].RefIdIndices == null)))
                        {
                            return false; //cx_read can work with any pointer type as srcblk (only pointer without access details are not supported, e. g. "p#m, p#db1")
                        }
                    }

                    // grant everything expect "referenced bits"
                    // references must be granted because we want Param_In reference of type BOOL to be granted. (AD00283314)
                    if (index != 1 && index != 2)
                        return true;
                    break;
                case PlusOperator.WRITE:
                    if (index != 1 && index != 2)
                        return true;
                    break;
                case PlusOperator.BLKMOV_I:
                case PlusOperator.BLKMOV:
                case PlusOperator.BLKMOV_I_W:
                case PlusOperator.BLKMOV_W:
                    // For the block-move operators, every operand except index 2 is granted.
                    if (index != 2)
                        return true;
                    break;
                case PlusOperator.SRCBLK:
                case PlusOperator.RCVBLK:
                case PlusOperator.PSRCBLK:
                case PlusOperator.PRCVBLK:
                    // For the block send and receive operators, every operand except index 1 is
                    // granted.
                    if (index != 1)
                        return true;
                    break;
                case PlusOperator.AG_SEND:
                case PlusOperator.AG_RECV:
                case PlusOperator.AG_SSEND:
                case PlusOperator.AG_LSEND:
                    // don't grant BUFFER_PTR or BUFFER_PTR_LEN typed actual params
                    if (!IsActualParameterAnArrayWithVariableLengthBoundsDimensions(assignedAccess.Operand) && !(IsActualParameterAStringPassedByReference(assignedAccess)))
                        return true;
                    break;
                case PlusOperator.CTD_VAR:
                case PlusOperator.CTU_VAR:
                    if (index != 2)
                    {
                        // For the counters, index 2 is never granted. Other indices are granted
                        // only when the storage's parent is a POINTER.
                        IOperand operand = assignedAccess.Operand;

                        if (operand is ISimaticStorage)
                        {
                            ISimaticStorage simatic = operand as ISimaticStorage;

                            return simatic.ParentOperandType == dolTypeSystem.TypeClass.POINTER;
                        }
                        else
                            return false;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Returns true, if the parent operand must be granted.
        /// </summary>
        /// <param name="plusOperator">The operator.</param>
        /// <param name="index">The index.</param>
        /// <param name="operand">The operand.</param>
        /// <returns></returns>
        internal static bool GrantToParent(PlusOperator plusOperator, int index, IOperand operand)
        {
            if (operand is IAbsoluteGlobalAccess)
                return false;
            // Pointer operands are left to the readers of this result, so no parent grant is asked
            // for here.
            if (operand != null && operand.Type.TypeClass == dol.TypeSystem.TypeClass.POINTER)// should be granted in readers
                return false;
            // The null test above guards only the type check; a null operand still reaches
            // operand.Width here and throws. Operands that are not IAbsoluteGlobalAccess must
            // therefore be non-null.
            if (operand.Width == 0 && operand.BitSize >= 64)
                return false;

            switch (plusOperator)
            {
                case PlusOperator.READ:
                case PlusOperator.READ_W:
                case PlusOperator.WRITE:
                    if (index != 1 && index != 2)
                        return true;
                    break;
                case PlusOperator.BLKMOV_I:
                case PlusOperator.BLKMOV:
                case PlusOperator.BLKMOV_I_W:
                case PlusOperator.BLKMOV_W:
                    if (index != 2)
                        return true;
                    break;
                case PlusOperator.SRCBLK:
                case PlusOperator.RCVBLK:
                case PlusOperator.PSRCBLK:
                case PlusOperator.PRCVBLK:
                    if (index != 1)
                        return true;
                    break;
                case PlusOperator.CTD_VAR:
                case PlusOperator.CTU_VAR:
                    // For the counters, a pointer parent grants indices 0 and 1. Otherwise a field
                    // access grants only index 0 for CTD_VAR and only index 1 for CTU_VAR.
                    ISimaticStorage simatic = operand as ISimaticStorage;
                    if (simatic != null)
                    {
                        if ((index == 0 || index == 1))
                        {
                            if (simatic.ParentOperandType == dolTypeSystem.TypeClass.POINTER)
                                return true;
                        }
                        bool isFieldAccess = IsFieldAccess(simatic);
                        if (plusOperator == PlusOperator.CTD_VAR && index == 0 && isFieldAccess)
                            return true;
                        if (plusOperator == PlusOperator.CTU_VAR && index == 1 && isFieldAccess)
                            return true;
                    }
                    break;
            }

            return false;
        }
        #endregion

        #region Parameter Types
        /// <summary>
        /// Returns true, if one operand is a global dbaccess operand.
        /// </summary>
        /// <param name="plusStatement">The plus statement.</param>
        /// <param name="positions">The positions.</param>
        /// <returns></returns>
        internal static bool IsSimpleOrGlobalDBAccess(IPlusStatement plusStatement, out int[] positions)
        {
            positions = null;

            if (plusStatement.Operands == null)
                return false;

            List<int> ret = null;

            // Do not translate (CALL<|SCALL>) statements since may lead to syntax problems in resulting DOL
            if ((plusStatement.Operation == PlusOperator.NREFCALL) || (plusStatement.Operation == PlusOperator.NRCALL))
                return false;

            int i = 0;
            foreach (IReference reference in plusStatement.Operands)
            {
                // A null entry in Operands throws here, because, unlike the interface and
                // reference scans, this loop has no null check.
                if (IsGlobalDBAccess(reference.Operand) ||
                    reference.Operand is dolInternal.ITriggerGlobalBytes ||
                    reference.Operand is dolInternal.IIndirectDBAccess ||
                    reference.Operand is ISimpleAccess)// simple access of string char needs translation strspecdat -> strg8, too
                {
                    if (ret == null)
                        ret = new List<int>();
                    ret.Add(i);
                }
                i++;
            }
            // positions stays null unless at least one operand matched, so the return value and a
            // non-null positions always agree.
            if (ret != null && ret.Count > 0)
                positions = ret.ToArray();

            return (positions != null);
        }

        /// <summary>
        /// Returns true, if the identifier is a global dbaccess.
        /// </summary>
        /// <param name="ident">The identifier.</param>
        /// <returns></returns>
        internal static bool IsGlobalDBAccess(IIdent ident)
        {
            if (ident is IGlobalAccess || ident is IDBBlock)
                return true;
            return false;
        }

        /// <summary>
        /// Returns true, if is a struct of type In/I_O/O/Comp.
        /// </summary>
        /// <param name="actualType">The actual type</param>
        /// <returns>true / false</returns>
        internal static bool IsStructI_IO_O_Comp(ActualParameterType actualType)
        {
            switch (actualType)
            {
                case ActualParameterType.StructIn:
                case ActualParameterType.StructInOut:
                case ActualParameterType.StructOut:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true, if is a comp struct or a struct in/out.
        /// </summary>
        /// <param name="actualType">The actual type</param>
        /// <returns>true / false</returns>
        internal static bool IsStructIn_Out(ActualParameterType actualType)
        {
            switch (actualType)
            {
                case ActualParameterType.StructInComponent:
				case ActualParameterType.StructOutComponent:
				case ActualParameterType.StructIn:
				case ActualParameterType.StructOut:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true, if one operand is a interface access.
        /// </summary>
        /// <param name="plusStatement">The plus statement.</param>
        /// <param name="positions">The positions.</param>
        /// <returns></returns>
        internal static bool IsInterfaceAccess(IPlusStatement plusStatement, out int[] positions)
        {
            positions = null;

            if (plusStatement.Operands == null)
                return false;

            // Do not translate (CALL<|SCALL>) statements since may lead to syntax problems in resulting DOL
            if ((plusStatement.Operation == PlusOperator.NREFCALL) || (plusStatement.Operation == PlusOperator.NRCALL))
                return false;

            List<int> ret = null;
            int i = 0;
            // Null entries are skipped, but they still advance i, so each position keeps matching
            // its index in Operands.
            foreach (IReference reference in plusStatement.Operands)
            {
                if (reference != null)
                {
                    if (IsInterfaceParameter(reference.Operand))
                    {
                        if (ret == null)
                            ret = new List<int>();
                        ret.Add(i);
                    }
                }
                i++;
            }
            if (ret != null && ret.Count > 0)
                positions = ret.ToArray();

            return (positions != null);
        }

        /// <summary>
        /// Returns true, if one operand is a reference access
        /// </summary>
        /// <param name="plusStatement">The plus statement.</param>
        /// <param name="positions">The positions.</param>
        /// <returns></returns>
        internal static bool IsReferenceAccess(IPlusStatement plusStatement, out int[] positions)
        {
            positions = null;
            if (plusStatement.Operands == null)
                return false;
            List<int> ret = null;
            int i = 0;
            foreach (IReference reference in plusStatement.Operands)
            {
                if ((reference != null) && (reference.Operand is dolInternal.IReferenceOperand))
                {
                    if (ret == null)
                        ret = new List<int>();
                    ret.Add(i);
                }
                i++;
            }
            if (ret != null && ret.Count > 0)
                positions = ret.ToArray();

            return (positions != null);
        }

        /// <summary>
        /// Returns, if the formal parameter uses a varindex.
        /// </summary>
        /// <param name="formalSection">The formal section.</param>
        /// <param name="datatype"></param>
        /// <returns></returns>
        internal static bool NeedsVarIndexCopyOutTCS(Section formalSection, dol.TypeSystem.TypeClass datatype)
        {
            // Input parameters never need the copy-out; other sections need it only for struct
            // types.
            if (formalSection == Section.Input)
                return false;
            return PlusExpandUtilities.IsStruct(datatype);
        }

        /// <summary>
		/// Returns true, if one operand is a datatype access.
		/// </summary>
		/// <param name="plusStatement">The plus statement.</param>
		/// <param name="positions">The positions.</param>
		/// <returns></returns>
		internal static bool IsDataTypeAccess(IPlusStatement plusStatement, out int[] positions)
        {
            positions = null;

            if (plusStatement.Operands == null)
                return false;
            List<int> ret = null;
            int i = 0;
            foreach (IReference reference in plusStatement.Operands)
            {
                // This loop has no null check, so a null entry in Operands throws.
                if (reference.Operand is dolInternal.IDataTypeAccess)
                {
                    if (ret == null)
                        ret = new List<int>();
                    ret.Add(i);
                }
                i++;
            }
            if (ret != null && ret.Count > 0)
                positions = ret.ToArray();

            return (positions != null);
        }
        #endregion
        #region IECTimer
        /// <summary>
        /// Checks Tcs mode of IEC timer
        /// </summary>
        /// <param name="plusStatement"></param>
        /// <returns>true/false</returns>
        internal static bool IsIECTimerTCS(IPlusStatement plusStatement)
        {
            // Operand 0 must exist. It must be a simaticstorage under an IECTimer statement whose
            // parent type is TIMER or IEC_TIMER.
            if ((plusStatement.Operation == PlusOperator.IECTIMER) && (plusStatement.Operands[0].Operand is ISimaticStorage)
                && (((ISimaticStorage)plusStatement.Operands[0].Operand).ParentSpecificStatement == ParentSpecificStatement.IECTimer))
            {
                if ((((ISimaticStorage)plusStatement.Operands[0].Operand).ParentOperandType == dol.TypeSystem.TypeClass.TIMER) ||
                    (((ISimaticStorage)plusStatement.Operands[0].Operand).ParentOperandType == dol.TypeSystem.TypeClass.IEC_TIMER))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Returns true for a MOV whose source operand is an INSTANCE. Any destination other than
        /// another INSTANCE or IThisBlock is rejected with an exception, not false. Both operands
        /// must be IOperand, or the as-casts yield null and the type access throws.
        /// </summary>
        internal static bool IsInstanceMove(IPlusStatement plusStatement)
        {
            if (plusStatement.Operation == PlusOperator.MOV)
            {
                IOperand srcOperand = plusStatement.Operands[0].Operand as IOperand;
                IOperand destOperand = plusStatement.Operands[1].Operand as IOperand;
                if (srcOperand.Type.TypeClass == dolTypeSystem.TypeClass.INSTANCE)
                {
                    if (destOperand.Type.TypeClass != dolTypeSystem.TypeClass.INSTANCE && !(destOperand is IThisBlock))
                    {
                        throw new PlusExpandException("Only move from instance to instance is allowed.");
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check for Reference Move
        /// </summary>
        /// <param name="plusStatement">PlusStatement</param>
        /// <returns>true/false</returns>
        internal static bool IsReferenceMove(IPlusStatement plusStatement)
        {
            // MOV_REF alone is not enough. Either the persistent-reference check or the
            // reference-to-FB-type check must also hold.
            return plusStatement.Operation == PlusOperator.MOV_REF && (IsPersistentReferenceMove(plusStatement) || IsRefToFBTMove(plusStatement));
        }

        /// <summary>
        /// Check for ReferenceMove of FBT
        /// According to the const FB types at destination the move instruction is checked. 
        /// The move instruction from a nonePersistent to a persistent FBT is supported.
        /// </summary>
        /// <param name="plusStatement"></param>
        /// <returns>true/false</returns>
        private static bool IsRefToFBTMove(IPlusStatement plusStatement)
        {
            // Operand 1 is the source and operand 0 is the destination, in the same order as the
            // persistent check.
            ISimaticStorage simaticSource = plusStatement.Operands[1].Operand as ISimaticStorage;
            ISimaticStorage simaticDest = plusStatement.Operands[0].Operand as ISimaticStorage;
            return simaticSource != null && simaticDest != null && IsSourceAndDestRefToFBT(simaticSource.GetMember(), simaticDest.GetMember());
        }

        /// <summary>
        /// Check for Reference Move of Persistent Frame Reference
        /// </summary>
        /// <param name="plusStatement">PlusStatement</param>
        /// <returns>true/false</returns>
        private static bool IsPersistentReferenceMove(IPlusStatement plusStatement)
        {
            IInterfaceAccess destInterfaceAccess = plusStatement.Operands[0].Operand as IInterfaceAccess;
            IInterfaceAccess sourceInterfaceAccess = plusStatement.Operands[1].Operand as IInterfaceAccess;
            ISimaticStorage dest = plusStatement.Operands[0].Operand as ISimaticStorage;
            ISimaticStorage source = plusStatement.Operands[1].Operand as ISimaticStorage;

            bool destPersistent = false;
            bool sourcePersistent = false;

            // IInterfaceAccess is tested before ISimaticStorage, so an operand that is both takes
            // its member and parent type from the interface access branch.
            if (destInterfaceAccess != null)
            {
                // A destination member that is not a reference ends the check at once, before
                // persistence is looked at.
                if (destInterfaceAccess.GetMember().TypeData.RefTo == RefToKind.None)
                {
                    return false;
                }
                destPersistent = IsPersistent(destInterfaceAccess.GetMember(), destInterfaceAccess.ParentOperandType);
            }
            else if (dest != null)
            {
                if (dest.GetMember().TypeData.RefTo == RefToKind.None)
                {
                    return false;
                }
                destPersistent = IsPersistent(dest.GetMember(), dest.ParentOperandType);
            }
            else
            {
                return false;
            }

            if (sourceInterfaceAccess != null)
            {
                if (sourceInterfaceAccess.GetMember().TypeData.RefTo == RefToKind.None)
                {
                    return false;
                }
                sourcePersistent = IsPersistent(sourceInterfaceAccess.GetMember(), sourceInterfaceAccess.ParentOperandType);
            }
            else if (source != null)
            {
                if (source.GetMember().TypeData.RefTo == RefToKind.None)
                {
                    return false;
                }
                sourcePersistent = IsPersistent(source.GetMember(), source.ParentOperandType);
            }
            else
            {
                // The source resolved to neither an interface access nor a simaticstorage, so it
                // counts only if it is a reference operand and the destination is persistent.
                return (plusStatement.Operands[1].Operand is dolInternal.IReferenceOperand) && destPersistent;
            }

            // This always evaluates to false, so when both sides are resolved members, the result
            // is never a persistent reference move. Only the case where the source is a bare
            // IReferenceOperand can return true.
            return (!destPersistent && false);
        }

        /// <summary>
        /// Check for Reference of FBT
        /// </summary>
        /// <param name="member">Ident</param>
        /// <returns>true/false</returns>
        internal static bool IsRefToFBT(IMember member)
        {
            if (member == null)
            {
                return false;
            }
            dolTypeSystem.TypeClass currentType = member.TypeData.OperandType;
            bool isReference = member.TypeData.RefTo != RefToKind.None;

            // Only a reference whose target is FB and whose type data is elementary counts; arrays
            // or structs of FB references do not.
            if (isReference && currentType == dolTypeSystem.TypeClass.FB && member.TypeData.Kind == TypeDataKind.ElementaryDataType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check for Reference of FBT of source and dest ident!
        /// </summary>
        /// <param name="srcMember">Member of source</param>
        /// <param name="destMember">Member at destination</param>
        /// <returns>true/false</returns>
        internal static bool IsSourceAndDestRefToFBT(IMember srcMember, IMember destMember)
        {
            return IsRefToFBT(srcMember) && IsRefToFBT(destMember);
        }


        /// <summary>
        /// check if the target allows the use of non persistent references to FBTs.
        /// In S1200 only the use of persistent references to FBTs is allowed and in S7-1x00 both is allowed.
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        internal static bool IsNonPersistentFbtReferenceSupported(IBlock block)
        {
            //access the plc
            IInternalFeatureSet targetFeatureSet = block.PLC.GetFeatureSet<IInternalFeatureSet>();

            //check if the functionality is supported
            return targetFeatureSet.IsNonPersistentFbtReferenceSupported();
        }
        #region Internal functions
        /// <summary>
        /// Returns true if firstMember is from section Stat and parent block is global DB or instance of a global DB, i.e the first member is persistent
        /// </summary>
        /// <param name="firstMember"> Member which represents firstMember</param>
        /// <param name="parentBlockType"> parentBlock type</param>
        /// <returns>true if persistent, false otherwise</returns>
        private static bool IsPersistent(IMember firstMember, dolTypeSystem.TypeClass parentBlockType)
        {
            // Check if Target is persistent reference
            if ((firstMember != null && firstMember.Section != Section.Temp && parentBlockType == dol.TypeSystem.TypeClass.GLOBAL_DB) || parentBlockType == dol.TypeSystem.TypeClass.CLASSOFINSTANCE || parentBlockType == dol.TypeSystem.TypeClass.INSTANCE_DB)
                return true;
            else
                return false;
        }
        #endregion
        #region RIDs
        /// <summary>
        /// Gets the Rid of the operand without RefTo
        /// </summary>
        /// <param name="operand">the operand for which the rid will be returned</param>
        /// <returns>Rid</returns>
        internal static uint GetRidWithoutRefTo(IOperand operand)
        {
            // For a reference type the Rid of the referenced type is returned, so a reference and
            // its target share one Rid.
            dolTypeSystem.ISplReferenceType referenceType = operand.Type as dolTypeSystem.ISplReferenceType;
            if (referenceType != null)
            {
                return referenceType.ReferencedType.Rid;
            }
            else
            {
                return operand.Type.Rid;
            }
        }
        #endregion

        #region Move Access Kind

        /// <summary>
        /// Check if the operand is an interface parameter
        /// </summary>
        /// <param name="ident">IIdent</param>
        /// <returns>true/false</returns>
        internal static bool IsInterfaceParameter(IIdent ident)
        {
            // Global accesses, simple accesses, data type accesses and constants are excluded,
            // even though they may also be simaticstorage.
            if (ident is ISimaticStorage && !(ident is IGlobalAccess) && !(ident is ISimpleAccess) && !(ident is dolInternal.IDataTypeAccess) && ((ISimaticStorage)ident).Section != Section.Constant)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Check if the ident is an interface parameter of kind input
        /// </summary>
        /// <param name="ident">IIdent</param>
        /// <returns>true/false</returns>
        internal static bool IsInterfaceInputParameter(IIdent ident)
        {
            if (ident is ISimaticStorage)
            {
                ISimaticStorage sIdent = ident as ISimaticStorage;
                if (sIdent is IInterfaceAccess)
                {
                    // Despite the name, Output, InOut and Static sections also count, not only
                    // Input.
                    if (sIdent.Section == Section.Input || sIdent.Section == Section.Output || sIdent.Section == Section.InOut || sIdent.Section == Section.Static)
                    {
                        return true;
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// Check if the ident is an interface parameter and not temporarily
        /// </summary>
        /// <param name="ident">IIdent</param>
        /// <returns>true/false</returns>
        internal static bool IsInterfaceNoTempParameter(IIdent ident)
        {
            if (ident is ISimaticStorage)
            {
                ISimaticStorage sIdent = ident as ISimaticStorage;
                // Any interface access outside Temp counts, Constant included.
                if (sIdent is IInterfaceAccess && sIdent.Section != Section.Temp)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
