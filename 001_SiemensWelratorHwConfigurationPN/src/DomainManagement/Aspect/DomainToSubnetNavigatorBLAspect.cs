/*
 * Stateless navigator that follows a domain's Subnet link to the subnet core object.
 */
using Siemens.Welrator.HwConfiguration.Model;
using MetaModel = Siemens.Welrator.HwConfiguration;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using BasStructure = Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
   using Automation = Siemens.Automation.ObjectFrame;

   internal class DomainToSubnetNavigatorBLAspect : IDomainToSubnetNavigatorBLAspect
   {
      #region "IDomainToSubnetNavigatorBLAspect Members"
      
      public Automation.ICoreObject GetSubnetFromDomain(Automation.ICoreObject domain)
      {
         // The result is whatever the link lookup returns; DomainParticipantBuilderBLAspect treats
         // a null here as a different subnet.
         return domain.GetLinkedObject(DomainData.Subnet);
      }
      
      #endregion
   }
}
