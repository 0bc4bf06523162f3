/*
 * Makes an interface submodule a participant of a domain. The submodule is resolved once, in the
 * constructor. AddInterfaceSubmodule resolves the domain and looks up the submodule's current
 * domains of that domain's type. Only if both sit on the same subnet does it detach the submodule
 * from the first of those domains through its IAcfDomain, then link it into the target's
 * InterfaceSubmodules collection. The subnet of the domain comes from
 * DomainToSubnetNavigatorBLAspect, and the subnet of the submodule from its first node.
 */
using System;
using System.Linq;
using MetaModel = Siemens.Welrator.HwConfiguration;
using BasStructure = Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
   using Automation = Siemens.Automation.ObjectFrame;

   internal class DomainParticipantBuilderBLAspect : IDomainParticipantBuilderBLAspect
   {
      #region "Variables"

      private MetaModel.Basics.Basics.IConfigBase m_InterfaceSubmodule;
      private IConfigObjectGetter m_ConfigObjectProvider;
      #endregion
	  
      #region "Constructor"

      public DomainParticipantBuilderBLAspect(Automation.ICoreObject interfaceSubmodule,
                                                 IConfigObjectGetter configObjectProvider)
	   {
         if(interfaceSubmodule==null)
         {
            throw new ArgumentNullException("interfaceSubmodule");
         }
         if(configObjectProvider==null)
         {
            throw new ArgumentNullException("configObjectProvider");
         }
         m_ConfigObjectProvider = configObjectProvider;
         m_InterfaceSubmodule = m_ConfigObjectProvider.GetConfigObject(interfaceSubmodule);
	   }

      #endregion
	  
      #region "IDomainParticipantBuilderBLAspect Members"

      /// <summary>
      /// Nothing changes when the domain has no config object, the domain list is null or the
      /// subnets differ. Removal happens before the add is tried, so when BuildRelationship then
      /// returns false, the earlier participation is already gone.
      /// </summary>
      public bool AddInterfaceSubmodule(Automation.ICoreObject domain)
      {
         if(domain==null)
         {
            throw new ArgumentNullException("domain");
         }
            
         var result = false;
         var domainBusinessLogic = m_ConfigObjectProvider.GetConfigObject(domain);
         if(domainBusinessLogic != null)
         {
            // Only domains whose config object type matches the target's are returned, so
            // participation in domains of another type is left alone.
            IBaseConfigObjectCollection domainList = m_InterfaceSubmodule.ConfigObject.LinkAccess.GetLinkedObjects(
               (int) DeviceItemData.Domains,
               domainBusinessLogic.ConfigObjectType);

            if (domainList != null )
            {             
               if (IsSameSubnet(domain))
               {
                  // We need to clean up all existing domain participations,
                  // because only accepted single participation until this bug was found
                  // NEO-25790 Domain Management removes devices from existing domains
                  // Next these is forget to change navigation
                  // NEO-25800 Domain functions dialog update does not delete removed domain participants (only after global update)
                  RemoveRelationship(domainList);
                  result = BuildRelationship(domainBusinessLogic);
               }
            }
         }
         return result;
      }
      
      #endregion

      #region "Private Methods"

      /// <summary>
      /// Acts only on the first domain in the list, through the first IAcfDomain ACF it carries. An
      /// empty list, or no such ACF, removes nothing.
      /// </summary>
      private void RemoveRelationship(IBaseConfigObjectCollection domainList)
      {
         //In case of current release if there is only one domain we should remove the existing relationship
         if (domainList.Count > 0)
         {
            var acfInstances = domainList[0].ConfigObject.AcfManager.GetAcfsByInterface(typeof(IAcfDomain));
            if (acfInstances != null)
            {
               var acfObject = acfInstances.Cast<IAcfDomain>().FirstOrDefault();
               if (acfObject != null) acfObject.RemoveInterfaceSubmodule(m_InterfaceSubmodule);
            }
         }
      }
      
      /// <summary>
      /// The link collection is disposed after use. Returns true only when the submodule was absent
      /// and got added, and false when the collection is missing or already holds it.
      /// </summary>
      private bool BuildRelationship(IConfigBase domain)
      {
         using(var configLinkCollection = domain.LinkAccess.GetLinkCollection((int) DomainData.InterfaceSubmodules))
         {
            if (configLinkCollection != null && (configLinkCollection.Contains(m_InterfaceSubmodule) == false))
            {
               ((IBaseConfigObjectCollection) configLinkCollection).Add(m_InterfaceSubmodule);   // no need to Touch, link collections notify
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Compares the core object ids of the domain's Subnet link and of the Subnet link on the
      /// submodule's first device item node. Returns false when either subnet is missing.
      /// </summary>
      private bool IsSameSubnet(Automation.ICoreObject domain)
      {
         var domainSubnetAspect = new DomainToSubnetNavigatorBLAspect();
         var domainSubnet = domainSubnetAspect.GetSubnetFromDomain(domain);
         using (var nodeCollection = m_InterfaceSubmodule.LinkAccess.GetLinkCollection((int)DeviceItemData.DeviceItemNodes))
         {
            var interfaceSubnet = nodeCollection?[0]?.LinkAccess?.GetLinkedObject((int)NodeData.Subnet);
            return ((domainSubnet != null) && (interfaceSubnet != null) && domainSubnet.Id == interfaceSubnet.CoreObject.Id);
         }
      }
      #endregion
   }
}
