using System;
using System.ComponentModel;
using System.Globalization;
using BasicsUtilities = Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
   using Automation = Siemens.Automation.ObjectFrame;

   /// <summary>
   /// Validators bound to one subnet for the default flag and for MRP and sync domain names.
   /// </summary>
   internal class DomainValidatorBLAspect : IDomainValidatorBLAspect
   {
      #region "Variables"
      private Automation.ICoreObject m_Subnet;
      #endregion

      #region "Properties"
      private Automation.ICoreObject Subnet
      {
         get { return m_Subnet; }
         set { m_Subnet = value; }
      }
      #endregion

      #region "Constructors"
      public DomainValidatorBLAspect(Automation.ICoreObject subnet)
      {
         if (subnet == null)
         {
            throw new ArgumentNullException("subnet");
         }
         m_Subnet = subnet;
      }
      #endregion

      #region "IDomainValidatorBLAspect Members"

      /// <summary>
      /// Checks the domain validity of the value provided. Used to called when "IsDefault" 
      /// property of a domain is set to true.
      /// </summary>
      /// <param name="inputValue">The value to check for domain validity.</param>
      /// <param name="typeContext">Provides context information about the component property type
      /// and assigns the value to the specified connection point.</param>
      /// <param name="cultureInfo">Provides culture-specific information about the formatting or
      /// display of an object or value.</param>
      /// <param name="errorInfo">Represents an error message that occurs if validation fails.</param>
      /// <returns>True if the value validated is a valid domain, false otherwise.</returns>
      public bool ValidateIsDefaultDomain(object inputValue, ITypeDescriptorContext typeContext,
                                          CultureInfo cultureInfo, IErrorInfo errorInfo)
      {
         // Only a true boolean passes; a non-boolean value throws InvalidCastException.
         if (inputValue == null || ((bool)inputValue == false))
         {
            return false;
         }

         return true;
      }

      public bool ValidateMrpDomainName(object inputValue, ITypeDescriptorContext typeContext,
                                           CultureInfo cultureInfo, IErrorInfo errorInfo)
      {
         return
            ValidateDomainName(inputValue, typeContext, cultureInfo, errorInfo,
               AttributeValues.PnDomainType.Mrp);
      }

      public bool ValidateSyncDomainName(object inputValue, ITypeDescriptorContext typeContext,
                                         CultureInfo cultureInfo, IErrorInfo errorInfo)
      {
         return
            ValidateDomainName(inputValue,typeContext,cultureInfo,errorInfo,
               AttributeValues.PnDomainType.Sync);
      }

      private bool ValidateDomainName(object inputValue, ITypeDescriptorContext typeContext,
                                       CultureInfo cultureInfo, IErrorInfo errorInfo,
                                       AttributeValues.PnDomainType domainType)
      {
         // A new name validator per call, since the domain type differs between MRP and sync
         // checks.
         var domainAspect = new DomainNameValidatorBLAspect(Subnet,domainType);
         //As for sync domain name we not use optional parameter "domain", because domain value
         //is done with inputValue. We need to bypass the current edited name only in case of existing of
         //empty name. Done for the NEO-22248 bug to offer out same name as it was previously set
         return domainAspect.ValidateDomainName(inputValue,typeContext,cultureInfo,errorInfo);
      }

      #endregion
   }
}
