/*
 * Supplies the ISystemDataTypeUtilities answers for system data types that have no special
 * handling. All HMI and set-point settings are permitted, every block accepts the type, and three
 * remanence areas are offered. The one restriction is on sections: a type that is "Mutex", or
 * whose external declaration contains such a type at any nesting depth, is refused in the Input,
 * InOut, Static and Temporary sections.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface
{
   /// <summary>
   /// Default system data type utilities.
   /// </summary>
   internal class DefaultSystemDataTypeUtilities : ISystemDataTypeUtilities
   {
      #region Constants

      /// <summary>
      /// Type to check is mutex
      /// </summary>
      private const string c_TypeToCheck = "Mutex";

      #endregion

      #region Properties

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

      #endregion

      #region Methods

      /// <see cref="ISystemDataTypeUtilities.IsTypeAllowedInBlock" />
      public bool IsTypeAllowedInBlock( IIECPLObject block )
      {
         return true;
      }

      /// <see cref="ISystemDataTypeUtilities.IsTypeAllowedInSection" />
      public bool IsTypeAllowedInSection( ITypeDataPrivate typeData, Section memberSection )
      {
         // A null type is refused outright, before any section is examined.
         if (typeData == null)
            return false;

         if (!IsTypeToCheckSection( typeData ))
            return true;

         // Only reached for a type that is or contains a Mutex. Example: Section.Static gives
         // false while Section.Output gives true, and any section not listed also falls through to
         // true.
         return memberSection switch
         {
            Section.Input or Section.InOut or Section.Static or Section.Temporary => false,
            Section.Output or Section.Return => true,
            _ => true,
         };
      }

      private static bool IsTypeToCheckSection( ITypeDataPrivate typeData )
      {
         // The type's own library reference is checked first; the external declaration is searched
         // only when it does not match.
         if (((ITypeData)typeData).LibBlockRef?.DisplayName == c_TypeToCheck)
            return true;
         ILineCollection lines = typeData.GetExternalDeclaration()?.Lines;
         // Example: for a structure whose second line is a nested struct holding a Mutex member,
         // CheckLines recurses into that line and returns true.
         return !lines.IsNullOrEmpty() && CheckLines( lines );
      }

      private static bool CheckLines( ILineCollection lines )
      {
         foreach (ILine line in lines)
         {
            // Each line is tested before its child lines (depth first), and the first match ends
            // the whole search; a null TypeData or LibBlockRef simply counts as a non-match.
            if (((ITypeData)line.TypeData)?.LibBlockRef?.DisplayName == c_TypeToCheck)
               return true;

            if (line.Lines?.Count > 0 && CheckLines( line.Lines ))
               return true;
         }

         return false;
      }

      /// <see cref="ISystemDataTypeUtilities.GetAllowedRemanences" />
      public IReadOnlyCollection<ParameterArea> GetAllowedRemanences()
      {
         // A fresh list is built on each call, so one caller's changes cannot reach another
         // caller.
         return new List<ParameterArea> { ParameterArea.NonRetained, ParameterArea.Retained, ParameterArea.Nonretain };
      }

      #endregion
   }
}
