/*
 * Supplies the ISystemDataTypeUtilities answers for the system data type the factory selects by
 * the part name "ResolvedSymbol". All HMI and set-point settings are permitted and every section
 * accepts the type. However, only certain blocks may hold it, and the retained remanence area is
 * not offered.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface
{
   /// <summary>
   /// System data type utilities like HMI settings for ResolvedSymbol.
   /// </summary>
   internal class ResolvedSymbolSystemDataTypeUtilities : ISystemDataTypeUtilities
   {
      /// <see cref="ISystemDataTypeUtilities.IsHmiAccessibleAllowed" />
      public bool IsHmiAccessibleAllowed
      {
         get { return true; }
      }

      /// <see cref="ISystemDataTypeUtilities.IsHmiWritableAllowed" />
      public bool IsHmiWritableAllowed
      {
         get { return true; }
      }

      /// <see cref="ISystemDataTypeUtilities.IsHmiVisibleAllowed" />
      public bool IsHmiVisibleAllowed
      {
         get { return true; }
      }

      /// <see cref="ISystemDataTypeUtilities.IsSetPointAllowed" />
      public bool IsSetPointAllowed
      {
         get { return true; }
      }

      /// <see cref="ISystemDataTypeUtilities.IsTypeAllowedInBlock" />
      public bool IsTypeAllowedInBlock( IIECPLObject block )
      {
         // A case whose when guard fails does not match, so control drops out of the switch and
         // returns false. Example: an array data block without symbolic-only access matches no
         // case and is refused, while any user data type is accepted with no further check.
         switch (block)
         {
            case null:
               return false;
            case IDataBlock dataBlock when dataBlock.DatablockType.Type == DatablockType.ArrayDatablock && dataBlock.OnlySymbolicAccess:
            case ICodeBlock codeBlock when IsValidBlockLanguage( codeBlock.Language ) && codeBlock.OnlySymbolicAccess:
            case IUserDataType:
               return true;
         }

         return false;
      }

      /// <see cref="ISystemDataTypeUtilities.GetAllowedRemanences" />
      public IReadOnlyCollection<ParameterArea> GetAllowedRemanences()
      {
         // The same list the default utilities return, minus ParameterArea.Retained; a new list is
         // built on each call.
         return new List<ParameterArea> { ParameterArea.NonRetained, ParameterArea.Nonretain };
      }

      /// <see cref="ISystemDataTypeUtilities.IsTypeAllowedInSection" />
      public bool IsTypeAllowedInSection( ITypeDataPrivate typeData, Section memberSection )
      {
         return true;
      }

      /// <summary>
      /// Is the given block language valid for ResolvedSymbol.
      /// </summary>
      /// <param name="programmingLanguage"> Programming language. </param>
      /// <returns> True, if the given language is valid. </returns>
      private static bool IsValidBlockLanguage( ProgrammingLanguage programmingLanguage )
      {
         // Five languages are accepted; any other language makes the code block case fail, even
         // when the block has symbolic-only access.
         return programmingLanguage == ProgrammingLanguage.BlockProtection ||
                programmingLanguage == ProgrammingLanguage.Stl ||
                programmingLanguage == ProgrammingLanguage.Brivobex ||
                programmingLanguage == ProgrammingLanguage.Lad ||
                programmingLanguage == ProgrammingLanguage.IECPL;
      }
   }
}
