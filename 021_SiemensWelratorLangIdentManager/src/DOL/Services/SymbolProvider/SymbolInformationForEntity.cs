/*
 * Holds one declaration together with the symbol data entries associated with it.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider
{
   class SymbolInformationForEntity
   {
      /// <summary>
      /// Declaration can be replaced after construction, while Data is fixed to the list given to
      /// the constructor.
      /// </summary>
      public IDeclaration Declaration { get; set; }
      public IReadOnlyList<SymbolData> Data { get; }

      /// <summary>
      /// Both arguments are stored as given, with no null checks and no copy of the list.
      /// </summary>
      public SymbolInformationForEntity(IDeclaration declaration, IReadOnlyList<SymbolData> symbolData)
      {
         Declaration = declaration;
         Data = symbolData;
      }
   }
}
