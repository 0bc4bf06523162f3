using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public abstract partial class TypeFitter : ITypeFitter
  {
    private sealed partial class TypeFitterDefault : TypeFitter
    {
      /// <summary>
      /// Intersect operand type information for 1500 platform. Algorithm assumes that type set contains
      /// at least one element other than Any and the set is simple i.e. contains only one class or subclass.
      /// The intersection is computed by succesively intersecting the possible type set with sorted type
      /// sequences for certain types. It is assumed that a type is always included in its sequence
      /// to avoid wasting time intersecting type sets without effect.
      /// </summary>
      /// <param name="typeSet">Type set from which to compute the intersection, must not be null</param>
      /// <param name="possibleTypes">Type set containing possible types up to now i.e. compute the 
      /// intersection of parameter and this type set in one pass.</param>
      protected override void IntersectOperandTypesFor1500(HashSet<TypeClass> typeSet,
        HashSet<TypeClass> possibleTypes)
      {
        if (typeSet == null) throw new System.ArgumentNullException("typeSet");
        if (possibleTypes == null) throw new System.ArgumentNullException("possibleTypes");

        // Counts how many members of typeSet have not yet been applied. When the counter reaches
        // zero, every member has been processed and the remaining checks are skipped. Any member
        // that has no branch below is never counted down, so in that case the method runs through
        // to the end.
        int remainingCount = typeSet.Count;

        // The branches run from the widest type to the narrowest within each group. Because
        // intersection is commutative, the order does not change the result; it only decides how
        // soon the early return is reached.
        if (typeSet.Contains(TypeClass.sLREAL))
        {
          possibleTypes.IntersectWith(s_LRealSequenceS71500);
          // Once possibleTypes is empty, further intersections cannot add anything back, so the
          // method returns early. possibleTypes is changed in place and is the only output.
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sREAL))
        {
          possibleTypes.IntersectWith(s_RealSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sLINT))
        {
          possibleTypes.IntersectWith(s_LIntSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sDINT))
        {
          possibleTypes.IntersectWith(s_DIntSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sINT))
        {
          possibleTypes.IntersectWith(s_IntSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sSINT))
        {
          possibleTypes.IntersectWith(s_SIntSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sULINT))
        {
          possibleTypes.IntersectWith(s_ULIntSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sUDINT))
        {
          possibleTypes.IntersectWith(s_UDIntSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sUINT))
        {
          possibleTypes.IntersectWith(s_UIntSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sUSINT))
        {
          possibleTypes.IntersectWith(s_USIntSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sLWORD))
        {
          possibleTypes.IntersectWith(s_LWordSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sDWORD))
        {
          possibleTypes.IntersectWith(s_DWordSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sWORD))
        {
          possibleTypes.IntersectWith(s_WordSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sBYTE))
        {
          possibleTypes.IntersectWith(s_ByteSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        // BOOL has no sequence of its own, so possibleTypes is narrowed to BOOL alone through
        // IntersectWithType.
        if (typeSet.Contains(TypeClass.sBOOL))
        {
          IntersectWithType(possibleTypes, TypeClass.sBOOL);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sLTIME))
        {
          possibleTypes.IntersectWith(s_LTimeSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sTIME))
        {
          possibleTypes.IntersectWith(s_TimeSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sLDT))
        {
          possibleTypes.IntersectWith(s_LdtSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sDTL))
        {
          possibleTypes.IntersectWith(s_DtlSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sDT))
        {
          possibleTypes.IntersectWith(s_DTSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sDATE))
        {
          possibleTypes.IntersectWith(s_DateSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sLTOD))
        {
          possibleTypes.IntersectWith(s_LtodSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sTOD))
        {
          possibleTypes.IntersectWith(s_TodSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sWSTRING))
        {
          possibleTypes.IntersectWith(s_WStringSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sWCHAR))
        {
          possibleTypes.IntersectWith(s_WCharSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sSTRING))
        {
          possibleTypes.IntersectWith(s_StringSequenceS71500);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sCHAR))
        {
          // This is the last branch, so no counter check is needed after it.
          possibleTypes.IntersectWith(s_CharSequenceS71500);
        }
      }

      /// <summary> 
      /// Intersect operand type information for 1200 platform. Algorithm assumes that type set contains
      /// at least one element other than Any and the set is simple i.e. contains only one class or subclass.
      /// The intersection is computed by succesively intersecting the possible type set with sorted type
      /// sequences for certain types. It is assumed that a type is always included in its sequence
      /// to avoid wasting time intersecting type sets without effect.
      /// </summary>
      /// <param name="typeSet">Type set from which to compute the intersection, must not be null</param>
      /// <param name="possibleTypes">Type set containing possible types up to now i.e. compute the 
      /// intersection of parameter and this type set in one pass.</param>
      protected override void IntersectOperandTypesFor1200(HashSet<TypeClass> typeSet,
        HashSet<TypeClass> possibleTypes)
      {
        if (typeSet == null) throw new System.ArgumentNullException("typeSet");
        if (possibleTypes == null) throw new System.ArgumentNullException("possibleTypes");

        int remainingCount = typeSet.Count;

        // Same scheme as the 1500 variant, with the 1200 sequences. LINT, ULINT, LWORD, LTIME,
        // LDT, DT, LTOD, WSTRING and WCHAR have no branch here, so for them possibleTypes is left
        // unchanged.
        if (typeSet.Contains(TypeClass.sLREAL))
        {
          possibleTypes.IntersectWith(s_LRealSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sREAL))
        {
          possibleTypes.IntersectWith(s_RealSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sDINT))
        {
          possibleTypes.IntersectWith(s_DIntSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sINT))
        {
          possibleTypes.IntersectWith(s_IntSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sSINT))
        {
          possibleTypes.IntersectWith(s_SIntSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sUDINT))
        {
          possibleTypes.IntersectWith(s_UDIntSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sUINT))
        {
          possibleTypes.IntersectWith(s_UIntSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sUSINT))
        {
          possibleTypes.IntersectWith(s_USIntSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sDWORD))
        {
          possibleTypes.IntersectWith(s_DWordSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sWORD))
        {
          possibleTypes.IntersectWith(s_WordSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sBYTE))
        {
          possibleTypes.IntersectWith(s_ByteSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sBOOL))
        {
          IntersectWithType(possibleTypes, TypeClass.sBOOL);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }
        if (typeSet.Contains(TypeClass.sDTL))
        {
          possibleTypes.IntersectWith(s_DtlSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }
        if (typeSet.Contains(TypeClass.sTIME))
        {
          possibleTypes.IntersectWith(s_TimeSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }
        if (typeSet.Contains(TypeClass.sTOD))
        {
          possibleTypes.IntersectWith(s_TodSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }
        if (typeSet.Contains(TypeClass.sDATE))
        {
          possibleTypes.IntersectWith(s_DateSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sSTRING))
        {
          possibleTypes.IntersectWith(s_StringSequenceS71200);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sCHAR))
        {
          possibleTypes.IntersectWith(s_CharSequenceS71200);
        }
      }

      /// <summary> 
      /// Intersect operand type information for classic platforms. Algorithm assumes that type set contains
      /// at least one element other than Any and the set is simple i.e. contains only one class or subclass.
      /// The intersection is computed by succesively intersecting the possible type set with sorted type
      /// sequences for certain types. It is assumed that a type is always included in its sequence
      /// to avoid wasting time intersecting type sets without effect.
      /// </summary>
      /// <param name="typeSet">Type set from which to compute the intersection, must not be null</param>
      /// <param name="possibleTypes">Type set containing possible types up to now i.e. compute the 
      /// intersection of parameter and this type set in one pass.</param>
      protected override void IntersectOperandTypesForClassic(HashSet<TypeClass> typeSet,
        HashSet<TypeClass> possibleTypes)
      {
        if (typeSet == null) throw new System.ArgumentNullException("typeSet");
        if (possibleTypes == null) throw new System.ArgumentNullException("possibleTypes");

        int remainingCount = typeSet.Count;

        // Same scheme as the 1500 variant, with the classic sequences. Only REAL, DINT, INT,
        // DWORD, WORD, BYTE, BOOL, DT, TOD, TIME, DATE, STRING and CHAR are narrowed here.
        if (typeSet.Contains(TypeClass.sREAL))
        {
          possibleTypes.IntersectWith(s_RealSequenceClassic);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sDINT))
        {
          possibleTypes.IntersectWith(s_DIntSequenceClassic);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sINT))
        {
          possibleTypes.IntersectWith(s_IntSequenceClassic);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sDWORD))
        {
          possibleTypes.IntersectWith(s_DWordSequenceClassic);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sWORD))
        {
          possibleTypes.IntersectWith(s_WordSequenceClassic);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sBYTE))
        {
          possibleTypes.IntersectWith(s_ByteSequenceClassic);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sBOOL))
        {
          IntersectWithType(possibleTypes, TypeClass.sBOOL);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }
        if (typeSet.Contains(TypeClass.sDT))
        {
          // DT is narrowed to itself alone on classic platforms, where the other platforms use a
          // sequence for it.
          IntersectWithType(possibleTypes, TypeClass.sDT);

          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }
        if (typeSet.Contains(TypeClass.sTOD))
        {
          possibleTypes.IntersectWith(s_TodSequenceClassic);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }
        if (typeSet.Contains(TypeClass.sTIME))
        {
          possibleTypes.IntersectWith(s_TimeSequenceClassic);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }
        if (typeSet.Contains(TypeClass.sDATE))
        {
          possibleTypes.IntersectWith(s_DateSequenceClassic);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sSTRING))
        {
          possibleTypes.IntersectWith(s_StringSequenceClassic);
          if (possibleTypes.Count == 0 || --remainingCount == 0) return;
        }

        if (typeSet.Contains(TypeClass.sCHAR))
        {
          possibleTypes.IntersectWith(s_CharSequenceClassic);
        }
      }

      /// <summary>
      /// Returns the serialized type with highest precedence for a sequence of serialized types. Input
      /// types outside the precedence table make this method return TypeClass.ErrorType.
      /// </summary>
      /// <param name="types">Sequence of serialized types from which to compute maximum for, must not be null</param>
      private static TypeClass GetHighestPrecedenceType(IEnumerable<TypeClass> types)
      {
        // A null sequence throws here, since there is no guard against it.
        var enumerator = types.GetEnumerator();
        // An empty sequence has no dominant type and is reported as ErrorType, the same result as
        // for an unknown type.
        if (!enumerator.MoveNext())
        {
          return TypeClass.ErrorType;
        }

        // A single element is returned unchanged without any table lookup, so even a type that
        // GetIndex does not know comes back as itself in that case.
        var maxPrecedenceType = enumerator.Current;
        while (enumerator.MoveNext())
        {
          // A table cell may itself hold ErrorType for pairs that have no common type. Once that
          // happens, later elements can't bring the result back, so the method stops without
          // looking at the rest.
          if (maxPrecedenceType == TypeClass.ErrorType)
          {
            return TypeClass.ErrorType;
          }

          int type1Index = GetIndex(enumerator.Current);
          if (type1Index < 0)
          {
            return TypeClass.ErrorType;
          }
          // The current maximum is looked up again on every step because the table can return a
          // type that differs from both inputs.
          int type2Index = GetIndex(maxPrecedenceType);
          if (type2Index < 0)
          {
            return TypeClass.ErrorType;
          }

          int index1, index2;
          // Puts the larger of the two table indexes into index1 and the smaller into index2. When
          // both are equal, the else branch gives the same pair, so a type paired with itself
          // reads the diagonal cell.
          if (type2Index < type1Index)
          {
            index1 = type1Index;
            index2 = type2Index;
          }
          else
          {
            index1 = type2Index;
            index2 = type1Index;
          }

          // Only the upper triangle of s_Precedence is read: the smaller index is always the row,
          // so each pair of types maps to one cell whatever the order they arrive in. Example:
          // REAL (1) with INT (4) reads s_Precedence[1, 4], and INT with REAL reads the same cell.
          maxPrecedenceType = s_Precedence[index2, index1];
        }

        return maxPrecedenceType;
      }

      /// <summary>
      /// Maps a type to its row and column in s_Precedence. The values must stay 0 to 27 with no
      /// gaps, and any change to them has to be matched in the table. Types not listed give -1,
      /// which callers turn into ErrorType.
      /// </summary>
      private static int GetIndex(TypeClass type)
      {
        switch (type)
        {
          case TypeClass.sLREAL: return 0;
          case TypeClass.sREAL: return 1;
          case TypeClass.sLINT: return 2;
          case TypeClass.sDINT: return 3;
          case TypeClass.sINT: return 4;
          case TypeClass.sSINT: return 5;
          case TypeClass.sULINT: return 6;
          case TypeClass.sUDINT: return 7;
          case TypeClass.sUINT: return 8;
          case TypeClass.sUSINT: return 9;
          case TypeClass.sLWORD: return 10;
          case TypeClass.sDWORD: return 11;
          case TypeClass.sWORD: return 12;
          case TypeClass.sBYTE: return 13;
          case TypeClass.sBOOL: return 14;
          case TypeClass.sLTIME: return 15;
          case TypeClass.sTIME: return 16;
          // S5TIME has a slot in the table, but none of the intersection methods shown here ever
          // test for it.
          case TypeClass.sS5TIME: return 17;
          case TypeClass.sLDT: return 18;
          case TypeClass.sDTL: return 19;
          case TypeClass.sDT: return 20;
          case TypeClass.sDATE: return 21;
          case TypeClass.sLTOD: return 22;
          case TypeClass.sTOD: return 23;
          case TypeClass.sWSTRING: return 24;
          case TypeClass.sSTRING: return 25;
          case TypeClass.sWCHAR: return 26;
          case TypeClass.sCHAR: return 27;
          default:
            return -1;
        }
      }
    }
  }
}
