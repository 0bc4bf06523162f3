/*
 * Decorates an ident factory by normalising index expressions in ident data before handing the
 * data to the wrapped factory. The ident data tree is walked recursively through constant storage,
 * local and global symbol paths, indirect access and references. Each index entry that is a
 * literal constant not typed DInt is rebuilt as an identical constant typed DInt, and every node
 * above it is rebuilt around the new child. When nothing needs changing, the original data goes to
 * the decorated factory and its result is returned untouched. Otherwise the rebuilt data is passed
 * on, and the result is wrapped so that the original data stays visible as its source.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.CommonEOM;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentEOM;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IUserInfoEOM;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.IndexIdentUpdate
{
   using CacheFactory = Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Cache.FactoryForIdentsEOMDecoratorForCache;
   using global::Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Cache;
   using global::Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
   using global::Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
   using global::Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
   using global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
   using global::System;
   using global::System.Collections.Generic;
   internal class IndexIdentUpdateDecorator : IFactoryForIdentsEOM
   {
      private readonly IFactoryForIdentsEOM m_Decorated;

      private readonly CacheFactory m_Cache;
      private readonly IFactoryForIdentDataEOM m_IdentDataFactory;

      /// <summary>
      /// The decorated factory and identDataFactory must be non-null. The cache is not checked here
      /// and is handed directly to the cache factory together with the decorated factory.
      /// </summary>
      public IndexIdentUpdateDecorator( IFactoryForIdentsEOM decorated, IFactoryForIdentsEOMCache cache, IFactoryForIdentDataEOM identDataFactory )
      {
         if( decorated == null )
            throw new ArgumentNullException( "decorated" );

         if (identDataFactory == null)
            throw new ArgumentNullException("identDataFactory");

         m_Decorated = decorated;
         m_Cache = new CacheFactory( m_Decorated, cache );
         m_IdentDataFactory = identDataFactory;
      }

      /// <summary>
      /// Returns null to mean no change, or newly created ident data otherwise. isIndex is true
      /// only for entries of a symbol path's IndexData. The branches are tried in order: constant
      /// with storage, local variable, global variable, indirect access, then reference, and the
      /// first match wins. The TryCreate results are ignored, so the returned value is whatever the
      /// factory writes to its out argument.
      /// </summary>
      private IIdentDataEOM UpdateIndexIdentIfRequired( IIdentDataEOM oldIdentData, bool isIndex = false )
      {
         IIdentDataEOM updatedIdentData = null;

         if( oldIdentData != null )
         {
            if( isIndex )
            {
               // Example: an index literal 3 typed Int is recreated with the same kind, format,
               // flags, value, storage and symbol, with "DInt" as its type.
               if( IsIndexConstantUpdateRequired( oldIdentData ) )
               {
                  IConstantDataEOM oldConstantData = oldIdentData.Constant;
                  m_IdentDataFactory.TryCreateConstantData( oldConstantData.Kind, oldConstantData.ConstantFormat, oldConstantData.ConstantFormatFlags, oldConstantData.Value, TypeClass.DInt.ToString(), oldConstantData.SimaticStorageName, oldConstantData.Symbol, oldConstantData.BitOffset, oldConstantData.SimaticStorage, out updatedIdentData );
               }
               else // try to fix in other ways
               {
                  // An index that is not a non-DInt literal may still contain indexes of its own,
                  // for example a variable whose symbol path is itself indexed. It is therefore
                  // re-examined as an ordinary ident.
                  updatedIdentData = UpdateIndexIdentIfRequired( oldIdentData, isIndex: false );
               }
            }
            else if( oldIdentData.Constant?.SimaticStorage != null )
            {
               IConstantDataEOM oldConstantData = oldIdentData.Constant;
               IIdentDataEOM updatedIndexIdentData = UpdateIndexIdentIfRequired( oldConstantData.SimaticStorage, isIndex: false );

               if( updatedIndexIdentData != null )
                  m_IdentDataFactory.TryCreateConstantData( oldConstantData.Kind, oldConstantData.ConstantFormat, oldConstantData.ConstantFormatFlags, oldConstantData.Value, oldConstantData.Type, oldConstantData.SimaticStorageName, oldConstantData.Symbol, oldConstantData.BitOffset, updatedIndexIdentData, out updatedIdentData );
            }
            else if( oldIdentData.LocalVariable != null )
            {
               ILocalDataEOM oldLocalData = oldIdentData.LocalVariable;
               // Uses the symbol-path overload. A null result means no index under this variable
               // changed, so the local variable is not rebuilt.
               var updatedSymbolPathList = UpdateIndexIdentIfRequired( oldLocalData );
               if( updatedSymbolPathList != null )
                  m_IdentDataFactory.TryCreateLocalData( updatedSymbolPathList, oldLocalData.BitOffset, oldLocalData.AccessModifier, oldLocalData.Type, oldLocalData.Name, out updatedIdentData );
            }
            else if( oldIdentData.GlobalVariable != null )
            {
               IGlobalDataEOM oldGlobalData = oldIdentData.GlobalVariable;
               var updatedSymbolPathList = UpdateIndexIdentIfRequired( oldGlobalData );
               if( updatedSymbolPathList != null )
                  m_IdentDataFactory.TryCreateGlobalData( updatedSymbolPathList, oldGlobalData.Range, oldGlobalData.BitOffset, oldGlobalData.BlockNumber, oldGlobalData.Kind, oldGlobalData.SimpleAccessModifier, oldGlobalData.AccessModifier, oldGlobalData.Type, oldGlobalData.Width, oldGlobalData.Name, out updatedIdentData );
            }
            else if( oldIdentData.IndirectAccess?.AccessedSymbol != null )
            {
               IIndirectAccessDataEOM oldIndirectAccessData = oldIdentData.IndirectAccess;
               IIdentDataEOM updatedIndexIdentData = UpdateIndexIdentIfRequired( oldIndirectAccessData.AccessedSymbol, false );
               if( updatedIndexIdentData != null )
                  m_IdentDataFactory.TryCreateIndirectAccessData( oldIndirectAccessData.BitOffset, updatedIndexIdentData, oldIndirectAccessData.Type, out updatedIdentData );
            }
            else if( oldIdentData.Reference?.ReferencedIdent != null )
            {
               IIdentDataEOM updatedIdentOperandData = UpdateIndexIdentIfRequired( oldIdentData.Reference.ReferencedIdent, isIndex: false );

               if( updatedIdentOperandData != null )
                  m_IdentDataFactory.TryCreateReferenceData( updatedIdentOperandData, out updatedIdentData );
            }
         }

         return updatedIdentData;
      }

      /// <summary>
      /// Every node of the symbol path is rebuilt, copying Name and DereferenceKind and keeping
      /// each index either updated or original. For a path a.b[1].c where only [1] is an Int
      /// literal, three new nodes are produced and only that index is replaced. A null SymbolPath,
      /// or a path with no changed index, yields null.
      /// </summary>
      private IList<ISymbolPathData> UpdateIndexIdentIfRequired( ISymbolPathDataEOM oldIdentData )
      {
         IList<ISymbolPathData> LMD_updatedIdentData = new List<ISymbolPathData>();
         bool isIdentDataUpdated = false;

         if( oldIdentData.SymbolPath != null )
         {
            foreach( ISymbolPathData currentSymbolPathNode in oldIdentData.SymbolPath )
            {
               List<IIdentDataEOM> currentIndexDataList = new List<IIdentDataEOM>();
               foreach( IIdentDataEOM currentIndexData in currentSymbolPathNode.IndexData )
               {
                  var UpdatedIndexIdentData = UpdateIndexIdentIfRequired( currentIndexData, isIndex: true );
                  if( UpdatedIndexIdentData != null )
                  {
                     // One changed index anywhere in the path makes the whole rebuilt list the
                     // result.
                     isIdentDataUpdated = true;
                     currentIndexDataList.Add( UpdatedIndexIdentData );
                  }
                  else
                  {
                     currentIndexDataList.Add( currentIndexData );
                  }

               }
               LMD_updatedIdentData.Add( new SymbolPathData( m_IdentDataFactory ) { Name = currentSymbolPathNode.Name, IndexData = currentIndexDataList, DereferenceKind = currentSymbolPathNode.DereferenceKind } );
            }
         }

         if( isIdentDataUpdated == false )
            return null;

         return LMD_updatedIdentData;
      }

      /// <summary>
      /// A null Type also counts as not DInt and triggers an update. Whitespace is trimmed and case
      /// is ignored, so " dint " needs no update.
      /// </summary>
      private static bool IsIndexConstantUpdateRequired( IIdentDataEOM oldIdentData )
      {
         // An update is required if the index ident is a literal constant whose type is not DInt.

         if( oldIdentData == null )
            return false;

         if( oldIdentData.Constant == null )
            return false;

         if( oldIdentData.Constant.Kind.GetValueOrDefault() != ConstantKindEOM.LiteralConstant )
            return false;

         string literalType = oldIdentData?.Constant?.Type;

         var UpdateRequired = !string.Equals( literalType?.Trim(), "DInt", StringComparison.InvariantCultureIgnoreCase );

         return UpdateRequired;
      }

      /// <summary>
      /// ErrorKind, Ident and IdentDataError are copied from the inner result. IdentDataSource
      /// reports the caller's original data rather than the rebuilt data passed to the decorated
      /// factory.
      /// </summary>
      private static IIdentFactoryResult WrapFixedIdentDataFactoryResult( IIdentDataEOM identData, IIdentFactoryResult innerResult )
      {
         var fixedIdentFactoryResult = new IdentFactoryResult
         {
            ErrorKind = innerResult.ErrorKind,
            Ident = innerResult.Ident,
            IdentDataError = innerResult.IdentDataError,
            IdentDataSource = identData,
            InnerResult = innerResult
         };

         return fixedIdentFactoryResult;
      }

      #region IFactoryForIdentsEOM Members

      public IIdentFactoryResult TryCreateCallIdent( IIdentDataEOM identData, CrossReference.DOLExternal.CrossRefLocation? blockInterfaceInfoLocation, CrossReference.DOLExternal.CrossRefLocation? typeOperandLocation )
      {
         // Calls the overload with isIndex left false, so the top-level ident itself is never
         // treated as an index. Only indexes nested inside it are normalised.
         var updatedIdentData = UpdateIndexIdentIfRequired( identData );
         if( updatedIdentData == null )
            return m_Decorated.TryCreateCallIdent( identData, blockInterfaceInfoLocation, typeOperandLocation );

         // The original identData is passed as the source, so callers see their own data alongside
         // the result built from the normalised copy.
         return WrapFixedIdentDataFactoryResult( identData, m_Decorated.TryCreateCallIdent( updatedIdentData, blockInterfaceInfoLocation, typeOperandLocation ) );
      }

      public IIdentFactoryResult TryCreateIdent( IIdentDataEOM identData, CrossReference.DOLExternal.CrossRefLocation? location )
      {
         // Same flow as TryCreateCallIdent: pass through unchanged data, or create from the
         // rebuilt data and wrap the result.
         var updatedIdentData = UpdateIndexIdentIfRequired( identData );
         if( updatedIdentData == null )
            return m_Decorated.TryCreateIdent( identData, location );

         return WrapFixedIdentDataFactoryResult( identData, m_Decorated.TryCreateIdent( updatedIdentData, location ) );
      }

      #endregion
   }
}
