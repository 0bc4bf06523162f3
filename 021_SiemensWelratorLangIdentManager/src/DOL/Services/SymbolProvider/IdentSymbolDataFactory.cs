/*
 * Builds symbol data entries for named value types and named values known to the ident manager.
 * CreateSymbolData registers with the manager in complete mode, collects type idents first and
 * value idents second, and keeps only entries that are neither temporary nor unused. Each entry
 * pairs a name path, made by splitting the namespace of the type name and, for values, appending
 * the value name, with a usage kind that is Used when any location has a non-zero NetId.
 * CreateSymbolDataForIdent builds one entry and returns null for a temporary ident without
 * filtering unused ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider
{
   class IdentSymbolDataFactory : IIdentSymbolDataFactory
   {
      /// <summary>
      /// The result is null for a temporary ident and may have UsageKind Unused, unlike entries
      /// from CreateSymbolData.
      /// </summary>
      SymbolData IIdentSymbolDataFactory.CreateSymbolDataForIdent(IIdent ident)
      {
         if (ident == null)
         {
            throw new ArgumentNullException("ident");
         }

         return CreateSymbolDataImplementation(ident);
      }

      IEnumerable<SymbolData> IIdentSymbolDataFactory.CreateSymbolData(IIdentManagerExternal identManager)
      {
         if (identManager == null)
         {
            throw new ArgumentNullException("identManager");
         }

         var result = new List<SymbolData>();
         // The registration lives only for the using block, so every ident is read and converted
         // while it is active and released even if a conversion throws.
         using (identManager.Register(IdentManagerRegisterMode.ldrcmComplete))
         {
            foreach (var ident in GetRelevantIdents(identManager))
            {
               // Null comes back for temporary idents; ident types other than the two collected
               // ones would throw in CreateNamePath.
               var symbolData = CreateSymbolDataImplementation(ident);

               // ignore temporary idents and unused idents
               if (symbolData != null && symbolData.UsageKind != SymbolUsageKind.Unused)
               {
                  result.Add(symbolData);
               }
            }
         }

         return result;
      }

      /// <summary>
      /// The temporary check runs first, so temporary idents never reach CreateNamePath and cannot
      /// cause its exception.
      /// </summary>
      private static SymbolData CreateSymbolDataImplementation(IIdent ident)
      {
         if (ident.IsTemporary())
         {
            // Do not handle variables from BRIVOBEX expressions (== temporary idents)
            return null;
         }

         IList<string> namePath = CreateNamePath(ident);
         SymbolUsageKind usageKind = AllSymbolUsageKinds(ident);
         return new SymbolData(namePath, usageKind);
      }

      private static SymbolUsageKind AllSymbolUsageKinds(IIdent ident)
      {
         // Any returns false for an ident with no locations, so such an ident counts as Unused;
         // one location with a non-zero NetId is enough for Used.
         bool hasUsages = ident.Locations.Any(location => location.NetId != 0);
         return hasUsages ? SymbolUsageKind.Used : SymbolUsageKind.Unused;
      }

      /// <summary>
      /// Both queries exclude locals and search top down; type idents come before value idents in
      /// the returned list.
      /// </summary>
      private static IEnumerable<IIdent> GetRelevantIdents(IIdentManagerExternal identManager)
      {
         var result = new List<IIdent>();

         // We need special idents for NamedValueTypes since IdentManager.GetIdentsByType(INamedValueIdent, ...) does not return named value type idents
         result.AddRange(identManager.GetIdentsByType(typeof(INamedValueTypeIdent), false /*locals*/, IdentSearchMode.dsmTopDown));

         result.AddRange(identManager.GetIdentsByType(typeof(INamedValueIdent), false /*locals*/, IdentSearchMode.dsmTopDown));

         return result;
      }

      /// <summary>
      /// Type idents are checked before value idents, so an ident implementing both interfaces gets
      /// the type-style path.
      /// </summary>
      private static IList<string> CreateNamePath(IIdent ident)
      {
         var namedValueTypeIdent = ident as INamedValueTypeIdent;
         if (namedValueTypeIdent != null)
         {
            return NamespaceUtilities.SplitNamespaceToParts(namedValueTypeIdent.Name).ToList();
         }

         var namedValueIdent = ident as INamedValueIdent;
         if (namedValueIdent != null)
         {
            // For a value whose type name splits into A and B and whose own name is C, the path is
            // A, B, C; a type ident would give only A, B from its own name.
            var result = NamespaceUtilities.SplitNamespaceToParts(namedValueIdent.NamedValueTypeName).ToList();
            result.Add(namedValueIdent.Name);
            return result;
         }

         // Any other ident type is rejected with InvalidOperationException naming its runtime
         // type.
         throw new InvalidOperationException(string.Format("unexpected ident type {0}", ident.GetType()));
      }
   }
}
