/*
 * Stateless helpers for domains: a test for the sync type, and the name of the relation through
 * which domains are reached.
 */
using System;
using MetaModel = Siemens.Welrator.HwConfiguration;
using BasStructure = Siemens.Welrator.HwConfiguration.Basics.Basics;
using BasicsUtilities = Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
   using Automation = Siemens.Automation.ObjectFrame;
   using Constants = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

   internal class DomainUtilsBLAspect : IDomainUtilsBLAspect
   {
      #region "IDomainUtilsBLAspect Members"

      public bool IsSyncDomain(Automation.ICoreObject domain)
      {
         if(domain==null)
         {
            throw new ArgumentNullException("domain");
         }
         var domainBusinessLogic = BasicsUtilities.CoreObjectExtensions.GetConfigObject(domain);
         // An absent PnDomainType attribute reads as 0. The stored byte is compared with the Sync
         // enum value converted to byte, and any other stored value yields false.
         var domainType = domainBusinessLogic.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new BasStructure.AttributeAccessCode(), 0);
         return Convert.ToByte(Constants.AttributeValues.PnDomainType.Sync) == domainType;
      }

      public string GetDomainRelationName()
      {
         // A fixed relation name that is not read from the model.
         return "Domains";
      }

      #endregion
   }
}
