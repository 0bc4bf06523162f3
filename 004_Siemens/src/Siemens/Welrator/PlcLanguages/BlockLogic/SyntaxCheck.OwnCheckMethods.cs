/*
 * Checks whether an actual operand may be connected to a formal parameter, and whether operands
 * meet the data type conditions a caller asks for. CompareNavigatorItem walks the member
 * containers of both sides. It compares type classes and accessibility first, then handles arrays,
 * strings or byte arrays, and structures, before the shared type comparison. Absolute database
 * accesses are checked against the classic area size of their parent block, obtained through
 * GetClassicBitSizeOfParent. Array element, struct member and struct-of-BOOL-as-bit-string
 * conditions are evaluated by CheckIsIdentArrayElementOrStructMemberInternal and its helpers.
 * Results come back as a bool with an ErrorInfo, or as entries appended to the caller's list.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
    {
        #region private methods

        #region own check methods
        /// <summary>
        /// Compare formal and actual side of NavigatorItem to check if all criteria are fulfill
        /// </summary>
        private bool CompareNavigatorItem(
            int uid,
            IMemberContainer formalSideNavItem,
            IMemberContainer actualSideNavItem,
            GateCheckExceptionRule gateException,
            PinDirection formalSideDirection,
            bool isInterfaceAccess,
            bool isFormalSideSymbolicOnly,
            bool isActualSideSymbolicOnly,
            bool isParentArray,
            bool needAreaCheckOfParam,
            IList<DataTypeConditions> dataTypeConditionsList,
            out ErrorInfo errorInfo)
        {
            // Start with an empty ErrorInfo so that every early return hands back a defined value;
            // a null input below returns false with this empty error.
            errorInfo = new ErrorInfo();
            isParentArray = false;

            if ((formalSideNavItem == null) || (actualSideNavItem == null))
            {
                return false;
            }

            // Both sides are resolved to their software types once here; the type classes drive
            // every branch that follows.
            ISplSwType formalSideMemberType = IdentInfo.GetOperandSoftwareTypeFromNavigatorBase(formalSideNavItem);
            ISplSwType actualSideMemberType = IdentInfo.GetOperandSoftwareTypeFromNavigatorBase(actualSideNavItem);

            // Different type classes are accepted only when IsUserTypeSupported allows both sides,
            // which requires both to be user types; any other mismatch ends the comparison with
            // that method's error.
            if ((formalSideMemberType.TypeClass != actualSideMemberType.TypeClass) &&
                (IsUserTypeSupported(uid, formalSideNavItem, formalSideMemberType.TypeClass,
                                     actualSideNavItem, actualSideMemberType.TypeClass,
                                     out errorInfo) == false))
            {
                return false;
            }

            // Accessibility and direction rules are checked before the structural comparison, so a
            // pin that is not accessible fails even when its type would match.
            if (CompareNavigatorItemAccesibility(uid, formalSideNavItem,actualSideNavItem,
                                                 formalSideDirection, isInterfaceAccess, needAreaCheckOfParam,
                                                 dataTypeConditionsList, out errorInfo) == false)
            {
                return false;
            }

            // Arrays take their own path and return from inside it; the string and structure
            // branches below never see an array formal side.
            if (formalSideMemberType.TypeClass == TypeClass.ARRAY)
            {
                isParentArray = true;
                bool actualMemberWithChild = false;
                bool formalMemberWithChild = false;
                
                // The type class alone is not enough: the type data of both containers must also
                // report an array, otherwise a generic compare error is produced.
                if (formalSideNavItem.TypeData.IsArray == false ||
                    actualSideNavItem.TypeData.IsArray == false)
                {
                    errorInfo = GenerateErrorForCompareNavigator(uid, formalSideNavItem, actualSideNavItem);
                    return false;
                }

                // The same type lookup is repeated with the extra true argument, and the two
                // results are compared like the outer types: a mismatch is accepted only for
                // supported user types.
                ISplSwType formalSideArrayMemberType =
                    IdentInfo.GetOperandSoftwareTypeFromNavigatorBase(formalSideNavItem, true);
                ISplSwType actualSideArrayMemberType =
                    IdentInfo.GetOperandSoftwareTypeFromNavigatorBase(actualSideNavItem, true);

                if ((formalSideArrayMemberType.TypeClass != actualSideArrayMemberType.TypeClass) &&
                     (IsUserTypeSupported(uid, formalSideNavItem, formalSideArrayMemberType.TypeClass,
                        actualSideNavItem, actualSideArrayMemberType.TypeClass,
                        out errorInfo) == false))
                {
                    return false;
                }

                // Array dimensions are compared under the given conditions and gate exception; any
                // dimension mismatch yields the generic compare error.
                if (((IdentInfo.CompareNavigatorItemCheckArrayDimensions(dataTypeConditionsList,
                          gateException, formalSideNavItem.TypeData.ArrayDimensions,
                          actualSideNavItem.TypeData.ArrayDimensions) ==
                     false)))
                {
                    errorInfo = GenerateErrorForCompareNavigator(uid, formalSideNavItem, actualSideNavItem);
                    return false;
                }

                // The actual side descends to its first child, or to the first sibling for a
                // partial array access, so that the element rather than the whole array is
                // type-checked; the flag tells CompareNavigatorItemCheckType that this happened.
                if ((actualSideNavItem.Children != null) && (actualSideNavItem.Children.Count > 0))
                {
                    actualSideNavItem = actualSideNavItem.Children[0];
                    actualMemberWithChild = true;
                }
                else if (IsPartialArrayAccessWithChild(actualSideNavItem) == true)
                {
                    actualSideNavItem = actualSideNavItem.Parent.Children[0];
                    actualMemberWithChild = true;
                }

                //Array of struct type mapping together ZUT is possible, therefore a further
                //decomposition of an containe with childs is necessary.
                if ((gateException == GateCheckExceptionRule.ANY_TYPE_OF_POINTER_TO_ARRAY) ||
                    (gateException == GateCheckExceptionRule.ALL_POINTER_TO_ARRAY) ||
                    (gateException == GateCheckExceptionRule.ANY_TYPE_OF_POINTER) ||
                    (gateException == GateCheckExceptionRule.ALL_POINTER))
                {
                    // The formal side is decomposed the same way only for the four pointer-related
                    // gate exceptions; for every other gate exception the formal container stays
                    // at the array level.
                    if ((formalSideNavItem.Children != null) && (formalSideNavItem.Children.Count > 0))
                    {
                        formalSideNavItem = formalSideNavItem.Children[0];
                        formalMemberWithChild = true;
                    }
                    else if (IsPartialArrayAccessWithChild(formalSideNavItem) == true)
                    {
                        formalSideNavItem = formalSideNavItem.Parent.Children[0];
                        formalMemberWithChild = true;
                    }
                }
                
                // The operand software type is the default relation type; for non-string types
                // with an element type, the element type replaces it, so a string keeps its own
                // type and is not reduced to characters.
                ISplSwType formalSideSwTypeRelations = formalSideNavItem.TypeData.OperandSoftwareType();
                ISplSwType actualSideSwTypeRelations = actualSideNavItem.TypeData.OperandSoftwareType();
                if (formalSideNavItem.TypeData.IsAnyString == false &&
                    formalSideNavItem.TypeData.ElementType != null)
                {
                    formalSideSwTypeRelations = formalSideNavItem.TypeData.ElementType.OperandSoftwareType();
                }

                if (actualSideNavItem.TypeData.IsAnyString == false &&
                    actualSideNavItem.TypeData.ElementType != null)
                {
                    actualSideSwTypeRelations = actualSideNavItem.TypeData.ElementType.OperandSoftwareType();
                }

                // The final type comparison receives the possibly descended containers and both
                // child flags; its result decides the whole array case.
                if (CompareNavigatorItemCheckType(uid, formalSideSwTypeRelations, actualSideSwTypeRelations,
                    formalSideNavItem, actualSideNavItem, gateException,
                    formalSideDirection, isInterfaceAccess,
                    isFormalSideSymbolicOnly, isActualSideSymbolicOnly, isParentArray,
                    needAreaCheckOfParam,
                    dataTypeConditionsList,
                    formalMemberWithChild, actualMemberWithChild, out errorInfo) ==
                    false)
                {
                    return false;
                }
                return true;
            }
            else if (formalSideMemberType.TypeClass == TypeClass.T_STRING ||
                     formalSideMemberType.TypeClass == TypeClass.T_BYTEARRAY)
            {
                // Strings and byte arrays are checked for length compatibility; when that check
                // fails without naming a specific error, the generic compare error is filled in so
                // callers always get a reason.
                if (IdentInfo.
                    CompareNavigatorItemCheckStringLength(uid, formalSideNavItem, actualSideNavItem,
                        isFormalSideSymbolicOnly, isActualSideSymbolicOnly, isParentArray,
                        out errorInfo) == false)
                {
                    // After a successful length check, control falls through to the shared type
                    // check below; the child count comparison is skipped for strings and byte
                    // arrays.
                    if (errorInfo.BlockLogicError == BlockLogicError.UNDEFINED_ERROR)
                    {
                        errorInfo = GenerateErrorForCompareNavigator(uid, formalSideNavItem, actualSideNavItem);
                    }
                    return false;
                }
            }
            else if (formalSideNavItem.ChildrenCount !=
                     actualSideNavItem.ChildrenCount)
            {
               // When either side is IEC_DTL, false is returned but errorInfo is left empty, so
               // the caller gets no member-count message for that case.
               if ((actualSideMemberType.TypeClass != TypeClass.IEC_DTL) && formalSideMemberType.TypeClass != TypeClass.IEC_DTL)
               {
                   errorInfo = GenerateErrorForCompareNavigatorCountMember(uid, formalSideNavItem, actualSideNavItem);
               }

               return false;
            }

            // Non-array types reach the common type check with both child flags false, since no
            // descent took place.
            if (CompareNavigatorItemCheckType(uid, formalSideMemberType, actualSideMemberType,
                    formalSideNavItem, actualSideNavItem, gateException,
                    formalSideDirection, isInterfaceAccess,
                    isFormalSideSymbolicOnly, isActualSideSymbolicOnly, isParentArray,
                    needAreaCheckOfParam,
                    dataTypeConditionsList,
                    false, false, out errorInfo) ==
                    false)
            {
                return false;
            }
            return true;
            }

        /// <summary>
        /// Check if the passed user type is supported for the pointer/derefpointer compare navigator check.
        /// </summary>
        private bool IsUserTypeSupported(
            int uid,
            IMemberContainer formalSideNavItem, TypeClass formalType,
            IMemberContainer actualSideNavItem, TypeClass actualType,
            out ErrorInfo errorInfo)
        { 
            // Null containers return false with an empty error, unlike the non-user-type case
            // below, which fills in the generic compare error.
            errorInfo = new ErrorInfo();
            if ((formalSideNavItem == null) || (actualSideNavItem == null))
            {
                return false;
            }

            // Both sides must be user types; a user type on only one side counts as a plain type
            // mismatch.
            if ((IdentInfo.IsUserType(formalType) == false) ||
                (IdentInfo.IsUserType(actualType) == false))
            {
                errorInfo = GenerateErrorForCompareNavigator(uid, formalSideNavItem, actualSideNavItem);
                return false;
            }
                
            // On non-classic PLCs, library and non-library user types may not be mixed; that
            // rejection returns false with errorInfo still empty.
            if (!IECPLObject.PLC.IsClassicPLC)
            {
                if (IsAllowedStructUDT(formalSideNavItem.TypeData.IsLibraryType, actualSideNavItem.TypeData.IsLibraryType) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when both sides agree: both are library types or neither is.
        /// </summary>
        private bool IsAllowedStructUDT(bool formalLibType, bool actualLibType)
        {
            return formalLibType == actualLibType;
        }

        
        /// <summary>
        /// Reports whether the parent data block can be used for an absolute access and, where
        /// known, its classic area size in bits. It returns false when the DB is null, unresolved
        /// external or marked DITEM. Otherwise it returns true with a size of -1 on a classic PLC,
        /// or when there is no memory layout or the DB reference is valid. In the latter case it
        /// also sets a DB_PARAMETERNR_NOT_ALLOWED error, but only for compile-time checks.
        /// Otherwise the size comes from the layout block, if present.
        /// </summary>
        private bool GetClassicBitSizeOfParent(int uid, IIdent parentDB, IIECPLObject parentBlock,
                                               bool isCompileTimeCheck, out int parentClassicBitSize,
                                               out ErrorInfo errorInfo)
        {
            parentClassicBitSize = -1;
            errorInfo = new ErrorInfo();

            if ((parentDB != null) &&
                 (!((parentDB.IdentState & IdentStates.UNRESOLVEDEXTERNAL) == IdentStates.UNRESOLVEDEXTERNAL)) &&
                 (!((parentDB.IdentState & IdentStates.DITEM) == IdentStates.DITEM)))
            {                                
                if (IECPLObject.PLC.IsClassicPLC == true)
                {
                    return true;
                }

                // The null-conditional chain makes a missing block, interface or layout all lead
                // to the no-layout case.
                IBlockMemoryLayout parentMemoryLayout = parentBlock?.BlockInterface?.BlockMemoryLayout;
                if (parentMemoryLayout == null ||
                    ((parentDB.IdentState & IdentStates.DBREFVALID) == IdentStates.DBREFVALID))
                {
                    if (isCompileTimeCheck == true)
                    {
                        errorInfo = new ErrorInfo(uid, BlockLogicError.DB_PARAMETERNR_NOT_ALLOWED,
                                                  new object[] { parentDB.Display() });
                    }
                }
                else
                {
                    // If the layout has no block, the size stays -1 and the method still returns
                    // true, so callers see neither a size nor an error.
                    if (parentMemoryLayout.Block != null)
                    {
                        parentClassicBitSize = parentMemoryLayout.Block.ClassicAreaSize;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies only to global accesses; any other ident returns true regardless of the incoming
        /// result. It appends either an error or an ABSOLUTE_ACCESS_INFO note to errorInfoList and
        /// returns the updated result. When the parent DB is unusable, it reports DB_NOT_EXISTING
        /// instead, leaving result as passed.
        /// </summary>
        private bool CheckOffsetOfAbsolutAccess(int uid, IIdent ident, bool isCompileTimeCheck,
                                                IList<DataTypeConditions> dataTypeConditionsList,
                                                List<ErrorInfo> errorInfoList, bool result)
        {
            ErrorInfo parentErrorInfo;
            int parentClassicBitSize = -1;

            if (!(ident is IGlobalAccess))
            {
                return true;
            }

            IGlobalAccess globalAccess = (IGlobalAccess)ident;
            IIdent parentDB = IdentManager.Get(globalAccess.DBRefID);

            if (GetClassicBitSizeOfParent(uid, parentDB, globalAccess.GetBlockBL(), isCompileTimeCheck,
                                          out parentClassicBitSize, out parentErrorInfo) == true)
            {
                // A size of -1 with a non-zero error UId means GetClassicBitSizeOfParent produced
                // an error, which is forwarded as the failure.
                if ((parentClassicBitSize == -1) && (parentErrorInfo.UId != 0))
                {
                    errorInfoList.Add(parentErrorInfo);
                    result = false;
                }
                else
                {
                    // The access must end within the area: for example, AbsOffset 80 with BitSize
                    // 16 gives endOffset 96, and with a classic size of 64 bits this reports an
                    // invalid pointer with 64 / 8 = 8 bytes. The uint and int operands are
                    // compared as long values, so the -1 case is handled by the explicit check
                    // rather than by wraparound.
                    uint endOffset = globalAccess.AbsOffset + globalAccess.BitSize;
                    if ((endOffset > parentClassicBitSize) && (parentClassicBitSize != -1))
                    {
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.INVALID_POINTER_SIMATIC_DATABASE,
                            new object[] { (parentClassicBitSize / 8).ToString(), globalAccess.DBNumber }));
                        result = false;
                    }
                    else
                    {
                        // An unknown size (-1) without an error also lands here and only produces
                        // the informational message.
                        errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.ABSOLUTE_ACCESS_INFO));
                    }
                }
            }
            else
            {
                // The DB is named by number by default, for example number 5 gives "DB5". A DITEM
                // block with a non-empty display name uses that name instead.
                string dbName = "DB" + globalAccess.DBNumber.ToString();
                if ((parentDB != null) &&
                    ((parentDB.IdentState & IdentStates.DITEM) == IdentStates.DITEM))
                {
                    string displayName = parentDB.Display();
                    if (!string.IsNullOrEmpty(displayName))
                    {
                        dbName = displayName;
                    }
                }

                // The missing-DB error is suppressed only when the conditions list contains
                // NO_DB_CHECK; a null list always reports it.
                if ((dataTypeConditionsList == null) ||
                    (dataTypeConditionsList.Contains(DataTypeConditions.NO_DB_CHECK) == false))
                {
                    errorInfoList.Add(new ErrorInfo(uid, BlockLogicError.DB_NOT_EXISTING,
                        new object[] { "0", dbName, "" }));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when every direct child has the given operand type and is not an array, is
        /// public unless the ident is an interface access, and is not user read-only. Children
        /// without type data skip only the type test. An UNDEFINED type or a null parent gives
        /// false, while a parent with no children gives true.
        /// </summary>
        private bool CheckIsAllMemberSameType(TypeClass memberType, IMemberContainer parentMember, bool isIdentInterfaceAccess)
        {
            if (memberType == TypeClass.UNDEFINED)
            {
                return false;
            }

            if (parentMember == null)
            {
                return false;
            }

            foreach (IMember childMember in parentMember.Children)
            {
                if (childMember.TypeData != null)
                {
                    if ((childMember.TypeData.OperandType != memberType) || childMember.TypeData.IsArray)
                    {
                        return false;
                    }
                }

                if (!isIdentInterfaceAccess && (childMember.Accessibility != Accessibility.Public))
                {
                    return false;
                }

                if (childMember.IsUserReadOnly)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when the member itself, or its direct parent, has a user type; only these two
        /// levels are inspected, and a null member gives false.
        /// </summary>
        private bool IsParentStructOrUDT(IIdent ident, IMemberContainer parentMember)
        {
            if ((parentMember != null) && IdentInfo.IsUserType(parentMember.TypeData.OperandType))
            {
                return true;
            }

            if ((parentMember != null) && (parentMember.Parent != null) &&
                IdentInfo.IsUserType(parentMember.Parent.TypeData.OperandType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Evaluates the array element or struct member conditions for an ident and reports the
        /// container that was judged. When the list is null, holds none of the four relevant
        /// conditions, or holds the INOUT condition while the pin is not InOut, the check does not
        /// apply and true is returned with no error. Otherwise a default error is chosen up front
        /// and cleared only when a rule succeeds.
        /// </summary>
        private bool CheckIsIdentArrayElementOrStructMemberInternal(int uid, IIdent ident,
            IList<DataTypeConditions> dataTypeConditionsList, PinDirection formalSideDirection,
            TypeClass expectedType, out ErrorInfo errorInfo, out IMemberContainer parentMember)
        {
            parentMember = null;
            bool isValid = false;

            if ((dataTypeConditionsList == null) ||
                ((dataTypeConditionsList.Contains(DataTypeConditions.ARRAY_ELEMENT_OR_STRUCT_MEMBER) == false) &&
                 (dataTypeConditionsList.Contains(DataTypeConditions.ARRAY_ELEMENT_OR_STRUCT_MEMBER_SAME_TYPE) == false) &&
                 (dataTypeConditionsList.Contains(DataTypeConditions.STRUCT_OF_BOOL_AS_BITSTRING) == false) &&
                 (dataTypeConditionsList.Contains(DataTypeConditions.ARRAY_ELEMENT_OR_STRUCT_MEMBER_INOUT) == false)) ||
                (dataTypeConditionsList.Contains(DataTypeConditions.ARRAY_ELEMENT_OR_STRUCT_MEMBER_INOUT) &&
                 (formalSideDirection != PinDirection.InOut)))
            {
                errorInfo = new ErrorInfo();
                return true;
            }

            // The same-type style conditions share one default error and the plain condition uses
            // another, so a failure reports which rule family was not met.
            if (dataTypeConditionsList.Contains(DataTypeConditions.ARRAY_ELEMENT_OR_STRUCT_MEMBER_INOUT) ||
                dataTypeConditionsList.Contains(DataTypeConditions.ARRAY_ELEMENT_OR_STRUCT_MEMBER_SAME_TYPE) ||
                dataTypeConditionsList.Contains(DataTypeConditions.STRUCT_OF_BOOL_AS_BITSTRING))
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.NO_ARRAY_ELEMENT_OR_STRUCT_MEMBER_SAME_TYPE);
            }
            else
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.NO_ARRAY_ELEMENT_OR_STRUCT_MEMBER);
            }

            if (ident == null)
            {
                return false;
            }

            // parentMember normally becomes the member's parent. For STRUCT_OF_BOOL_AS_BITSTRING
            // it is the addressed struct itself, and member moves to its first child, so the
            // checks below look at that struct's members.
            IMemberContainer member = GetInterfaceMember(ident);
            if (member != null)
            {
                if (member.Parent != null)
                {
                    parentMember = member.Parent;
                    if (dataTypeConditionsList.Contains(DataTypeConditions.STRUCT_OF_BOOL_AS_BITSTRING))
                    {
                        parentMember = member;
                        if ((parentMember.Children != null) && (parentMember.Children.Count > 0))
                        {
                            member = member.Children[0];
                        }
                    }
                }
                else if (ident is ISimpleAccess)
                {
                    parentMember = member;
                    if (dataTypeConditionsList.Contains(DataTypeConditions.STRUCT_OF_BOOL_AS_BITSTRING) &&
                        (parentMember.Children != null) && (parentMember.Children.Count > 0))
                    {
                        member = member.Children[0];
                    }
                }

                // Being an element of an array always satisfies the condition, whichever of the
                // four conditions is active.
                if ((member.Parent != null) && member.Parent.TypeData.IsArray)
                {
                    errorInfo = new ErrorInfo();
                    isValid = true;
                }

                if (!isValid)
                {
                    // Struct members qualify only under the same-type style conditions; under the
                    // plain ARRAY_ELEMENT_OR_STRUCT_MEMBER condition, a struct member that is not
                    // an array element stays invalid.
                    if (dataTypeConditionsList.Contains(DataTypeConditions.ARRAY_ELEMENT_OR_STRUCT_MEMBER_INOUT) ||
                        dataTypeConditionsList.Contains(DataTypeConditions.ARRAY_ELEMENT_OR_STRUCT_MEMBER_SAME_TYPE) ||
                        dataTypeConditionsList.Contains(DataTypeConditions.STRUCT_OF_BOOL_AS_BITSTRING))
                    {
                        if (IsParentStructOrUDT(ident, parentMember))
                        {
                            TypeClass memberType = member.TypeData.OperandType;
                            if (dataTypeConditionsList.Contains(DataTypeConditions.STRUCT_OF_BOOL_AS_BITSTRING))
                            {
                                // For a bit-string mapping every member must be BOOL, and the
                                // member count must equal the bit length of the expected type. For
                                // example, an expected type with a bit length of 16 needs exactly
                                // 16 BOOL members, otherwise WRONG_MEMBER_COUNT reports 16.
                                if (memberType != TypeClass.IEC_BOOL)
                                {
                                    errorInfo = new ErrorInfo(uid, BlockLogicError.DATA_TYPE_NOT_ALLOWED,
                                                              new object[] { member.TypeName });
                                    return isValid;
                                }

                                int expectedBitLength = IdentInfo.BitLength(expectedType);
                                if (expectedBitLength != parentMember.ChildrenCount)
                                {
                                    errorInfo = new ErrorInfo(uid, BlockLogicError.WRONG_MEMBER_COUNT,
                                                              new object[] { expectedBitLength.ToString() });
                                    return isValid;
                                }
                            }

                            // The final same-type test uses the member's own type as the
                            // reference, so all siblings must match the first or addressed member.
                            if (CheckIsAllMemberSameType(member.TypeData.OperandType, parentMember, ident is IInterfaceAccess))
                            {
                                errorInfo = new ErrorInfo();
                                isValid = true;
                            }
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Runs the internal check with only ARRAY_ELEMENT_OR_STRUCT_MEMBER, so success means the
        /// ident is an element of an array and parentMember is that array. It then rejects arrays
        /// with a dynamic dimension with DATA_TYPE_NOT_ALLOWED, naming the type. A failed internal
        /// check returns false with its error.
        /// </summary>
        private bool CheckIsIdentElementOfArrayWithoutDynamicDimensions(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            errorInfo = new ErrorInfo();
            PinDirection formalSideDirection = PinDirection.None;
            List<DataTypeConditions> dataTypeConditionsList = new List<DataTypeConditions>()
            {
                DataTypeConditions.ARRAY_ELEMENT_OR_STRUCT_MEMBER
            };
            IMemberContainer parentMember;

            if (CheckIsIdentArrayElementOrStructMemberInternal(uid, ident, dataTypeConditionsList, formalSideDirection,
                                                               TypeClass.UNDEFINED, out errorInfo, out parentMember))
            {
                if ((parentMember != null) && parentMember.TypeData.IsArray &&
                    IdentInfo.CheckHaveIdentDynamicDimension(parentMember.TypeData.ArrayDimensions))
                {
                    string typeName = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, parentMember);
                    errorInfo = new ErrorInfo(uid, BlockLogicError.DATA_TYPE_NOT_ALLOWED, new object[] { typeName });
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts a non-periphery simple access, or any ident that is an element of an array
        /// without dynamic dimensions. The array check runs first so that its specific error can be
        /// kept when the operand is rejected.
        /// </summary>
        private bool CheckSetResetBitFieldOperand(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            errorInfo = new ErrorInfo();
            bool isArrayElement = CheckIsIdentElementOfArrayWithoutDynamicDimensions(uid, ident, out errorInfo);

            // Periphery simple accesses are always rejected, before the array result is
            // considered.
            if ((ident is ISimpleAccess) &&
                (((ISimpleAccess)ident).SimAccModifier == SimpleAccessModifier.PERIPHERY))
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.OPERAND_NOT_ALLOWED);
                return false;
            }

            if (!(ident is ISimpleAccess) && !isArrayElement)
            {
                // A more specific error from the array check is kept; the generic
                // OPERAND_NOT_ALLOWED is used only when none was set.
                if (errorInfo.BlockLogicError == BlockLogicError.UNDEFINED_ERROR)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.OPERAND_NOT_ALLOWED);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Limits the number of access objects in an interface or global access path. For example,
        /// five objects with a maximum of 3 fail and report the name at index 3, the first one
        /// beyond the limit. Idents that are not ISimaticStorage return false with an empty name,
        /// while other storage kinds have no path here and pass.
        /// </summary>
        private bool CheckAccessPathLength(IIdent ident, int maxLengthOfAccessPath, out string failedMemberName)
        {
            failedMemberName = "";
            if (!(ident is ISimaticStorage))
            {
                return false;
            }

            IAccessObject[] accessObjects = null;
            if (ident is IInterfaceAccess)
            {
                accessObjects = ((ISimaticStorageExtended)ident).AccessObjects;
            }
            else if (ident is IGlobalAccess)
            {
                accessObjects = ((ISimaticStorageExtended)ident).AccessObjects;
            }

            if ((accessObjects != null) && (accessObjects.Length > maxLengthOfAccessPath))
            {
                failedMemberName = accessObjects[maxLengthOfAccessPath].Name;
                return false;
            }

            return true;
        }

		/// <summary>
		/// Finds the block behind an ident. A type operand gives its block first, and for interface
		/// or global accesses the block from the member's type data replaces it whenever a member
		/// exists. Other idents give null.
		/// </summary>
		private IIECPLObject GetIdentBlock(IIdent ident)
		{
            IIECPLObject result = null;
			if (ident is ITypeOperand)
			{
				result = ((ITypeOperand)ident).GetBlockBL();
			}
			if ((ident is IInterfaceAccess) || (ident is IGlobalAccess))
			{
                IMember member = ((ISimaticStorage)ident).GetMember();
				if (member != null)
				{
					result = member.TypeData.GetExternalBlockLogic();
				}
			}
			return result;
		}
		/// <summary>
		/// Returns the block from the member's type data, with no null check on the member.
		/// </summary>
		private static IIECPLObject GetBlock(IMember member)
		{
			return member.TypeData.GetExternalBlockLogic();
		}

        /// <summary>
        /// True only for a storage ident whose member is not an array and whose library block
        /// reference has the part name "ResolvedSymbol", compared with a case-sensitive Equals.
        /// Missing storage, member or reference gives false.
        /// </summary>
        private bool IsResolvedSymbolMember(IIdent ident)
        {
            ISimaticStorage storage = ident as ISimaticStorage;
            if (storage == null)
            {
                return false;
            }

            IMember member = storage.GetMember();
            if (member == null)
            {
                return false;
            }

            LibBlockRef libBlockRef = member.TypeData.LibBlockRef;
            if (libBlockRef == null)
            {
                return false;
            }

            if (!member.TypeData.IsArray && libBlockRef.PartName.Equals("ResolvedSymbol"))
            {
                return true;
            }

            return false;
        }
        
#endregion own check methods

#endregion private methods

    }
}
