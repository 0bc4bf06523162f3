/*
 * Validates UDT members for failsafe use. Any name is accepted. A type is rejected when the member
 * is an array or when the shared checker does not count the type as supported.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Tia.Lang.BlockInterface
{
   internal class UdtParameterValidationExtension : IValidationExtension
   {
      private readonly ISupportedTypeChecker m_SupportedTypeChecker;

      public UdtParameterValidationExtension(ISupportedTypeChecker supportedTypeChecker)
      {
         if (supportedTypeChecker == null)
         {
            throw new ArgumentNullException(nameof(supportedTypeChecker));
         }

         m_SupportedTypeChecker = supportedTypeChecker;
      }

      ClientInfo IValidationExtension.ValidateName(IMember member, string nameToValidate)
      {
         // Names are never restricted for failsafe UDT members.
         return ClientInfo.Success;
      }

      ClientInfo IValidationExtension.ValidateType(IMember member, ISupportedType type)
      {
         if (member == null)
         {
            throw new ArgumentNullException(nameof(member));
         }

         if (type == null)
         {
            throw new ArgumentNullException(nameof(type));
         }

         // An array member is rejected whatever its element type, so an array of a supported type
         // still fails. The array flag is read from the member, not from the proposed type.
         if (member.TypeData.IsArray || !m_SupportedTypeChecker.IsFailsafeUdtSupportedDataType(type))
         {
            // The feedback names the rejected type through type.TypeName so the message can show
            // it.
            return new ClientInfo("FeedbackSafetyTia", "S7FGS_ERR_NO_VALID_UDT_TYPE", new object[] { type.TypeName });
         }

         return ClientInfo.Success;
      }

      bool IValidationExtension.IsAtConstructSupported => true;
   }

}
