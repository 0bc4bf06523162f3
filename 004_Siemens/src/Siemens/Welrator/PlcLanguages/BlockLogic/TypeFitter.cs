/*
 * Picks a concrete data type for an operand from a list of allowed types, using search rules that
 * depend on the PLC scope. Callers get one of two cached fitters from GetInstance by language
 * version and then call a FindFittingType overload. An input type that is already allowed is kept.
 * Otherwise a CPU-specific routine walks a fixed sequence of candidate types and returns the first
 * allowed one, or allowedTypes[0] as fallback. For several input types, the default fitter builds
 * a candidate set, narrows it with a CPU-specific intersection step and settles remaining
 * ambiguity by precedence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

//[XEP]----------------------------------------------------------------------

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   public abstract partial class TypeFitter : ITypeFitter
   {
      #region Fields

      /// <summary>
      /// Cached fitter returned for every language version except 11; it is created on first access
      /// through DefaultTypeFitter and then shared by all callers.
      /// </summary>
      private static ITypeFitter s_DefaultTypeFitter;
      /// <summary>
      /// Cached fitter returned only for language version 11; it is created on first access through
      /// V11TypeFitter and then reused.
      /// </summary>
      private static ITypeFitter s_V11TypeFitter;

      #endregion

      /// <summary>
      /// Array overload: resolves one type for a set of input types, for example all operands of
      /// one instruction, against allowedTypes for the given PLC scope.
      /// </summary>
      public abstract Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass FindFittingType(
         PlcScope cpuClass,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] types,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] allowedTypes,
         bool allowOnlyInputTypes,
         bool isPlc1200V4_1OrHigher);

      /// <summary>
      /// Maps startType to a candidate sequence for classic CPUs and returns the first sequence
      /// entry found in allowedTypes, or fallbackType when none fits.
      /// </summary>
      protected abstract Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass FindFittingTypesClassic(
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass startType,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] allowedTypes,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass fallbackType);
      /// <summary>
      /// Same search as the classic variant but with this scope's sequences; isPlc1200V4_1OrHigher
      /// selects extra sequences for string and character types.
      /// </summary>
      protected abstract Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass FindFittingTypesS71200(
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass startType,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] allowedTypes,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass fallbackType,
         bool isPlc1200V4_1OrHigher);

      /// <summary>
      /// Same search as the classic variant, using the sequences for the S71500 scope.
      /// </summary>
      protected abstract Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass FindFittingTypesS71500(
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass startType,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] allowedTypes,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass fallbackType);
      /// <summary>
      /// Narrowing hook for the array overload: it receives the distinct input types as typeSet and
      /// the candidate set as possibleTypes, and its effect on possibleTypes decides which branch
      /// the caller takes next.
      /// </summary>
      protected abstract void IntersectOperandTypesFor1500(
         HashSet<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> typeSet,
         HashSet<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> possibleTypes);
      /// <summary>
      /// Narrowing hook used by the array overload for PlcScope.S7300.
      /// </summary>
      protected abstract void IntersectOperandTypesFor1200(
         HashSet<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> typeSet,
         HashSet<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> possibleTypes);
      /// <summary>
      /// Narrowing hook used by the array overload for PlcScope.S7WinAC and
      /// PlcScope.S7300OrEarlier.
      /// </summary>
      protected abstract void IntersectOperandTypesForClassic(
         HashSet<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> typeSet,
         HashSet<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> possibleTypes);

      #region TypeFitter properties

      #region DefaultTypeFitter

      /// <summary>
      /// DefaultTypeFitter
      /// </summary>
      private static ITypeFitter DefaultTypeFitter
      {
         get
         {
            // Lazy creation: the instance is built only when first requested, so a scope that
            // never asks for it never constructs it.
            if (s_DefaultTypeFitter == null)
            {
               s_DefaultTypeFitter = new TypeFitterDefault();
            }

            return s_DefaultTypeFitter;
         }
      }

      #endregion

      #region V11TypeFitter

      /// <summary>
      /// V11TypeFitter
      /// </summary>
      private static ITypeFitter V11TypeFitter
      {
         get
         {
            // Lazy creation, the same as for the default fitter; later calls return the same
            // object.
            if (s_V11TypeFitter == null)
            {
               s_V11TypeFitter = new TypeFitterV11();
            }

            return s_V11TypeFitter;
         }
      }

      #endregion

      #endregion

      #region TypeFitter methods

      /// <summary>
      /// Single-type overload. It validates the arguments, applies a name-based override, keeps an
      /// allowed input type, and otherwise delegates to a CPU-specific sequence search whose
      /// fallback is always allowedTypes[0].
      /// </summary>
      public virtual Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass FindFittingType(
         PlcScope cpuClass,
         string displayName,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] allowedTypes,
         bool allowOnlyInputType,
         bool isPlc1200V4_1OrHigher)
      {
         // The checks on allowedTypes are needed because allowedTypes[0] is read further down as
         // the fallback; an empty array would otherwise fail there with an index error.
         if (allowedTypes == null)
         {
            throw new ArgumentNullException("allowedTypes");
         }

         if (allowedTypes.Length == 0)
         {
            throw new ArgumentException("Parameter 'allowedTypes' must not be empty.", "allowedTypes");
         }

         // S7UnknownPlc is rejected before any lookup; every other scope reaches the switch below.
         if (cpuClass == PlcScope.S7UnknownPlc)
         {
            throw new ArgumentException(String.Format("The PLC '{0}' is not supported by template handling.", cpuClass));
         }

         // For the instructions named here a DINT operand is reported as INT. This return comes
         // before the allowed-list check, so INT is returned even when allowedTypes does not
         // contain it.
         switch (displayName)
         {
            case "S_CD":
            case "S_CU":
            case "S_CUD":
            case "S_ODT":
            case "S_ODTS":
            case "S_PEXT":
            case "S_OFFDT":
            case "S_PULSE":
               if (type == TypeClass.DINT)
               {
                  return TypeClass.INT;
               }
               break;
         }

         // Exact match wins: with type INT and allowedTypes [DINT, INT], INT is returned and no
         // sequence search takes place.
         if (IsInAllowed(type, allowedTypes))
         {
            return type;
         }

         // When only input types may be used, no widening or narrowing search is done and the
         // first allowed type is taken.
         if (allowOnlyInputType)
         {
            return allowedTypes[0];
         }

         // Scope routing: S7300 uses the S71200 search, and S7400 and S7STEP7V58OrHigher use the
         // S71500 search. Every other scope, including ones not named here, uses the classic
         // search.
         switch (cpuClass)
         {
            case PlcScope.S7300:
               return FindFittingTypesS71200(type, allowedTypes, allowedTypes[0], isPlc1200V4_1OrHigher);
            case PlcScope.S7400:
            case PlcScope.S7STEP7V58OrHigher:
               return FindFittingTypesS71500(type, allowedTypes, allowedTypes[0]);
            default:
               return FindFittingTypesClassic(type, allowedTypes, allowedTypes[0]);
         }
      }

      /// <summary>
      /// Factory entry point: version 11 gets the V11 fitter and every other value, including 0 or
      /// negative numbers, gets the default fitter.
      /// </summary>
      public static ITypeFitter GetInstance(long languageVersion)
      {
         if (languageVersion == 11L)
         {
            return V11TypeFitter;
         }

         return DefaultTypeFitter;
      }

      /// <summary>
      /// Walks list from index 1 onward, so the entry at index 0 is never tested. Example: list
      /// [INT, DINT, REAL] with allowedTypes [REAL, DINT] returns DINT, because DINT is met before
      /// REAL. A list of length 0 or 1 always yields fallbackType.
      /// </summary>
      private static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass FirstFitInList(
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] list,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] allowedTypes,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass fallbackType)
      {
         for (int index = 1; index < list.Length; index++)
         {
            if (IsInAllowed(list[index], allowedTypes))
            {
               return list[index];
            }
         }

         return fallbackType;
      }

      /// <summary>
      /// Linear equality search over allowedTypes; an empty sequence returns false. It takes
      /// IEnumerable so both arrays and sets can be passed.
      /// </summary>
      private static bool IsInAllowed(
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type,
         IEnumerable<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> allowedTypes)
      {
         foreach (TypeClass allowedType in allowedTypes)
         {
            if (allowedType == type)
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Reduces types in place to at most the single given type. Example: {INT, DINT} with DINT
      /// becomes {DINT}, and the same set with REAL becomes empty.
      /// </summary>
      private static void IntersectWithType(
         HashSet<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> types,
         Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type)
      {
         if (types.Contains(type))
         {
            types.Clear();
            types.Add(type);
            return;
         }

         types.Clear();
      }

      #endregion

      #region TypeFitterDefault class

      /// <summary>
      /// Type fitter used for your own block types.
      /// </summary>
      private sealed partial class TypeFitterDefault : TypeFitter
      {
         #region Methods

         /// <summary>
         /// Validates both arrays and the scope, then handles two cases. If the input holds one
         /// distinct type, it uses the single-type rules. If it holds several, it intersects sets
         /// and resolves by precedence.
         /// </summary>
         public override Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass FindFittingType(
            PlcScope cpuClass,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] types,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] allowedTypes,
            bool allowOnlyInputTypes,
            bool isPlc1200V4_1OrHigher)

         {
            if (types == null)
            {
               throw new ArgumentNullException("types");
            }

            // An empty types array is rejected up front because types[0] is read in the
            // single-type branch.
            if (types.Length == 0)
            {
               throw new ArgumentException("Parameter 'types' must not be empty.", "types");
            }

            if (allowedTypes == null)
            {
               throw new ArgumentNullException("allowedTypes");
            }

            if (allowedTypes.Length == 0)
            {
               throw new ArgumentException("Empty allowed types are not allowed", "allowedTypes");
            }

            if (cpuClass == PlcScope.S7UnknownPlc)
            {
               throw new ArgumentException(String.Format("The PLC '{0}' is not supported by template handling.", cpuClass));
            }

            // Every unresolved path below returns this first allowed type, so the order of
            // allowedTypes matters to callers.
            TypeClass fallback = allowedTypes[0];

            // Duplicates collapse here. Input [INT, INT, INT] gives a set of count 1 and takes the
            // single-type branch, while [INT, DINT] gives count 2 and takes the set branch.
            var allowedOnlyTypesSet = new HashSet<TypeClass>(types);

            if (allowedOnlyTypesSet.Count == 1)
            {
               TypeClass type = types[0];

               // An allowed type is returned unchanged; only a type outside allowedTypes goes
               // through fallback or a sequence search.
               if (!IsInAllowed(type, allowedTypes))
               {
                  if (allowOnlyInputTypes)
                  {
                     type = fallback;
                  }
                  else
                  {
                     // Unlike the single-type overload, this switch has no default case. For a
                     // scope that is not listed, type keeps the input value and is returned even
                     // though it is not allowed.
                     switch (cpuClass)
                     {
                        case PlcScope.S7400:
                        case PlcScope.S7STEP7V58OrHigher:
                           // S7400 and S7STEP7V58OrHigher use the S71500 sequences here, matching
                           // the routing in the single-type overload.
                           type = FindFittingTypesS71500(type, allowedTypes, fallback);
                           break;
                        case PlcScope.S7300:
                           type = FindFittingTypesS71200(type, allowedTypes, fallback, isPlc1200V4_1OrHigher);
                           break;
                        case PlcScope.S7WinAC:
                        case PlcScope.S7300OrEarlier:
                           type = FindFittingTypesClassic(type, allowedTypes, fallback);
                           break;
                     }
                  }
               }

               return type;
            }
            else
            {
               // The candidate set starts as all allowed types. With allowOnlyInputTypes it is cut
               // down to those that also appear in the input, so allowed [INT, DINT, REAL] and
               // input {INT, DINT} leave {INT, DINT}.
               var allowedTypesSet = new HashSet<TypeClass>(allowedTypes);

               if (allowOnlyInputTypes)
               {
                  allowedTypesSet.IntersectWith(allowedOnlyTypesSet);
               }

               // Switch over cpu type to apply the rules for finding 
               // a suitable type for this cpu.
               switch (cpuClass)
               {
                  case PlcScope.S7400:
                  case PlcScope.S7STEP7V58OrHigher:
                     // The CPU-specific hook receives the input set and the candidate set, and
                     // afterwards allowedTypesSet is read as the result. A scope that is not
                     // listed skips this step and keeps the set as it is.
                     IntersectOperandTypesFor1500(allowedOnlyTypesSet, allowedTypesSet);
                     break;
                  case PlcScope.S7300:
                     IntersectOperandTypesFor1200(allowedOnlyTypesSet, allowedTypesSet);
                     break;
                  case PlcScope.S7WinAC:
                  case PlcScope.S7300OrEarlier:
                     IntersectOperandTypesForClassic(allowedOnlyTypesSet, allowedTypesSet);
                     break;
               }

               // In most cases only one type can be found.
               // We can directly take this. For this type
               // we have to check the cpe-specific type rules,
               // but this should not be necessary.
               if (allowedTypesSet.Count == 1)
               {
                  // HashSet has no indexer, so its only element is read through an enumerator;
                  // MoveNext must be called once before Current is valid.
                  var enumerator = allowedTypesSet.GetEnumerator();
                  enumerator.MoveNext();
                  return enumerator.Current;
               }

               // In this situation 2 problems can occur:
               // A) not a single type was found
               // B) too many types found

               // Handle B) first. Find the type with the highest precedence and check
               // if this one is in the allowed type list.
               if (allowedTypesSet.Count > 1)
               {
                  // The precedence choice is made among the input types, not among the candidates,
                  // and the result is then checked against the remaining candidates.
                  TypeClass intersectedType = GetHighestPrecedenceType(allowedOnlyTypesSet);

                  // NO_SPECIFIC_TYPE means no input type could be ranked, so control drops to the
                  // fallback return.
                  if (intersectedType != TypeClass.NO_SPECIFIC_TYPE)
                  {
                     if (allowedTypesSet.Contains(intersectedType))
                     {
                        return intersectedType;
                     }

                     // The remaining candidates are copied to an array so the sequence search can
                     // only return one of them or fallback. Fallback is still allowedTypes[0] and
                     // may lie outside this narrowed set.
                     TypeClass[] rest = new TypeClass[allowedTypesSet.Count];
                     allowedTypesSet.CopyTo(rest);

                     switch (cpuClass)
                     {
                        case PlcScope.S7400:
                        case PlcScope.S7STEP7V58OrHigher:
                           return FindFittingTypesS71500(intersectedType, rest, fallback);
                        case PlcScope.S7300:
                           return FindFittingTypesS71200(intersectedType, rest, fallback, isPlc1200V4_1OrHigher);
                        case PlcScope.S7WinAC:
                        case PlcScope.S7300OrEarlier:
                           return FindFittingTypesClassic(intersectedType, rest, fallback);
                     }

                     // Reached only for scopes missing from the switch: the precedence type is
                     // returned even though the candidate set did not contain it.
                     return intersectedType;
                  }
               }

               // Both the no-candidate case and the no-ranking case end here with the first
               // allowed type.
               return fallback;
            }
         }

         #endregion

         #region Overridden TypeFitter methods

         /// <summary>
         /// Covers the type classes listed below. Any other start type, for example LREAL or
         /// WSTRING, returns fallbackType straight away without a search.
         /// </summary>
         protected override Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass FindFittingTypesClassic(
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass startType,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] allowedTypes,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass fallbackType)
         {
            // Each case passes a sequence chosen by start type to FirstFitInList, which tests its
            // entries from the second one onward, in order, against allowedTypes.
            switch (startType)
            {
               case TypeClass.REAL:
                  return FirstFitInList(s_RealSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.DINT:
                  return FirstFitInList(s_DIntSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.INT:
                  return FirstFitInList(s_IntSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.DWORD:
                  return FirstFitInList(s_DWordSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.WORD:
                  return FirstFitInList(s_WordSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.BYTE:
                  return FirstFitInList(s_ByteSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.BOOL:
                  return FirstFitInList(s_BoolSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.TIME:
                  return FirstFitInList(s_TimeSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.S5TIME:
                  return FirstFitInList(s_S5TimeSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.DATE:
                  return FirstFitInList(s_DateSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.TIME_OF_DAY:
                  return FirstFitInList(s_TodSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.STRING:
                  return FirstFitInList(s_StringSequenceClassic, allowedTypes, fallbackType);

               case TypeClass.CHAR:
                  return FirstFitInList(s_CharSequenceClassic, allowedTypes, fallbackType);
            }

            // Start types without a case here get the caller's fallback, which in the paths above
            // is allowedTypes[0].
            return fallbackType;
         }

         protected override Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass FindFittingTypesS71200(
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass startType,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] allowedTypes,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass fallbackType,
            bool isPlc1200V4_1OrHigher)
         {
            // With the version flag set, WSTRING, STRING, WCHAR and CHAR use the V4_1 sequences
            // and return from here. Without the flag, STRING and CHAR use the sequences further
            // down, and WSTRING and WCHAR get fallbackType.
            if (isPlc1200V4_1OrHigher)
            {
               switch (startType)
               {
                  case TypeClass.WSTRING:
                     return FirstFitInList(s_WStringSequenceS71200V4_1, allowedTypes, fallbackType);

                  case TypeClass.STRING:
                     return FirstFitInList(s_StringSequenceS71200V4_1, allowedTypes, fallbackType);

                  case TypeClass.WCHAR:
                     return FirstFitInList(s_WCharSequenceS71200V4_1, allowedTypes, fallbackType);

                  case TypeClass.CHAR:
                     return FirstFitInList(s_CharSequenceS71200V4_1, allowedTypes, fallbackType);
               }
            }

            // This switch serves every start type not handled above, including 8-bit to 32-bit
            // signed and unsigned integers and LREAL. LINT, LWORD and LTIME have no case and
            // return fallbackType.
            switch (startType)
            {
               case TypeClass.LREAL:
                  return FirstFitInList(s_LRealSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.REAL:
                  return FirstFitInList(s_RealSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.DINT:
                  return FirstFitInList(s_DIntSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.INT:
                  return FirstFitInList(s_IntSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.SINT:
                  return FirstFitInList(s_SIntSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.UDINT:
                  return FirstFitInList(s_UDIntSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.UINT:
                  return FirstFitInList(s_UIntSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.USINT:
                  return FirstFitInList(s_USIntSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.DWORD:
                  return FirstFitInList(s_DWordSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.WORD:
                  return FirstFitInList(s_WordSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.BYTE:
                  return FirstFitInList(s_ByteSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.BOOL:
                  return FirstFitInList(s_BoolSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.TIME:
                  return FirstFitInList(s_TimeSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.DTL:
                  return FirstFitInList(s_DtlSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.DATE:
                  return FirstFitInList(s_DateSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.TIME_OF_DAY:
                  return FirstFitInList(s_TodSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.STRING:
                  return FirstFitInList(s_StringSequenceS71200, allowedTypes, fallbackType);

               case TypeClass.CHAR:
                  return FirstFitInList(s_CharSequenceS71200, allowedTypes, fallbackType);
            }

            // An unmatched start type returns fallbackType.
            return fallbackType;
         }

         /// <summary>
         /// This search has the widest coverage of the three. It adds cases for 64-bit integers,
         /// LWORD, LTIME, LDT, DT, LTIME_OF_DAY and the wide string and character types, and the
         /// other start types return fallbackType.
         /// </summary>
         protected override Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass FindFittingTypesS71500(
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass startType,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] allowedTypes,
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass fallbackType)
         {
            // As in the other searches, each start type selects its own ordered candidate list,
            // and the first allowed entry after index 0 is returned.
            switch (startType)
            {
               case TypeClass.LREAL:
                  return FirstFitInList(s_LRealSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.REAL:
                  return FirstFitInList(s_RealSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.LINT:
                  return FirstFitInList(s_LIntSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.DINT:
                  return FirstFitInList(s_DIntSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.INT:
                  return FirstFitInList(s_IntSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.SINT:
                  return FirstFitInList(s_SIntSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.ULINT:
                  return FirstFitInList(s_ULIntSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.UDINT:
                  return FirstFitInList(s_UDIntSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.UINT:
                  return FirstFitInList(s_UIntSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.USINT:
                  return FirstFitInList(s_USIntSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.LWORD:
                  return FirstFitInList(s_LWordSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.DWORD:
                  return FirstFitInList(s_DWordSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.WORD:
                  return FirstFitInList(s_WordSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.BYTE:
                  return FirstFitInList(s_ByteSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.BOOL:
                  return FirstFitInList(s_BoolSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.LTIME:
                  return FirstFitInList(s_LTimeSequenceS71500, allowedTypes, fallbackType);
               case TypeClass.TIME:
                  return FirstFitInList(s_TimeSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.S5TIME:
                  return FirstFitInList(s_S5TimeSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.LDT:
                  return FirstFitInList(s_LdtSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.DTL:
                  return FirstFitInList(s_DtlSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.DT:
                  return FirstFitInList(s_DTSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.DATE:
                  return FirstFitInList(s_DateSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.LTIME_OF_DAY:
                  return FirstFitInList(s_LtodSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.TIME_OF_DAY:
                  return FirstFitInList(s_TodSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.WSTRING:
                  return FirstFitInList(s_WStringSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.STRING:
                  return FirstFitInList(s_StringSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.WCHAR:
                  return FirstFitInList(s_WCharSequenceS71500, allowedTypes, fallbackType);

               case TypeClass.CHAR:
                  return FirstFitInList(s_CharSequenceS71500, allowedTypes, fallbackType);
            }

            // Start types without a case, including NO_SPECIFIC_TYPE, return fallbackType.
            return fallbackType;
         }
         #endregion

      }

      #endregion
   }
}
