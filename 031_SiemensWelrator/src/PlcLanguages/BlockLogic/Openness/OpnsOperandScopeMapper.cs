/*
 * Maps OpnsOperandScope values to and from their enum names, and to and from IdentData constant
 * kinds, using four dictionaries filled once in the static constructor. Name lookup ignores case
 * under the invariant culture. The constant-kind maps hold only the eight pairs added explicitly,
 * so the lookups between scopes and kinds can fail for scopes outside those pairs.
 */
using IdentData = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
   using System.Collections.Generic;
   using Siemens.Automation.Basics;
   using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM;

   internal static class OpnsOperandScopeMapper
   {

      #region Fields
      private static IDictionary<string, OpnsOperandScope> s_StringToOpnsOperandScope;
      private static IDictionary<OpnsOperandScope, string> s_OpnsOperandScopeToString;

      private static IDictionary<OpnsOperandScope, IdentData.ConstantKindEOM> s_OpnsOperandScopeToConstantKindEOM;
      private static IDictionary<IdentData.ConstantKindEOM, OpnsOperandScope> s_ConstantKindEOMToOpnsOperandScope;
      private static bool s_IsInitialized = false;
      #endregion Fields

      #region Constructors
      static OpnsOperandScopeMapper()
      {
         // Keys compare case-insensitively, so "literalconstant" and "LiteralConstant" both find
         // OpnsOperandScope.LiteralConstant.
         s_StringToOpnsOperandScope = new Dictionary<string, OpnsOperandScope>(System.StringComparer.InvariantCultureIgnoreCase);
         s_OpnsOperandScopeToString = new Dictionary<OpnsOperandScope, string>();

         s_OpnsOperandScopeToConstantKindEOM = new Dictionary<OpnsOperandScope, IdentData.ConstantKindEOM>();
         s_ConstantKindEOMToOpnsOperandScope = new Dictionary<IdentData.ConstantKindEOM, OpnsOperandScope>();


         if (!s_IsInitialized)
         {
            // Every enum member is added under its ToString name. Add throws on a repeated key,
            // which would make the type initialiser fail.
            foreach (OpnsOperandScope scope in System.Enum.GetValues(typeof(OpnsOperandScope)))
            {
               string scopeString = scope.ToString();
               s_OpnsOperandScopeToString.Add(scope, scopeString);
               s_StringToOpnsOperandScope.Add(scopeString, scope);
            }

            s_ConstantKindEOMToOpnsOperandScope.Add(IdentData.ConstantKindEOM.AddressConstant, OpnsOperandScope.AddressConstant);
            s_ConstantKindEOMToOpnsOperandScope.Add(IdentData.ConstantKindEOM.AlarmConstant, OpnsOperandScope.AlarmConstant);
            s_ConstantKindEOMToOpnsOperandScope.Add(IdentData.ConstantKindEOM.GlobalConstant, OpnsOperandScope.GlobalConstant);
            s_ConstantKindEOMToOpnsOperandScope.Add(IdentData.ConstantKindEOM.LiteralConstant, OpnsOperandScope.LiteralConstant);
            s_ConstantKindEOMToOpnsOperandScope.Add(IdentData.ConstantKindEOM.LocalConstant, OpnsOperandScope.LocalConstant);
            s_ConstantKindEOMToOpnsOperandScope.Add(IdentData.ConstantKindEOM.TypedConstant, OpnsOperandScope.TypedConstant);
            s_ConstantKindEOMToOpnsOperandScope.Add(IdentData.ConstantKindEOM.NamedValueConstant, OpnsOperandScope.NamedValueConstant);
            s_ConstantKindEOMToOpnsOperandScope.Add(IdentData.ConstantKindEOM.Undef, OpnsOperandScope.Undef);

            // The reverse map is built from the forward one, so both hold the same eight pairs.
            // Two kinds mapped to one scope would make Add throw here.
            foreach (KeyValuePair<IdentData.ConstantKindEOM, OpnsOperandScope> src in s_ConstantKindEOMToOpnsOperandScope)
            {
               s_OpnsOperandScopeToConstantKindEOM.Add(src.Value, src.Key);
            }

            s_IsInitialized = true;
         }
      }
      #endregion Constructors

      public static OpnsOperandScope GetOpnsOperandScope(string scope, string uid)
      {
         OpnsOperandScope retScope;
         // A null scope makes TryGetValue throw ArgumentNullException. An unknown name is passed,
         // with the uid, to ThrowWrongTypeException.
         if (!s_StringToOpnsOperandScope.TryGetValue(scope, out retScope))
         {
            OpnsStaticHelper2.ThrowWrongTypeException("Scope", "Scope", scope, uid);
         }

         return retScope;
      }

      public static OpnsOperandScope GetOpnsOperandScope(IdentData.ConstantKindEOM constantKind)
      {
         // The indexer throws KeyNotFoundException for any kind outside the eight mapped ones.
         return s_ConstantKindEOMToOpnsOperandScope[constantKind];
      }

      public static bool TryGetConstantKindEOM(OpnsOperandScope scope, out IdentData.ConstantKindEOM constantKind)
      {
         // Returns false for every scope other than the eight that are paired with a constant
         // kind.
         return s_OpnsOperandScopeToConstantKindEOM.TryGetValue(scope, out constantKind);
      }

      public static string GetOpnsOperandString(OpnsOperandScope scope)
      {
         // Every defined member was added, so only an undefined cast value makes the indexer
         // throw.
         return s_OpnsOperandScopeToString[scope];
      }
   }
}
