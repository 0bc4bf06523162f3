/*
 * Wraps a block and one ISupportedTypeChecker and supplies the UDT-specific type-restriction and
 * validation extensions. Both extensions are built around that same checker instance, so member
 * type lists and member type validation follow one rule.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Tia.Lang.BlockInterface
{
   internal class FailsafeUdtInterfaceExtensions : BlockInterfaceExtensions
   {
      private readonly ISupportedTypeChecker m_SupportedTypeChecker;

      public FailsafeUdtInterfaceExtensions(ICoreObject block, ISupportedTypeChecker supportedTypeChecker)
         : base(block)
      {
         // Checking here means neither created extension can hold a null checker, since both
         // constructors would throw on one.
         if (supportedTypeChecker == null)
         {
            throw new ArgumentNullException(nameof(supportedTypeChecker));
         }

         m_SupportedTypeChecker = supportedTypeChecker;
      }

      protected override ITypeRestrictionExtension CreateTypeRestrictionExtension(ICoreObject blockCoreObject)
      {
         if (blockCoreObject == null)
         {
            throw new ArgumentNullException(nameof(blockCoreObject));
         }

         return new UdtTypeRestrictionExtension(m_SupportedTypeChecker);
      }

      protected override IValidationExtension CreateValidationExtension(ICoreObject blockCoreObject)
      {
         if (blockCoreObject == null)
         {
            throw new ArgumentNullException(nameof(blockCoreObject));
         }

         return new UdtParameterValidationExtension(m_SupportedTypeChecker);
      }
   }
}
