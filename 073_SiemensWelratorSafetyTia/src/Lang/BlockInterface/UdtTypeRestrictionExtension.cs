/*
 * Narrows the types offered for a UDT member to those the shared checker accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Tia.Lang.BlockInterface
{
   internal class UdtTypeRestrictionExtension : ITypeRestrictionExtension
   {
      private readonly ISupportedTypeChecker m_SupportedTypeChecker;

      public UdtTypeRestrictionExtension(ISupportedTypeChecker supportedTypeChecker)
      {
         if (supportedTypeChecker == null)
         {
            throw new ArgumentNullException(nameof(supportedTypeChecker));
         }

         m_SupportedTypeChecker = supportedTypeChecker;
      }

      List<ISupportedType> ITypeRestrictionExtension.RestrictTypes(List<ISupportedType> types, IMemberContainer parent, bool restrictForArrayType)
      {
         if (types == null)
         {
            throw new ArgumentNullException(nameof(types));
         }

         // Returns a new list and leaves the input list unchanged. An empty input gives an empty
         // result. The parent and restrictForArrayType arguments are not used, so the filter is
         // the same in every context. VARIANT, VOID and DB_ANY are always dropped.
         return types.Where(t => m_SupportedTypeChecker.IsFailsafeUdtSupportedDataType(t)).ToList();
      }

      bool ITypeRestrictionExtension.IsAtConstructSupported => false;
   }
}
