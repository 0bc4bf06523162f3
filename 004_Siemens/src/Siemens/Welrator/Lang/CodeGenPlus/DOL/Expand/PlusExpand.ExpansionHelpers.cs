using System;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.MC7plus;
using Siemens.Welrator.PlcLanguages.NamedValueTypes;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguagesTypes;
using Siemens.Welrator.Lang.CodeGenPlus.Internal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Build;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Convert;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Test;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Memory;
using Siemens.Welrator.Lang.Platform.DOLExternal.Util;
using Siemens.Welrator.Lang.Types.DOLExternal;
using RuntimeId = Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using TypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Procedures;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>Lower the high level statements and types to low level
    /// statements and types.
    /// Further on, all identifiers are mapped to their native pendants,
    /// wherever this is possible.</summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        //////////////////////////////////////////////////////////////////////
        #region Persitent Expansion helper

        /// <summary>
        /// Generates the IN-part of the parameter call.
        /// </summary>
        /// <param name="formalParameter">The formal parameter data.</param>
        /// <param name="actualParameter">The actual parameter.</param>
        private void GetCallInSequence(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // The call pointer addresses the formal parameter's native slot; every copy-in
            // statement below writes through it.
            INativeIdent formalIdent = NewCallPointer(formalParameter.NativeLocation); //lifetime internal

            ITypeData formalType = formalParameter.Member.TypeData;
            IMember actualIdentMember;
            // The out member is used unconditionally on the next line, so IsReference must always
            // supply it, even when the actual is not a reference.
            bool isActualIdentReference = IsReference(actualParameter.AccessIdent, out actualIdentMember);
            ITypeData actualIdentType = actualIdentMember.TypeData;

            // Special case Destination is a variant -> convert the address part into a REF
            if (actualParameter.Type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VARIANT)
            {
                // A VARIANT actual is handled completely here, so none of the persistence, array
                // or string rules below apply to it.
                VariantToRefForFcCalls(formalIdent, formalParameter.Member, actualParameter, actualIdentType, InsertPos.CopyIn);
                return;
            }

            // Special case source is a Variant in a CALL FC
            if (formalType.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VARIANT)
            {
                // Checked after the VARIANT actual case, so when both sides are VARIANT the
                // actual-side conversion wins.
                VariantFromRef(formalIdent, actualParameter.AccessIdent, actualIdentMember, InsertPos.CopyIn);
                return;
            }

            // Dynamic strings are rejected before any copy-in statement is generated for this
            // parameter.
            if (IsStringDyn(actualIdentType))
            {
                // A destination parameter must not be a dynamic string
                ThrowCompilerError("Destination not allowed");
            }
            bool isFormalPersistent = IsPersistent(formalParameter.Member);
            // A formal counts as a reference whenever RefTo is anything other than NONE, whatever
            // kind of reference it is.
            bool isFormalRef = (formalType.RefTo != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.NONE);
            bool isActualArray = actualIdentType.IsArray;
            bool isFormalContainsDyn = TypeDataUtilities.ContainsDynamicDimensions(formalType);
            bool isActualIdentContainsDyn = TypeDataUtilities.ContainsDynamicDimensions(actualIdentType);
            // The branches below are chosen by three things in turn: whether the actual is
            // persistent, whether it is an array, and whether either side has runtime bounds.
            if (IsPersistent(actualIdentMember))
            {
                if (isFormalPersistent)
                {
                    // When both sides are persistent, no copy-in is generated here.
                    return;
                }
                // Source is a persistent.
                if (!isActualArray)
                {
                    // Source is scalar.
                    if (!isFormalRef)
                    {
                        // A persistent scalar passed to a by-value formal gets no copy-in
                        // statement from this method.
                        return;
                    }
                    // Formal parameter is a scalar IN parameter -> POINTER
                    INativeIdent tmp1 = DerefSimplePers(actualParameter.Operand, actualParameter.SizeInBytesActual, true, InsertPos.CopyIn);
                    // The dereferenced address of the persistent scalar is moved into the operand,
                    // so the callee receives a pointer to the data.
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(tmp1, actualParameter.Operand as INativeIdent));

                    return;
                }

                // Source is an array.
                if (isActualIdentContainsDyn)
                {
                    // Source is a static array of given bounds with a dynamic array of runtime bounds contained
                    // e.g. "Value_ARG[8][0..n]"

                    INativeIdent ptrIdentToDynBounds = DerefDynNonBoolPers(actualParameter.Operand as INativeIdent, actualIdentType, InsertPos.CopyIn);
                    // The dereference above runs in both branches, so a by-value formal with fixed
                    // bounds and a by-reference formal both start from the same bounds pointer.
                    if (!isFormalRef)
                    {
                        // Formal parameter is an array by value -> Copy persistent bounds (2 * 2 * n) + data block (m)
                        if (isFormalContainsDyn)
                        {
                            // Formal parameter is an array with unspecified bounds -> copy data block (m)
                            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(ptrIdentToDynBounds, actualParameter.Operand as INativeIdent));
                        }
                        else
                        {
                            // Formal parameter is an array with specified bounds -> copy bounds including data blockn(n * 2 * 2 + m
                            DynRefArrayToRefArray(ptrIdentToDynBounds, actualParameter.Operand as INativeIdent, actualIdentType, actualIdentType.ArrayDimensions.Length, true, InsertPos.CopyIn);
                        }
                    }
                    else
                    {
                        // When the formal also has runtime bounds, the bounds travel with the
                        // reference instead of being rebuilt from the formal's static dimensions.
                        if (isFormalContainsDyn)
                        {
                            // Formal parameter is an array with unspecified bounds (VAR_IN_OUT, VAR_IN, VAR_TEMP, VAR_OUT ...
                            // All persistent bounds are copied in both directions

                            bool isFormalParamStructArray = IsStructType(formalType.ElementType.OperandType);
                            // For struct element arrays the whole fat pointer is copied
                            // unconditionally; other element types only move the address.
                            if (isFormalParamStructArray)//unconditional copy of fat pointer in this case
                            {
                                RefToRefInOutFb2AndCRefToLocalIRef(formalIdent, ptrIdentToDynBounds, InsertPos.CopyIn);
                            }
                            else
                            {
                                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(ptrIdentToDynBounds, actualParameter.Operand as INativeIdent));
                            }
                            // The dynamic reference is stored after the copy above in both cases,
                            // so the formal is written last.
                            StoreDynRef(formalIdent, actualParameter.AccessIdent as INativeIdent, InsertPos.CopyIn);
                        }
                        else
                        {
                            // Formal parameter is an array with specified bounds ->
                            // copy source bounds including data block (n * 2 * 2 + m
                            DynRefArrayToRefArray(ptrIdentToDynBounds, actualParameter.Operand as INativeIdent, actualIdentType, actualIdentType.ArrayDimensions.Length, true, InsertPos.CopyIn);
                        }
                    }
                }
                else
                {
                    // Source is a static array of given bounds without dynamic bounds contained
                    INativeIdent ptrIdentToArray = DerefSimplePers(actualParameter.Operand, actualParameter.SizeInBytesActual, true, InsertPos.CopyIn);
                    // Only a by-reference formal receives the array address.
                    if (isFormalRef)
                    {
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(ptrIdentToArray, actualParameter.Operand as INativeIdent));
                    }
                    // Runtime bounds are produced from the static array type when the formal
                    // declares unspecified dimensions, for example ARRAY[*].
                    if (isFormalContainsDyn)
                    {
                        // This runs after the address move, so the bounds are written for the
                        // pointer that was just set.
                        GenerateAndSetDynamicArrayBounds(ptrIdentToArray, actualParameter.Operand, InsertPos.CopyIn);
                    }
                }
            }
            else // not persistent
            {
                #region Local
                // A local actual that is itself a reference is handled completely inside this
                // branch and always returns at its end.
                if (isActualIdentReference)
                {
                    // Source is reference on local.
                    if (!isActualArray)
                    {
                        // Source is scalar.
                        if (isFormalPersistent)
                        {
                            // A persistent formal already refers to the data, so a scalar local
                            // reference needs no copy-in.
                            return;
                        }
                        if (isFormalRef)
                        {
                            // A by-value formal receives nothing at copy-in from this branch.
                            ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalIdent, actualParameter.Operand as INativeIdent));
                        }
                    }
                    else
                    {
                        // Source is an array.
                        if (!isActualIdentContainsDyn)
                        {
                            // Source is array of given bounds.
                            if (!formalType.IsArray)
                            {
                                // for structures you only need the reference (and not the actual array struct)
                                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalIdent, actualParameter.Operand as INativeIdent));
                            }
                            else if (isFormalPersistent) // array IN or IN_OUT
                            {
                                // A persistent formal whose bounds are unspecified gets no store
                                // from this branch.
                                if (!isFormalContainsDyn)
                                {

                                    // store to persistent
                                    if (actualParameter.AccessIdent is IGlobalAccess)
                                    {
                                        // TEST TestGlobalParamOutFB
                                        StoreToGlobal(formalIdent, actualParameter.AccessIdent, ((ISimaticStorage)actualParameter).GetMember(), InsertPos.CopyIn, false);
                                    }
                                    else
                                    {
                                        // Local references that are not global accesses are stored
                                        // as a dynamic reference, not through StoreToGlobal.
                                        StoreDynRef(formalIdent, actualParameter.AccessIdent as INativeIdent, InsertPos.CopyIn);
                                    }
                                }
                            }
                            else // source is local
                            {  //formal parameter is not persistent                     
                                // The address is moved first and the bounds are set after it, so
                                // they describe the freshly assigned pointer.
                                if (isFormalRef)
                                {
                                    // AddPStmnt with InsertPos.CopyIn is used here rather than
                                    // ExpandedLinkList.AddPStmntCopyIn.
                                    AddPStmnt(CreateMOVE_NADDR(formalIdent, (INativeIdent)actualParameter.AccessIdent), InsertPos.CopyIn);
                                    GenerateAndSetDynamicArrayBounds(formalIdent, actualParameter.AccessIdent, InsertPos.CopyIn);
                                }
                                else
                                {
                                    // A by-value formal with fixed bounds gets nothing at copy-in
                                    // from this branch.
                                    if (isFormalContainsDyn)
                                    {
                                        // The actual array is dereferenced into a formal that has
                                        // unspecified bounds.
                                        DRefDynArray(formalIdent, actualParameter.Operand as INativeIdent, InsertPos.CopyIn);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Source is dynamic array.
                            if (isFormalPersistent)
                            {
                                // A persistent formal gets no copy-in when the source is a dynamic
                                // array.
                                return;
                            }

                            // A formal with fixed bounds receives the source converted from a
                            // dynamic-bounds reference to a plain array reference, using the
                            // source's dimension count.
                            if (!isFormalContainsDyn)
                            {
                                // The dimension count is taken from the actual type, so the formal
                                // is assumed to have the same rank.
                                DynRefArrayToRefArray(formalIdent, actualParameter.Operand as INativeIdent, actualIdentType, actualIdentType.ArrayDimensions.Length, true, InsertPos.CopyIn);
                            }
                            else
                            {
                                // This means formal->VAR_IN_OUT, formal has dynamic bounds (e.g. ARRAY[*] OF ...
                                bool isSourceStructArray = IsStructType(actualIdentType.ElementType.OperandType);
                                //unconditional copy of fat pointer in this case
                                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalIdent, actualParameter.Operand as INativeIdent));
                                //just copy bounds, if not struct array
                                if (isFormalRef && formalType.IsArray)
                                {
                                    // The fat pointer was already moved above, so only the bounds
                                    // or the dynamic reference remain to be stored.
                                    if (isSourceStructArray)
                                    {
                                        StoreDynRef(formalIdent, actualParameter.AccessIdent as INativeIdent, InsertPos.CopyIn);
                                    }
                                    else
                                    {
                                        // The rank used here comes from the formal type, while the
                                        // plain-array branch above uses the actual's rank.
                                        CopyBounds(formalIdent, actualParameter.Operand, formalType.ArrayDimensions.Length, InsertPos.CopyIn);
                                    }
                                }
                            }
                        }
                    }
                    // Every reference path ends here, so nothing after this branch runs for a
                    // reference actual.
                    return;
                }
                else
                {
                    // Source is value.
                    if (isFormalPersistent)
                    {
                        // A persistent formal gets no copy-in from a plain value actual.
                        return;
                    }
                    if (!isActualArray)
                    {
                        // Source is scalar and destination is scalar.
                        // Read source value and write to destination.
                        // Expand to:
                        // MOVE_NADDR(DRef(actualParameter), formalIdent);
                        GenerateMc7ForSimpleToRef(formalIdent, actualParameter.Operand, ((ISimaticStorage)actualParameter.AccessIdent).GetMember(), InsertPos.CopyIn);
                    }
                    else
                    {
                        // Source is an array.
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalIdent, actualParameter.Operand as INativeIdent));
                        // For a value array the address is always moved first; bounds are added
                        // only when the actual's bounds are static.
                        if (!isActualIdentContainsDyn)
                        {
                            // Struct element arrays get bounds even when the formal has fixed
                            // dimensions.
                            if ((isFormalContainsDyn || IsStructType(actualIdentType.ElementType.OperandType)))
                            {
                                GenerateAndSetDynamicArrayBounds(formalIdent, actualParameter.AccessIdent, InsertPos.CopyIn);
                            }
                        }
                    }
                    // Both the scalar and array value paths return here.
                    return;
                }
                #endregion
            }
        }

        /// <summary>
        /// Generates the OUT-Part of the parameter call.
        /// </summary>
        /// <param name="formalParameter">The formal parameter data.</param>
        /// <param name="actualParameter">The actual parameter.</param>
        private void GetCallOutSequence(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // The OUT pass builds its own call pointer for the same native slot; it is not shared
            // with the IN pass.
            INativeIdent formalIdent = NewCallPointer(formalParameter.NativeLocation);

            ITypeData formalType = formalParameter.Member.TypeData;
            IMember actualIdentMember;
            bool isActualIdentReference = IsReference(actualParameter.AccessIdent, out actualIdentMember);
            ITypeData actualIdentType = actualIdentMember.TypeData;
            // All flags are evaluated before the VARIANT checks, unlike the IN pass which tests
            // VARIANT first.
            bool isActualIdentContainsDyn = TypeDataUtilities.ContainsDynamicDimensions(actualIdentType);
            bool isFormalContainsDyn = TypeDataUtilities.ContainsDynamicDimensions(formalType);
            bool isFormalPersistent = IsPersistent(formalParameter.Member);
            bool isActualIdentPersistent = IsPersistent(actualIdentMember);
            bool isFormalRef = (formalType.RefTo != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.NONE);
            // Special case Destination is a variant -> convert the address part into a REF
            if (actualParameter.Type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VARIANT)
            {
                // The VARIANT conversion also runs on copy-out, with the same destination and
                // source order as in the IN pass.
                VariantToRefForFcCalls(formalIdent, formalParameter.Member, actualParameter, actualIdentType, InsertPos.CopyOut);
                return;
            }

            // Special case source is a Variant in a CALL FC
            if (formalType.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VARIANT)
            {
                // Source and destination are swapped compared with the IN pass: the result flows
                // from the formal back to the actual.
                VariantFromRef((INativeIdent)actualParameter.AccessIdent, formalIdent, actualIdentMember, InsertPos.CopyOut);
                return;
            }

            // Dynamic strings are rejected on copy-out just as on copy-in.
            if (IsStringDyn(actualIdentType))
            {
                // A destination parameter must not be a dynamic string
                ThrowCompilerError("Destination not allowed");
            }

            // Only a by-reference formal with runtime bounds, bound to a persistent actual with
            // runtime bounds while the formal itself is not persistent, enters this block.
            if (isFormalContainsDyn && isFormalRef && isActualIdentContainsDyn && isActualIdentPersistent && !isFormalPersistent)
            {
                // For some reason we need to "deref" the desination array upon copy out
                bool isStructType = IsStructType(formalType.ElementType.OperandType);
                if (isStructType)
                {
                    // These statements are inserted at the copy-in position even though this is
                    // the OUT pass.
                    INativeIdent destructedVarIdent = DerefDynNonBoolPers(actualParameter.Operand as INativeIdent, actualIdentType, InsertPos.CopyIn);
                    RefToRefInOutFb2AndCRefToLocalIRef(formalIdent, destructedVarIdent, InsertPos.CopyIn);
                }
            }
            // Persistent and reference actuals end here, after the special case above has already
            // been emitted for them.
            if (isActualIdentPersistent || isActualIdentReference)
            {
                return; // persistent and reference destinations do not need to be copied out.
            }

            bool isActualIdentArray = actualIdentType.IsArray;
            // A scalar destination is written back only through a by-reference formal that is not
            // persistent.
            if (!isActualIdentArray) // Dest is scalar
            {
                if (isFormalPersistent)
                {
                    return; // formal is persistent => already a reference
                }
                if (isFormalRef) // Formal is reference
                {
                    // The trailing false is passed only on this call to
                    // RefToRefInOutFb2AndCRefToLocalIRef.
                    RefToRefInOutFb2AndCRefToLocalIRef(formalIdent, actualParameter.Operand as INativeIdent, InsertPos.CopyOut, false);
                }
            }
            else // Dest is array
            {
                if (!isActualIdentContainsDyn)
                {
                    // A formal that is not an array while the actual is one is treated as an array
                    // of structs, and its address is written through the actual's pointer.
                    if (!formalType.IsArray)
                    {
                        // special case: array of structs
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(NewPtrIndirectAccess(actualParameter.Operand as INativeIdent, true), formalIdent));
                    }
                    // Only by-value, non-persistent formals are dereferenced back into the actual
                    // array.
                    if (!isFormalPersistent && !isFormalRef)
                    {
                        DRefDynArray(actualParameter.Operand as INativeIdent, formalIdent, InsertPos.CopyOut);
                    }
                }
                else // Dest is array of dynamic bounds
                {
                    // With runtime bounds, only a non-persistent by-reference formal gets a
                    // copy-out.
                    if (isFormalPersistent || !isFormalRef)
                    {
                        return;
                    }

                    // NOTE: An TO/OUT destination in dynamic restored by GetCallInSequence.
                    if (isFormalContainsDyn && !IsStructType(formalType.ElementType.BaseOperandType))
                    {
                        // The address is written back first, then the bounds use the actual's
                        // rank; struct element arrays skip both steps.
                        ExpandedLinkList.AddPStmntCopyOut(CreateMOVE_NADDR(actualParameter.Operand as INativeIdent, formalIdent));
                        // Check if we need to set bounds and memcopy the bounds
                        CopyBounds(actualParameter.AccessIdent, formalIdent, actualIdentType.ArrayDimensions.Length, InsertPos.CopyOut);
                    }
                }
            }
        }

        #endregion
        #region Block expansion helper


        /// <summary>
        /// Generates the IN-part of the parameter call for FBs.
        /// </summary>
        /// <param name="formalParameter">The formal parameter data.</param>
        /// <param name="actualParameter">The actual parameter.</param>
        private void GetFbCallInSequence(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // The FB pass also writes through its own call pointer to the formal's native slot.
            INativeIdent formalIdent = NewCallPointer(formalParameter.NativeLocation); //lifetime internal

            ITypeData formalType = formalParameter.Member.TypeData;
            IMember actualIdentMember;
            bool isActualIdentReference = IsReference(actualParameter.AccessIdent, out actualIdentMember);
            ITypeData actualIdentType = actualIdentMember.TypeData;

            // Special case Destination is a variant -> convert the address part into a REF
            if (actualParameter.Type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VARIANT)
            {
                // FB calls use the FB-specific VARIANT handler, which does no work for local
                // formals.
                VariantToRefForFbCallsIn(formalIdent, formalParameter.Member, actualParameter, actualIdentType, InsertPos.CopyIn);
                return;
            }

            // Special case source is a Variant in a CALL FC
            if (formalType.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VARIANT)
            {
                VariantFromRef(formalIdent, actualParameter.AccessIdent, actualIdentMember, InsertPos.CopyIn);
                return;
            }

            // Dynamic strings are rejected before any FB copy-in statement is generated.
            if (IsStringDyn(actualIdentType))
            {
                // A destination parameter must not be a dynamic string
                ThrowCompilerError("Destination not allowed");
            }

            bool isFormalRef = (formalType.RefTo != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.NONE);
            bool isFormalPersistent = IsPersistent(formalParameter.Member);
            bool isActualArray = actualIdentType.IsArray;
            bool isFormalContainsDyn = TypeDataUtilities.ContainsDynamicDimensions(formalType);
            bool isActualIdentContainsDyn = TypeDataUtilities.ContainsDynamicDimensions(actualIdentType);

            // A persistent actual is handled completely inside this branch and always returns at
            // its end.
            if (IsPersistent(actualIdentMember))
            {
                //
                // Source is a persistent.
                //
                if (isFormalPersistent)
                {
                    // With static bounds the reference is copied directly; runtime bounds first go
                    // through the conversion and store below.
                    if (!isActualIdentContainsDyn)
                    {
                        CopyRef(formalIdent, actualParameter.Operand, InsertPos.CopyIn);
                    }
                    else
                    {
                        // Source is a static array of given bounds with a dynamic array of runtime bounds contained
                        // e.g. "Value_ARG[8][0..n]"

                        INativeIdent ptrIdentToDynBounds = DerefDynNonBoolPers(actualParameter.Operand as INativeIdent, actualIdentType, InsertPos.CopyIn);
                        // The rank comes from the formal type here, unlike the FC pass, which uses
                        // the actual's rank.
                        DynRefArrayToRefArray(formalIdent, actualParameter.Operand as INativeIdent, actualIdentType, formalType.ArrayDimensions.Length, true, InsertPos.CopyIn);
                        StoreDynRef(formalIdent, actualParameter.AccessIdent as INativeIdent, InsertPos.CopyIn);
                    }
                    return;
                }

                //source is scalar -> copy pointer
                if (!isActualArray)
                {
                    // Source is scalar.
                    if (!isFormalRef)
                    {
                        // A by-value formal receives the dereferenced persistent data; a
                        // by-reference formal receives nothing here.
                        INativeIdent tmp1 = DerefSimplePers(actualParameter.Operand, actualParameter.SizeInBytesActual, true, InsertPos.CopyIn);
                        ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_NADDR(formalIdent, tmp1));
                    }
                }
                // A persistent array actual with a non-persistent formal gets no copy-in at all.
                return;
            }

            #region Local
            //
            // Source is not a persistent
            //
            if (isActualIdentReference)
            {
                //
                // Source is reference on local.
                //
                if (!isActualArray)
                {
                    // Source is scalar.
                    if (!isFormalPersistent)
                    {
                        // A local scalar reference is stored only into non-persistent formals.
                        StoreDynRef(formalIdent, actualParameter.AccessIdent as INativeIdent, InsertPos.CopyIn);
                    }
                    return;
                }

                // Source is an array.
                if (!isActualIdentContainsDyn)
                {
                    // Source is array of given bounds.
                    if (isFormalPersistent)
                    {
                        // explicitly generated bounds storing
                        if (isFormalContainsDyn)
                        {
                            // Global accesses store bounds through StoreToGlobal, with true
                            // requesting the bounds as well.
                            if (actualParameter.AccessIdent is IGlobalAccess)
                            {
                                // Store to Global with bounds
                                StoreToGlobal(formalIdent, actualParameter.AccessIdent, ((ISimaticStorage)actualParameter).GetMember(), InsertPos.CopyIn, true);
                                return;
                            }
                            else
                            {
                                // The dynamic reference is stored first and the bounds are
                                // generated after it.
                                StoreDynRef(formalIdent, actualParameter.AccessIdent as INativeIdent, InsertPos.CopyIn);
                                GenerateAndSetDynamicArrayBounds(formalIdent, actualParameter.AccessIdent as INativeIdent, InsertPos.CopyIn);
                                return;
                            }
                        }
                    }
                    else // Source is local
                    {
                        // Source is local.
                        // NOTE: Case OUT destination is in FillOut
                        if (!isFormalContainsDyn)
                        {
                            // Only a formal with fixed bounds gets a copy-in here; one with
                            // unspecified bounds is left to other code.
                            if (isFormalRef)
                            {
                                AddPStmnt(CreateMOVE_NADDR(formalIdent, actualParameter.AccessIdent as INativeIdent), InsertPos.CopyIn);
                                GenerateAndSetDynamicArrayBounds(formalIdent, actualParameter.AccessIdent, InsertPos.CopyIn);
                            }
                            else
                            {
                                INativeIdent destIdent1 = NewPtrIndirectAccess(formalIdent, true);
                                INativeIdent sourceIdent1 = NewPtrIndirectAccess((INativeIdent)actualParameter.AccessIdent, true);
                                // The block length is ten times the formal's size in bytes; for an
                                // 8-byte formal that is 80.
                                ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SPTR, destIdent1, sourceIdent1, 10 * formalParameter.SizeInBytes));
                            }
                        }
                        return;
                    }
                }
                else
                {
                    // Source is dynamic array.
                    if (isFormalPersistent)
                    {
                        // A persistent formal receives the converted reference and then the
                        // dynamic reference, using the formal's rank.
                        DynRefArrayToRefArray(formalIdent, actualParameter.Operand as INativeIdent, actualIdentType, formalType.ArrayDimensions.Length, true, InsertPos.CopyIn);
                        StoreDynRef(formalIdent, actualParameter.AccessIdent as INativeIdent, InsertPos.CopyIn);
                    }
                    return;
                }
                // Never reached, since both branches above return.
                return;
            }
            else
            {
                //
                // Source is a value.
                //

                if (!isActualArray)
                {
                    // Source a scalar value.
                    if (isFormalPersistent)
                    {
                        // A scalar value is copied into a persistent formal as a single element;
                        // the false marks it as not an array.
                        GenerateMc7ForElementToPers(formalIdent, actualParameter.Operand, actualIdentMember, actualParameter.ParameterArea, InsertPos.CopyIn, false);
                    }
                    return;
                }

                // Source is array.
                if (isFormalPersistent)
                {
                    // Value arrays are copied only into persistent formals.
                    if (isActualIdentContainsDyn)
                    {
                        // DYN for dynamic array
                        StoreDrefToDIoArray(formalIdent, actualParameter.Operand as INativeIdent, actualIdentType, InsertPos.CopyIn);
                    }
                    else
                    {
                        // Struct element arrays use the struct-array copy; all other element types
                        // use the element copy with the array flag set.
                        if (IsStructType(actualIdentType.ElementType.OperandType))
                        {
                            GenerateMc7ForStrArrayToPers(formalIdent, actualParameter.Operand, actualIdentMember, InsertPos.CopyIn);
                        }
                        else
                        {
                            // Generate code for actual parameter array of elements
                            GenerateMc7ForElementToPers(formalIdent, actualParameter.Operand, actualIdentMember, actualParameter.ParameterArea,
                              InsertPos.CopyIn, true);
                        }
                    }
                    return;
                }
                // A non-persistent formal gets no copy-in from a value array.
                return;
            }
            #endregion
        }


        /// <summary>
        /// Generates the OUT-Part of the parameter call for FBs.
        /// </summary>
        /// <param name="formalParameter">The formal parameter data.</param>
        /// <param name="actualParameter">The actual parameter.</param>
        private void GetFbCallOutSequence(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            IMember actualIdentMember;
            // The out member is used on the next line without a check, so IsReference must always
            // supply it.
            bool isActualIdentReference = IsReference(actualParameter.AccessIdent, out actualIdentMember);

            ITypeData actualIdentType = actualIdentMember.TypeData;

            if (IsStringDyn(actualIdentType))
            {
                // A destination parameter must not be a dynamic string
                ThrowCompilerError("Destination not allowed");
            }

            // Reference destinations return before the call pointer is even created.
            if (isActualIdentReference)
            {
                // Destination is a reference.
                // Everything except REFERENCE is copied by GetCallInSequence().
                return;
            }

            // Special case source is a Variant in a CALL FC
            if (actualIdentType.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VARIANT)
            {
                // A VARIANT actual is passed by reference, so no copy-out is produced.
                return; // Variant => by ref => copy out in GetFbCallInSequence
            }

            // The call pointer is created only after the early returns above.
            INativeIdent formalIdent = NewCallPointer(formalParameter.NativeLocation);

            ITypeData formalParamType = formalParameter.Member.TypeData;
            // Special case Destination is a variant -> convert the address part into a REF
            if (formalParamType.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VARIANT)
            {
                VariantFromRef(actualParameter.AccessIdent as INativeIdent, formalIdent, actualIdentMember, InsertPos.CopyOut);
                return;
            }
            if (TypeDataUtilities.ContainsDynamicDimensions(actualIdentType))
            {
                // Runtime-bounds actuals end here, so isActualIdentContainsDyn below is always
                // false.
                return; // Dynamic array => done in  GetFbCallInSequence
            }

            bool isFormalPersistent = IsPersistent(formalParameter.Member);
            bool isActualIdentPersistent = IsPersistent(actualIdentMember);
            bool isActualIdentContainsDyn = TypeDataUtilities.ContainsDynamicDimensions(actualIdentType);
            bool isFormalContainsDyn = TypeDataUtilities.ContainsDynamicDimensions(formalParamType);
            // Despite its name, this flag is true when the formal is NOT a reference.
            bool isFormalParamRef = formalParamType.RefTo == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.NONE;
            if (isActualIdentPersistent)
            {
                if (isFormalPersistent)
                {
                    // This condition can never hold, because runtime-bounds actuals have already
                    // returned.
                    if ((isActualIdentContainsDyn) && (!isFormalContainsDyn))
                    {
                        // For some reason we need to "deref" the persitent array upon copy out
                        INativeIdent destructedVarIdent = DerefDynNonBoolPers(actualParameter.Operand as INativeIdent, actualIdentType, InsertPos.CopyOut);
                        DynRefArrayToRefArray(formalIdent, actualParameter.Operand as INativeIdent, actualIdentType, formalParamType.ArrayDimensions.Length, true, InsertPos.CopyOut);
                    }

                    // INOS of OS are by definition persistent INOUT or IN. It's a copy-in, but no copy-out
                    CopyRef(actualParameter.Operand, formalIdent, InsertPos.CopyOut);
                }
                else
                {
                    // A value formal, a runtime-bounds formal or an array actual gets no
                    // write-back to a persistent actual.
                    if (isFormalParamRef || isFormalContainsDyn || actualIdentType.IsArray)
                    {
                        return;
                    }
                    // The formal is dereferenced with the formal's size before being moved into
                    // the persistent actual.
                    INativeIdent destIdent = DerefSimplePers(formalIdent, formalParameter.SizeInBytes, true, InsertPos.CopyOut);
                    ExpandedLinkList.AddPStmntCopyOut(CreateMOVE_NADDR(actualParameter.Operand as INativeIdent, destIdent));
                }
            }
            else
            {
                // Because the flag is inverted, this returns for value formals, so only
                // by-reference formals continue.
                if (isFormalParamRef || isFormalContainsDyn)
                {
                    return;
                }
                if (actualIdentType.IsArray)
                {
                    INativeIdent tmpIdent0 = NewPtrIndirectAccess(formalIdent, true);
                    INativeIdent tmpIdent1 = NewPtrIndirectAccess((INativeIdent)actualParameter.AccessIdent, true);
                    // The copy runs from the formal to the actual, inserted through
                    // AddPStmntCopyIn, with a block length of ten times the formal's size in
                    // bytes.
                    ExpandedLinkList.AddPStmntCopyIn(CreateMOVE_BLOCK(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SPTR, tmpIdent1, tmpIdent0, 10 * formalParameter.SizeInBytes));
                }
                else
                {
                    if (isFormalPersistent)
                    {
                        // The persistent formal's reference is stored back before the struct or
                        // pointer copy that follows.
                        StoreDynRef(actualParameter.AccessIdent as INativeIdent, formalIdent, InsertPos.CopyOut);
                    }

                    // Struct types are copied by address; every other type goes through the
                    // pointer-to-pointer copy.
                    if (IsStructType(actualIdentType.BaseOperandType))
                    {
                        // Workaround: Use CopyOut for STRUCT because pointer types cannot be made absolute...
                        ExpandedLinkList.AddPStmntCopyOut(CreateMOVE_NADDR(actualParameter.Operand as INativeIdent, formalIdent));
                    }
                    else
                    {
                        //copy out the pointer for pointer avoiding wrong distinguish of Copy-On-Write
                        RefToRefInOutFb2AndCRefToLocalIRef(actualParameter.Operand as INativeIdent, formalIdent, InsertPos.CopyOut);
                    }
                }
            }
            return;
        }
        #endregion

        #region Variant Expansion helper

        /// <summary>
        /// Generates check and move from a Ident to a Ident REF Variant.
        /// </summary>
        /// <param name="destIdent">The dest ident.</param>
        /// <param name="srcIdent">The source ident.</param>
        /// <param name="srcMember">The source member.</param>
        /// <param name="insertPos">The Insert POSITION is based on the PLC class, not on the VB semantic!!!
        /// </param>
        private void VariantFromRef(INativeIdent destIdent, IIdent srcIdent, IMember srcMember, InsertPos insertPos)
        {
            // A source that is already a REF is passed on unchanged; only non-REF sources get an
            // address, a type tag and bounds.
            ITypeData srcTypeData = srcMember.TypeData;
            if (srcTypeData.RefTo != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.NONE)
            {
                return; // Copy the REF without change
            }
            bool isPersistentSource = IsPersistent(srcMember);
            // Dereference the source persistent
            INativeIdent tmpIdent0 = (INativeIdent)srcIdent;
            if (isPersistentSource)
            {
                // Handle source persistent
                tmpIdent0 = DerefSimplePers(srcIdent, (int)srcTypeData.BitSize, true, insertPos);
            }

            // The address must be written before the type id and the bounds, since both are set on
            // this same destination.
            AddPStmnt(CreateMOVE_NADDR(destIdent, tmpIdent0), insertPos);
            // The runtime type id is stored as a 32-bit value on the variant.
            AddPStmnt(CreateSET_TYPE(destIdent, (int)srcTypeData.GetCurrentRId(), 32), insertPos);
            if (srcTypeData.IsArray && TypeDataUtilities.ContainsDynamicDimensions(srcTypeData))
            {
                // Bounds are generated only for arrays with runtime dimensions, taken from the
                // dereferenced source.
                GenerateAndSetDynamicArrayBounds(destIdent, tmpIdent0, insertPos);
            }
            // Variants are never persistent ... no GenerateReferenceSettingForPersistentStore
        }

        /// <summary>
        /// Generates check for variant source and store to an identifier.
        /// </summary>
        /// <param name="destIdent">The destination identifier.</param>
        /// <param name="srcIdent">The source identifier.</param>
        /// <param name="insertPos">The Insert POSITION is based on the PLC class, not on the VB semantic!!!
        /// </param>
        private void VariantToRefForMove(IIdent destIdent, IIdent srcIdent, InsertPos insertPos)
        {
            // Persistent blocks are anly used at the destination side
            IMember destMember = (destIdent as IInterfaceAccess)?.GetMember() ?? (destIdent as ISimaticStorage)?.GetMember();
            //variant are only allowed to be local idents on the move statement
            Func<IIdent, IIdent, IMember, InsertPos,
              INativeIdent> GenerateMc7ForFromVariant = this.GenerateMc7ForFromVariant(destMember.TypeData);
            // The generator is chosen by the destination type, and its result is used only for
            // persistent destinations.
            INativeIdent Mc7ForFromVariant = GenerateMc7ForFromVariant(destIdent, srcIdent, destMember, insertPos);

            // Local destinations need nothing beyond the generated from-variant code.
            if (!IsPersistent(destMember)) // Local REF
            {
                return;
            }

            //only for persistent destinations:
            ActualAccessInfo actualAccessInfo = new ActualAccessInfo { Operand = srcIdent as IOperand };
            // The source access is expanded and stored at InsertPos.End, whatever insertPos the
            // caller gave.
            INativeIdent baseIdent = ExpandAccess(actualAccessInfo, InsertPos.End, false, false, false, true, false) as INativeIdent;
            StoreDynRef(Mc7ForFromVariant, baseIdent, InsertPos.End);
        }

        /// <summary>
        /// Generates check and move from a Ident to a Ident REF for an FC Call.
        /// The destination must not be persistent.
        /// </summary>
        /// <param name="destIdent">The destination identifier.</param>
        /// <param name="destMember">The destination IPLMember member. Needed to detect a local or persistent 
        ///		access on the local idents.</param>
        /// <param name="actualParameter">The actual parameter data.</param>
        /// <param name="srcTypeData">The source type data.</param>
        /// <param name="insertPos">The Insert POSITION is based on the PLC class, not on the VB semantic!!!
        /// </param>
        private void VariantToRefForFcCalls(INativeIdent destIdent, IMember destMember, ActualAccessInfo actualParameter, ITypeData srcTypeData, InsertPos insertPos)
        {
            // A persistent destination is rejected with a compiler error before any code is
            // generated.
            if (IsPersistent(destMember)) // This case is not possible
            {
                ThrowCompilerError("No persistent references allowed");
            }
            // The source is NOT persistent  in FcCalls
            Func<IIdent, IIdent, IMember, InsertPos,
              INativeIdent> GenerateMc7ForFromVariant = this.GenerateMc7ForFromVariant(destMember.TypeData);
            // The generator's return value is not used for FC calls.
            GenerateMc7ForFromVariant(destIdent, actualParameter.Operand, destMember, insertPos);
        }

        /// <summary>
        /// Generates check and move from a Ident to a Ident REF for an FB Call.
        /// The difference is, that the source is local but the target may be persistent.
        /// So, no "from variant" local source is needed and therefore we need to store the 
        /// destination.
        /// </summary>
        /// <param name="destIdent">The destination identifier.</param>
        /// <param name="destMember">The destination IPLMember member. Needed to detect a local or persistent 
        ///		access on the local idents.</param>
        /// <param name="actualParameter">The actual parameter data.</param>
        /// <param name="srcTypeData">The source type data.</param>
        /// <param name="insertPos">The Insert POSITION is based on the PLC class, not on the VB semantic!!!
        /// </param>
        private void VariantToRefForFbCallsIn(INativeIdent destIdent, IMember destMember, ActualAccessInfo actualParameter, ITypeData srcTypeData, InsertPos insertPos)
        {
            // Only persistent destinations get code generated here.
            if (!IsPersistent(destMember)) // Local REF, no work to do
            {
                return;
            }
            Func<IIdent, IIdent, IMember, InsertPos,
              INativeIdent> GenerateMc7ForFromVariant = this.GenerateMc7ForFromVariant(destMember.TypeData);

            // Inside the GenerateMc7ForFromVariant the destination is moved into the address register 1
            GenerateMc7ForFromVariant(destIdent, actualParameter.Operand, destMember, insertPos);
            // The store is always placed at copy-in, regardless of insertPos.
            StoreDynRef(destIdent, actualParameter.AccessIdent as INativeIdent, InsertPos.CopyIn);
        }

        #endregion
    }
}
