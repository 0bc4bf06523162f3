using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Auto.Settings;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Specification;
using PlusOperation = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// This class holds util methods which are used in Expand.
    /// This class is internal to the PlusExpand infrastructure.
    /// </summary>
    public partial class PlusExpandUtilities : IPlusExpandUtilities
    {
        /// <summary>
        /// Given a formal parameter, determines the FormalParameterType from it.
        /// </summary>
        /// <param name="formalParameter">The formal parameter from which the PlusFormalParameterType is to be determined</param>
        /// <returns>FormalParameterType - The formal parameter type</returns>
        public static FormalParameterType FindFormalMatrixType(IBlockParameterInfo formalParameter)
        {
            if (formalParameter == null)
                throw new ArgumentNullException("formalParameter");

            bool isStruct = IsStruct(formalParameter.Type.TypeClass);
            TypeClass typeClass = formalParameter.Type.TypeClass;
            // Check order matters: pointer, ANY/VARIANT, number, typed pointer and instance types
            // are classified before the REF_TO and struct checks, so a struct-class type with one
            // of those type classes never reaches the struct switch.
            if (typeClass == TypeClass.POINTER)
            { return FormalParameterType.PointerIn_InOut_Out; }
            else if (typeClass == TypeClass.OTHER_ANY || typeClass == TypeClass.VARIANT)
            { return FormalParameterType.AnyIn_InOut_Out; }
            else if ((typeClass == TypeClass.SIGNED8 || typeClass == TypeClass.SIGNED16) |
                     (typeClass == TypeClass.SIGNED32 || typeClass == TypeClass.SIGNED64) |
                     (typeClass == TypeClass.OTHER || typeClass == TypeClass.UINT8))
            {
                // Number types are accepted only in the Input section; any other section, Return
                // included, throws instead of falling back to the simple classification.
                switch (formalParameter.Section)
                {
                    case global::Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input:
                        return FormalParameterType.NumberIn;
                    default:
                        throw new PlusExpandException("Section not allowed for number parameter:" + formalParameter.Section);
                }
            }
            else if (typeClass == TypeClass.TYPED_POINTER)
            {
                return FormalParameterType.Typed_Pointer;
            }
            else if (typeClass == TypeClass.FBINSTANCE || typeClass == TypeClass.FUNCTIONOBJECT || typeClass == TypeClass.LIB_FC_INSTANCE)
            {
                // The object is either an instance type or a function object.
                return FormalParameterType.Instance_Of;
            }
            else if (formalParameter.GetMember().TypeData.RefTo != RefToKind.NONE)
            {
                return FormalParameterType.REF_TO;
            }
            else if (isStruct)
            {
                switch (formalParameter.Section)
                {
                    case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input:
                        return FormalParameterType.StructuredIn;
                    case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output:
                    case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Return:
                        return FormalParameterType.StructuredOut;
                    case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut:
                        return FormalParameterType.StructuredInOut;
                    default:
                        throw new PlusExpandException("Section not handled: " + formalParameter.Section);
                }
            }
            else
            {
                // Everything not matched above is a simple type; sections outside Input, Output,
                // Return and InOut throw.
                switch (formalParameter.Section)
                {
                    case global::Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input:
                        return FormalParameterType.SimpleIn;
                    case global::Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output:
                    case global::Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Return:
                        return FormalParameterType.SimpleOut;
                    case global::Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut:
                        return FormalParameterType.SimpleInOut;
                    default:
                        throw new PlusExpandException("Section not handled: " + formalParameter.Section);
                }
            }
        }

        /// <summary>
        /// If the top most access is an array type , gets the info about the element type and returns the
        /// element type as top type. Otherwise returns the top type itself.
        /// </summary>
        /// <param name="interfaceAccess">the interace access</param>
        /// <returns> the top most type or if array the element type of array</returns>
        internal static TypeClass GetTopType(ISimaticStorage interfaceAccess)
        {
            TypeClass topType = interfaceAccess.TopType;

            // For arrays the element type of the first base access object is returned, so an array
            // of structs reports the struct's type class.
            if (topType == TypeClass.ARRAY)
            {
                IBaseAccessObject baseAccessObject = interfaceAccess.BaseAccessObjects[0];
                topType = baseAccessObject.ArrayType.TypeClass;
            }
            return topType;
        }

        /// <summary>
        /// Reserves any idents that are referenced by operands in later statements that the statement
        /// object refers to, but wich are not reachable within this subreed (via LifetimeStarts without section keyword).
        /// This is necessary if the refto-reference of the refOperand is marked with keep-alive-flag.
        /// These idents will not be used as intermediate results until the refOperand gets no longer used (via LifetimeEnds)
        /// and because of that free the reservation.
        /// </summary>
        /// <returns>the list of all reserved idents (dirties as INativeIdent)
        /// if the refOperand is not used as reference with the keep-alive-flag, then this method returns null (without performing any actions).</returns>
        internal static IList<IIdent> ReserveIdentsForKeepAliveOperand(IList<IBaseStatement> plusStatements, int stmtIndex, IPlusStatement plusStatement, IReference refOperand)
        {
            if (plusStatement == null)
                throw new ArgumentNullException("plusStatement");

            // A null statement list also yields null, even for a keep-alive operand.
            if (plusStatements == null)
                return null;

            // Without the keep-alive flag nothing is reserved and null is returned, which callers
            // must tell apart from an empty list meaning "keep-alive, but nothing to reserve".
            if (!refOperand.KeepAlive) // ok, so refOperand uses default lifetime, no more checks neccessary!
                return null;

            // ok, refOperand is used as refto-operand with keep-alive-falg, so we have to search for all
            // idents that we need to reserve, because its lifetime is greater than the existing one until this reference is released.
            var reservedIdents = new List<IIdent>();

            // The iteration starts with the statement, which follows the current stmt
            for (var i = stmtIndex + 1; i < plusStatements.Count; ++i)
            {
                // The cast assumes every statement in the list is an IPlusStatement; any other
                // statement type throws InvalidCastException.
                var statement = (IPlusStatement)plusStatements[i];

                // First check for lifetime starts in every iteration.
                // So we are sure, that we will find all lifetime starts.
                if (statement.LifetimeStarts != null)
                {
                    // Lifetime starts of the stopping statement are reserved too, because this
                    // loop runs before the end check below.
                    foreach (var ident in statement.LifetimeStarts)
                    {
                        // Only native idents not already reserved are taken, so idents reserved
                        // elsewhere are neither listed nor released later by
                        // UnReserveIdentsForKeepAliveOperand.
                        if (ident is INativeIdent && !((INativeIdent)ident).Reserved)
                        {
                            ((INativeIdent)ident).Reserved = true;
                            reservedIdents.Add(ident);
                        }
                    }
                }

                // Now check for end of reference - This is independent from SplReference or SplReferenceKeepAlive
                if (plusStatement.Operation == PlusOperation.SPL_REFERENCE_END)
                {
                    // RealStatUId of -1 means no linked statement, so the scan continues to the
                    // end.
                    if (plusStatement.RealStatUId != -1 && plusStatement.RealStatUId == statement.UId)
                        // ok, we found the corresponding end of reference (for a SplReference(Keep-Alive)! so we could stop
                        break;
                }
                else if (plusStatement.UId == statement.RealStatUId)
                    // ok, we found the corresponding pre-statement for a SplReleaseReference(Keep-Alive)! so we could stop
                    break;
            }

            return reservedIdents;
        }

        /// <summary>
        /// Unreserve the reserved idents given as list (creates all empty slots again).
        /// </summary>
        /// <param name="reservedIdents"></param>
        internal static void UnReserveIdentsForKeepAliveOperand(IList<IIdent> reservedIdents)
        {
            if (reservedIdents == null || reservedIdents.Count == 0)
                return;

            // Every entry must be an INativeIdent; the reserve method only adds such idents, so
            // lists it returned are safe to pass here.
            foreach (INativeIdent ident in reservedIdents)
            {
                ident.Reserved = false;
            }
        }

        internal static bool DoesPLCSupportReferences(VELVOTROInfo target)
        {
            if (target == null)
                return false;

            // Assumes the target always provides the internal feature set; a null feature set
            // would throw here.
            IInternalFeatureSet featureSet = target.GetFeatureSet<IInternalFeatureSet>();

            return featureSet.IsNonPersistentReferenceSupported();
        }

        /// <summary>
        /// Checks if the member is contained in a multiinstance and returns the section of the topmost FBT-Variable
        /// </summary>
        /// <param name="member"></param>
        /// <param name="fbtSection">Section of topmost FB-Variable</param>
        /// <returns></returns>
        public static bool IsInsideMultiInstance(IMember member, out global::Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section fbtSection)
        {
            fbtSection = global::Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.NoSection;
            if (member == null)
                return false;

            // Finds the member directly under a section of a member view; its parent is therefore
            // taken as the section object whose Section is reported.
            var memberPathTop = WalkToTopmostFirstLevelMember(member);
            var memberPathFBT = (IMember)memberPathTop.Parent;
            var memberPathTypeData = memberPathTop.TypeData;

            // Only the topmost first-level member decides; nested multi-instance flags below it
            // are not checked.
            if (!memberPathTypeData.IsMultiInstance)
                return false;

            fbtSection = memberPathFBT.Section;
            return true;
        }

        public static bool IsGrantLengthNeeded(IOperand operand)
        {
            if (operand == null)
                return false;

            if (operand is IInterfaceAccess)
            {
                // All three conditions must hold: temp section, type-safe accessed area and a
                // structured type.
                if (((IInterfaceAccess)operand).Section == global::Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Temp)
                    if (IsTypeSafe(((IInterfaceAccess)operand).AccessedArea))
                        if (IsStruct(operand.Type.TypeClass))
                            return true;
            }

            return false;
        }

        #region Check if reference

        public static bool IsAccessDeref(IIdent operand)
        {
            if (operand == null)
                return false;

            if (!(operand is IInterfaceAccess))
                return false;

            var interfaceAccess = (IInterfaceAccess)operand;
            if (interfaceAccess is ISimaticStorage && ((ISimaticStorage)interfaceAccess).ContainsDereference())
                return true;

            return false;
        }

        public static bool IsAccessDerefOfFbt(IIdent operand)
        {
            if (!IsAccessDeref(operand))
                return false;

            // Only the first base access object is inspected; a dereference deeper in the path
            // with an FB type is not detected here.
            var accessedType = ((IInterfaceAccess)operand).BaseAccessObjects[0]?.Type as ISplReferenceType;
            var referencedType = accessedType?.ReferencedType;
            if (referencedType != null && referencedType.TypeClass == TypeClass.FBTYPE)
                return true;

            return false;
        }

        public static bool IsAccessRef_ToOrDerefOfFBT(IOperand operand)
        {
            return IsAccessRef_ToFBT(operand) || IsAccessDerefOfFbt(operand);
        }

        public static bool IsAccessRef_ToFBT(IOperand operand)
        {
            var type = operand?.Type as ISplReferenceType;
            if (type == null)
                return false;

            // ReferencedType is assumed non-null for reference types, unlike in
            // IsAccessDerefOfFbt, which guards it.
            return type.ReferencedType.TypeClass == TypeClass.FBTYPE;
        }

        //if the access is dereferenced at last level one adds the tag "none" in the end
        //if accessMember > AccessObjects > ToString => [5:"noSymbol"|DerefFlagsRefBit:"none"]
        public static bool IsAccessDerefAtLastLevel(IIdent operand)
        {
            if (operand == null)
                return false;

            if (!(operand is IInterfaceAccess))
                return false;

            var interfaceAccess = operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorageExtended;
            //if it is a graphical operand, we have no Access Object! - we can skip this:
            if (interfaceAccess == null || interfaceAccess.AccessObjects == null)
                return false;

            // Assumes AccessObjects is non-empty; an empty array throws IndexOutOfRangeException.
            if (interfaceAccess.AccessObjects[interfaceAccess.AccessObjects.Length - 1].DerefFlagsValue == DerefFlags.NONE)
                return true;

            return false;
        }

        public static bool IsRootTempReference(IIdent operand)
        {
            if (operand == null)
                return false;

            if (!(operand is IInterfaceAccess))
                return false;

            var interfaceAccess = operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorageExtended;
            //if it is a graphical operand, we have no Access Object! - we can skip this:
            if (interfaceAccess == null || interfaceAccess.AccessObjects == null)
                return false;

            // Root temp reference: the first access level is not dereferenced and its member is an
            // InOut or TempOutput parameter.
            if (interfaceAccess.AccessObjects[0].DerefFlagsValue == DerefFlags.NONE)
            {
                var member = interfaceAccess.AccessObjects[0].GetMember();
                if (member.ParameterAccess == global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.InputOutput || member.ParameterAccess == global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.ParameterAccess.TempOutput)
                    return true;

                return false;
            }

            return false;
        }

        public static bool IsAccessDerefArray(IIdent operand)
        {
            if (operand == null)
                return false;

            if (!(operand is IInterfaceAccess))
                return false;

            var interfaceAccess = operand as IInterfaceAccess;

            // Unlike the other checks, an empty access object array is tolerated and yields false.
            if (interfaceAccess.AccessObjects != null && interfaceAccess.AccessObjects.Length != 0)
            {
                if (((IBaseAccessObject)interfaceAccess.AccessObjects[0]).DerefFlagsValue == DerefFlags.ARRAY)
                    return true;
            }

            return false;
        }
        #endregion

        private static IMember WalkToTopmostFirstLevelMember(IMember member)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            IMember memberPath = member;
            // Climbs parents until a member sits directly under a section owned by a member view;
            // if the climb reaches a non-member parent the loop ends with null and throws below.
            while (memberPath != null)
            {
                // Parent is assumed non-null for every member on the path.
                if (memberPath.Parent.IsSection && (memberPath.Parent.Parent as IMemberView) != null)
                    break;

                memberPath = memberPath.Parent as IMember;
            }
            if (memberPath == null)
                throw new System.InvalidOperationException("failed to find firstlevel-member for member: " + member.Name);

            return memberPath;
        }
    }
}
