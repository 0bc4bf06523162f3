/*
 * Chooses which ISystemDataTypeUtilities handles a type, based on its library block reference. A
 * part name equal to "ResolvedSymbol" selects the resolved-symbol rules. Anything else, including
 * a null type or a null reference, gets the default rules, and a new utilities object is created
 * on every call.
 */
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface
{
   /// <summary>
   /// Factory for the <see cref="ISystemDataTypeUtilities" />
   /// </summary>
   internal class SystemDataTypeUtilitiesFactory : ISystemDataTypeUtilitiesFactory
   {
      #region Constants

      /// <summary>
      /// Resolved symbol system data type.
      /// </summary>
      private const string c_ResolvedSymbolSystemDataType = "ResolvedSymbol";

      #endregion

      #region Methods

      /// <see cref="ISystemDataTypeUtilitiesFactory.GetSystemDataTypeUtilities" />
      ISystemDataTypeUtilities ISystemDataTypeUtilitiesFactory.
         GetSystemDataTypeUtilities( ITypeDataPrivate typeData )
      {
         // The null-conditional turns a null typeData into a null reference, which then leads to
         // the default utilities.
         LibBlockRef libBlockRef = ((ITypeData)typeData)?.LibBlockRef;

         if (IsResolvedSymbolSystemDataType( libBlockRef ))
            return new ResolvedSymbolSystemDataTypeUtilities();

         return new DefaultSystemDataTypeUtilities();
      }

      private static bool IsResolvedSymbolSystemDataType( LibBlockRef libBlockRef )
      {
         if (libBlockRef == null)
            return false;
         // string.Equals compares ordinally and is case-sensitive, so "resolvedsymbol" falls
         // through to the default utilities.
         return libBlockRef.PartName.Equals( c_ResolvedSymbolSystemDataType );
      }

      #endregion
   }
}
