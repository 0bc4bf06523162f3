using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using BasStructure = Siemens.Welrator.HwConfiguration.Basics.Basics;
using BasicsUtilities = Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
   using Automation = Siemens.Automation.ObjectFrame;
   using Constants = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

   /// <summary>
   /// Validates a proposed domain name against the other domains of the same type on one subnet.
   /// </summary>
   internal class DomainNameValidatorBLAspect : IDomainNameValidatorBLAspect
   {
      #region "Variables"

      private Automation.ICoreObject m_Subnet;

      private Constants.AttributeValues.PnDomainType m_PnDomainType;

      #endregion

      #region "Constructors"
      public DomainNameValidatorBLAspect(Automation.ICoreObject subnet, Constants.AttributeValues.PnDomainType domainType)
      {
         if (subnet == null)
         {
            throw new ArgumentNullException("subnet");
         }
         m_Subnet = subnet;
         m_PnDomainType = domainType;
      }
      #endregion

      #region "IDomainNameValidatorBLAspect Members"

      /// <summary>
      /// Checks for the validity of the domain name. Domain name cannot be
      /// an empty name. Domain name should not be an existing name.
      /// </summary>
      /// <param name="inputValue">Specifies the value required to validate.</param>
      /// <param name="typeContext">Provides context information about the component property type
      ///  and assigns the value to the specified connection point.</param>
      /// <param name="cultureInfo">Provides culture-specific information about 
      /// the formatting or display of an object or value.</param>
      /// <param name="errorInfo">Represents an error message which occurs if
      /// the validation fails.</param>
      /// <returns>True if the value validated is valid otherwise returns false.</returns>
      public bool ValidateDomainName(object inputValue, ITypeDescriptorContext typeContext,
                                     CultureInfo cultureInfo, IErrorInfo errorInfo, Automation.ICoreObject domain = null)
      {
         // Null input fails without filling errorInfo.
         if (inputValue == null)
         {
            return false;
         }
         if (errorInfo == null)
         {
            // A throwaway RolloutInfo lets the switch below run unchanged; callers passing null
            // never see the message.
            errorInfo = new RolloutInfo();
         }

         // The optional domain is passed so the checker can exclude it; without it the domain's
         // own current name counts as already used.
         var validationState = DomainConsistencyChecker.ValidateDomainName(m_Subnet.GetConfigObject(),
                                                                           (domain != null) ? domain.GetConfigObject() : null,
                                                                            m_PnDomainType, inputValue.ToString());
         var isValid = validationState.Equals(DomainConsistencyChecker.DomainNameValidationStatus.NoError);

         if (!isValid)
         {
            // Status values not listed here give false with no error text set.
            switch (validationState)
            {
               case DomainConsistencyChecker.DomainNameValidationStatus.NullOrEmpty:
                  errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorSyncDomainName;
                  errorInfo.ErrorState = ErrorState.Error;
                  break;

               case DomainConsistencyChecker.DomainNameValidationStatus.AlreadyUsed:
                   errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorSyncDomainNameExists;
                   errorInfo.ErrorState = ErrorState.Error;
                  break;

               case DomainConsistencyChecker.DomainNameValidationStatus.LengthExceeded:
                   errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorSyncDomainNameTooLong;
                   errorInfo.ErrorState = ErrorState.Error;
                   break;

               case DomainConsistencyChecker.DomainNameValidationStatus.DnsCpuNameLengthExceeded:
                   errorInfo.ErrorDescription = PNFunctions.Msg_DnsConvert_CpuNameLengthExceeded;
                   errorInfo.ErrorState = ErrorState.Error;
                   break;

               case DomainConsistencyChecker.DomainNameValidationStatus.DnsTotalLengthExceeded:
                   errorInfo.ErrorDescription = PNFunctions.Msg_DnsConvert_TotalLengthExceeded;
                   errorInfo.ErrorState = ErrorState.Error;
                   break;
            }
         }

         return isValid;
      }

      #endregion
   }
}
