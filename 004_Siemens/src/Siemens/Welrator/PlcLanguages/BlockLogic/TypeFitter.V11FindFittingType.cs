/*
 * Chooses one TypeClass for a set of operand types on a given PLC scope, limited to a list of
 * allowed types, for the V11 type fitter. FindFittingType checks its arguments and then takes one
 * of two paths. A single distinct operand type is kept if it is allowed; otherwise it is mapped
 * through the scope's FindFittingTypes* search. Several distinct types instead narrow a candidate
 * set through the scope's IntersectOperandTypesFor* method before one candidate is picked. The
 * FindFittingTypes* methods choose an ordered per-type sequence from static fields and pass it,
 * with the candidates and a fallback, to the shared FirstFitInList helper, while the 1500
 * intersection method changes the caller's candidate set in place.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Convenience base class for implementing <see cref="ITypeFitter"/>.
    /// </summary> 
    public abstract partial class TypeFitter : ITypeFitter
    {
        private sealed partial class TypeFitterV11 : TypeFitter
        {
            /// <summary>
            /// Returns one type for the operands in types. Array order matters: types[0] is the
            /// preferred result on both paths. allowedTypes[0] is the fallback when a single type
            /// cannot be placed or when narrowing leaves no candidate.
            /// </summary>
            public override TypeClass FindFittingType(PlcScope cpuClass, TypeClass[] types,
                TypeClass[] allowedTypes, bool allowOnlyInputTypes, bool isPlc1200V4_1OrHigher)
            {
                // Both arrays must be non-null and non-empty. types[0] and allowedTypes[0] are
                // read without further checks below, so an empty array would otherwise fail with
                // an index error instead of these argument exceptions.
                if (types == null)
                {
                    throw new System.ArgumentNullException("types");
                }
                if (types.Length == 0)
                {
                    throw new System.ArgumentException("Parameter 'types' must not be empty.", "types");
                }
                if (allowedTypes == null)
                {
                    throw new System.ArgumentNullException("allowedTypes");
                }
                if (allowedTypes.Length == 0)
                {
                    throw new System.ArgumentException("Empty allowed types are not allowed", "allowedTypes");
                }
                // Unknown is rejected here. A scope value that none of the switches below lists
                // passes through them unchanged. On the single-type path the input type is then
                // returned as is, and on the multi-type path the candidate set is filtered only by
                // allowOnlyInputTypes.
                if (cpuClass == PlcScope.Unknown)
                {
                    throw new System.ArgumentException(string.Format("The PLC '{0}' is not supported by template handling.", cpuClass));
                }
                // Duplicates collapse here, so operands such as [Int, Int, Int] give a set of one
                // element and take the single-type path, just like [Int].
                HashSet<TypeClass> hashSet = new HashSet<TypeClass>(types);
                if (hashSet.Count == 1)
                {
                    // Every element of types is the same value here, so types[0] is the one member
                    // of the set.
                    TypeClass typeClass = types[0];
                    // An allowed type is returned unchanged; otherwise it is replaced. Example:
                    // types [SInt] and allowedTypes [Int, DInt] on S71500 search the SInt sequence
                    // for a member of [Int, DInt], with Int passed as the fallback.
                    if (!TypeFitter.IsInAllowed(typeClass, allowedTypes))
                    {
                        // With allowOnlyInputTypes the sequence search is skipped. For types
                        // [SInt] and allowedTypes [Int, DInt] the result is Int, the first allowed
                        // type.
                        if (allowOnlyInputTypes)
                        {
                            typeClass = allowedTypes[0];
                        }
                        else
                        {
                            // Each scope has its own sequence tables. S71500MP shares the 1500
                            // search and URTS300 shares the Classic one, and allowedTypes[0] is
                            // the fallback in each call.
                            switch (cpuClass)
                            {
                                case PlcScope.S71500:
                                case PlcScope.S71500MP:
                                    typeClass = this.FindFittingTypesS71500(typeClass, allowedTypes, allowedTypes[0]);
                                    break;
                                case PlcScope.S7200:
                                    typeClass = this.FindFittingTypesS71200(typeClass, allowedTypes, allowedTypes[0], false);
                                    break;
                                case PlcScope.URTS300:
                                case PlcScope.Classic:
                                    typeClass = this.FindFittingTypesClassic(typeClass, allowedTypes, allowedTypes[0]);
                                    break;
                            }
                        }
                    }
                    return typeClass;
                }
                // Multi-type path: every allowed type starts as a candidate. The set is new, so
                // the in-place intersections below never change the caller's allowedTypes array.
                HashSet<TypeClass> hashSet2 = new HashSet<TypeClass>(allowedTypes);
                // With allowOnlyInputTypes a candidate must also be one of the operand types.
                // Example: allowedTypes [Int, DInt, Real] and types [Int, SInt] leave only Int
                // before the scope-specific narrowing.
                if (allowOnlyInputTypes)
                {
                    hashSet2.IntersectWith(hashSet);
                }
                // The scope method reads hashSet as the operand types and removes entries from
                // hashSet2 in place. After this step hashSet2 may hold one, several or no
                // candidates, and the branches below handle those three cases.
                switch (cpuClass)
                {
                    case PlcScope.S71500:
                    case PlcScope.S71500MP:
                        this.IntersectOperandTypesFor1500(hashSet, hashSet2);
                        break;
                    case PlcScope.S7200:
                        this.IntersectOperandTypesFor1200(hashSet, hashSet2);
                        break;
                    case PlcScope.URTS300:
                    case PlcScope.Classic:
                        this.IntersectOperandTypesForClassic(hashSet, hashSet2);
                        break;
                }
                // A single survivor is returned without regard to types[0]. Enumerating a
                // one-element set yields that element, so one MoveNext call is enough and its
                // result need not be checked.
                if (hashSet2.Count == 1)
                {
                    HashSet<TypeClass>.Enumerator enumerator = hashSet2.GetEnumerator();
                    enumerator.MoveNext();
                    return enumerator.Current;
                }
                // Several survivors: types[0] is returned as is when it is still a candidate, so
                // the first operand type takes precedence over every other surviving type.
                if (hashSet2.Count > 1)
                {
                    TypeClass typeClass2 = types[0];
                    // Otherwise the search starts from the sequence of types[0] but may only
                    // settle on a surviving candidate, not on any allowed type that narrowing
                    // removed.
                    if (!hashSet2.Contains(typeClass2))
                    {
                        // The candidates are copied to an array because the search methods take
                        // arrays. candidates[0] is the fallback, and it is the first element in the
                        // set's enumeration order, which HashSet does not define.
                        TypeClass[] candidates = new TypeClass[hashSet2.Count];
                        hashSet2.CopyTo(candidates);
                        switch (cpuClass)
                        {
                            case PlcScope.S71500:
                            case PlcScope.S71500MP:
                                typeClass2 = this.FindFittingTypesS71500(typeClass2, candidates, candidates[0]);
                                break;
                            case PlcScope.S7200:
                                typeClass2 = this.FindFittingTypesS71200(typeClass2, candidates, candidates[0], false);
                                break;
                            case PlcScope.URTS300:
                            case PlcScope.Classic:
                                typeClass2 = this.FindFittingTypesClassic(typeClass2, candidates, candidates[0]);
                                break;
                        }
                    }
                    // types[0] comes back unchanged when it is a candidate, or when the scope
                    // matches no case in the switch above.
                    return typeClass2;
                }
                // No candidate survived the allowOnlyInputTypes filter and the scope narrowing.
                // The first allowed type is then the result, whatever the operand types are.
                return allowedTypes[0];
            }

            /// <summary>
            /// Classic and URTS300 search. The start type selects an ordered sequence, and
            /// FirstFitInList receives that sequence, the candidates and the fallback. The covered
            /// start types are Char, DInt, Int, Dword, Word, Byte, TIME, S5TIME, DATE and TOD. Real
            /// and the SInt, UInt, USInt and UDInt types have no case here.
            /// </summary>
            protected override TypeClass FindFittingTypesClassic(TypeClass startType, TypeClass[] allowedTypes, TypeClass fallbackType)
            {
                switch (startType)
                {
                    case TypeClass.Char:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_CharSequenceClassic, allowedTypes, fallbackType);
                    case TypeClass.DInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_DIntSequenceClassic, allowedTypes, fallbackType);
                    case TypeClass.Int:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_IntSequenceClassic, allowedTypes, fallbackType);
                    case TypeClass.Dword:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_DWordSequenceClassic, allowedTypes, fallbackType);
                    case TypeClass.Word:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_WordSequenceClassic, allowedTypes, fallbackType);
                    case TypeClass.Byte:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_ByteSequenceClassic, allowedTypes, fallbackType);
                    case TypeClass.TIME:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_TimeSequenceClassic, allowedTypes, fallbackType);
                    case TypeClass.S5TIME:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_S5TimeSequenceClassic, allowedTypes, fallbackType);
                    case TypeClass.DATE:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_DateSequenceClassic, allowedTypes, fallbackType);
                    case TypeClass.TOD:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_TODSequenceClassic, allowedTypes, fallbackType);
                    // Any other start type, for example Real or Pointer, gets the fallback
                    // directly, with no sequence search.
                    default:
                        return fallbackType;
                }
            }

            /// <summary>
            /// S7200 search, which works the same way with its own tables. Unlike the Classic
            /// search it covers Real, SInt, UInt, USInt and UDInt, but it has no S5TIME case.
            /// </summary>
            protected override TypeClass FindFittingTypesS71200(TypeClass startType, TypeClass[] allowedTypes, TypeClass fallbackType, bool isPlc1200V4_1OrHigher)
            {
                switch (startType)
                {
                    case TypeClass.Char:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_CharSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.Int:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_IntSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.DInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_DIntSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.Byte:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_ByteSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.Word:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_WordSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.Dword:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_DWordSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.Real:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_RealSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.TIME:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_TimeSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.DATE:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_DateSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.TOD:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_TODSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.SInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_SIntSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.UInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_UIntSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.USInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_USIntSequenceS71200, allowedTypes, fallbackType);
                    case TypeClass.UDInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_UDIntSequenceS71200, allowedTypes, fallbackType);
                    // Start types without a case, including S5TIME, WChar, LInt and LWord, return
                    // the fallback.
                    default:
                        return fallbackType;
                }
            }

            /// <summary>
            /// S71500 and S71500MP search, with the widest table set. On top of the 1200 cases it
            /// covers WChar, S5TIME, LInt, ULInt, LWord, LTIME, LDT, LTOD, DTL and DT. Each case
            /// passes its own sequence to FirstFitInList together with the candidates and the
            /// fallback.
            /// </summary>
            protected override TypeClass FindFittingTypesS71500(TypeClass startType, TypeClass[] allowedTypes, TypeClass fallbackType)
            {
                switch (startType)
                {
                    case TypeClass.Char:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_CharSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.Int:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_IntSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.DInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_DIntSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.Byte:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_ByteSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.Word:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_WordSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.Dword:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_DWordSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.Real:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_RealSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.TIME:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_TimeSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.WChar:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_WCharSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.DATE:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_DateSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.TOD:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_TODSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.S5TIME:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_S5TimeSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.SInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_SIntSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.UInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_UIntSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.USInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_USIntSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.UDInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_UDIntSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.LInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_LIntSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.ULInt:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_ULIntSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.LWord:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_LWordSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.LTIME:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_LTimeSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.LDT:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_LDTSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.LTOD:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_LTODSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.DTL:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_DTLSequenceS71500, allowedTypes, fallbackType);
                    case TypeClass.DT:
                        return TypeFitter.FirstFitInList(TypeFitterV11.s_DTSequenceS71500, allowedTypes, fallbackType);
                    // Pointer, Any, Variant and ARRAY have no sequence here and get the fallback.
                    // IntersectOperandTypesFor1500 handles those four separately.
                    default:
                        return fallbackType;
                }
            }

            /// <summary>
            /// Narrows possibleTypes in place to the candidates that fit every distinct operand
            /// type in typeSet on S71500; typeSet itself is only read. Each step returns as soon as
            /// the set is empty, since any further intersection would leave it empty as well.
            /// </summary>
            protected override void IntersectOperandTypesFor1500(HashSet<TypeClass> typeSet, HashSet<TypeClass> possibleTypes)
            {
                // Both sets are checked here as well as in the caller, because the method is also
                // reachable as an override on its own.
                if (typeSet == null)
                {
                    throw new System.ArgumentNullException("typeSet");
                }
                if (possibleTypes == null)
                {
                    throw new System.ArgumentNullException("possibleTypes");
                }
                // unhandledTypeCount counts the operand types not yet handled. Each matched type decrements it,
                // so the method stops once every operand type has narrowed the set. Operand types
                // without a step here are never counted down, so all remaining checks still run
                // for them.
                int unhandledTypeCount = typeSet.Count;
                // Pointer, Any, Variant and ARRAY are narrowed through the shared
                // IntersectWithType helper instead of a sequence table, because the 1500 search
                // above has no sequence for them.
                if (typeSet.Contains(TypeClass.Pointer))
                {
                    TypeFitter.IntersectWithType(possibleTypes, TypeClass.Pointer);
                    // Example: typeSet {Pointer, Int} starts the counter at 2. After this step it
                    // is 1, so the Int step further down still runs. The || short-circuits, so an
                    // empty set returns before the decrement, which is harmless because the method
                    // leaves either way.
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.Any))
                {
                    TypeFitter.IntersectWithType(possibleTypes, TypeClass.Any);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.Variant))
                {
                    TypeFitter.IntersectWithType(possibleTypes, TypeClass.Variant);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.ARRAY))
                {
                    // If ARRAY is the last unhandled operand type, the method stops here and the
                    // scalar sequences below are not applied to the set.
                    TypeFitter.IntersectWithType(possibleTypes, TypeClass.ARRAY);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                // From here each operand type intersects the set with its own 1500 sequence. A
                // candidate survives only if it lies in the sequence of every operand type
                // present. Example: operands { Int, DInt } first keep the DInt sequence, then the
                // Int sequence. unhandledTypeCount goes 2 to 1 to 0, and the method returns after the Int step.
                if (typeSet.Contains(TypeClass.Real))
                {
                    // Set intersection is commutative, so the order of these sequence steps does
                    // not change the final set. The order only decides where the method returns
                    // once every present operand type has been applied.
                    possibleTypes.IntersectWith(TypeFitterV11.s_RealSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.LTIME))
                {
                    // Each step below follows the same pattern: intersect with the operand type's
                    // 1500 sequence, then return on an empty set or when the last counted operand
                    // type is done.
                    possibleTypes.IntersectWith(TypeFitterV11.s_LTimeSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.LTOD))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_LTODSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.LInt))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_LIntSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.LDT))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_LDTSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.DTL))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_DTLSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.DT))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_DTSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.ULInt))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_ULIntSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.LWord))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_LWordSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.DInt))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_DIntSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.TIME))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_TimeSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.TOD))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_TODSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                // For operands { Int, SInt } the Int step leaves the counter at 1, so the SInt
                // step is still applied before the method returns.
                if (typeSet.Contains(TypeClass.Int))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_IntSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.SInt))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_SIntSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.DATE))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_DateSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.UDInt))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_UDIntSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.Dword))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_DWordSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.WChar))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_WCharSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.Char))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_CharSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.UInt))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_UIntSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.Word))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_WordSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                if (typeSet.Contains(TypeClass.USInt))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_USIntSequenceS71500);
                    if (possibleTypes.Count == 0 || --unhandledTypeCount == 0)
                    {
                        return;
                    }
                }
                // Byte is the last check, so its result is not tested. possibleTypes may be empty
                // after it, and FindFittingType then returns allowedTypes[0].
                if (typeSet.Contains(TypeClass.Byte))
                {
                    possibleTypes.IntersectWith(TypeFitterV11.s_ByteSequenceS71500);
                }
            }
        }
    }
}
