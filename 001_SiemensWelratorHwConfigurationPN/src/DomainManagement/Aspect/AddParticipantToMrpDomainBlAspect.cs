/*
 * Adds one fixed interface submodule to a domain given on each call, by delegating to
 * DomainParticipantBuilderBLAspect. The submodule is resolved to its config object once, in the
 * constructor. Its core object is handed to a new builder on every call.
 */
using System;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using MetaModel = Siemens.Welrator.HwConfiguration;
using BasStructure = Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
   using Automation = Siemens.Automation.ObjectFrame;

   /// <summary>
   /// Implementation of the <see cref="IInterfaceSubmoduleBLAspect"/>
   /// interface. It adds an interface submodule to a MRP domain.
   /// </summary>
   internal class AddParticipantToMrpDomainBlAspect : IInterfaceSubmoduleBLAspect
   {
      #region "Variables"
      
      private MetaModel.Basics.Basics.IConfigBase m_InterfaceSubmodule;
      private IConfigObjectGetter m_ConfigObjectProvider;
      #endregion

      #region "Constructor"

      public AddParticipantToMrpDomainBlAspect(Automation.ICoreObject interfaceSubmodule,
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

      #region "IInterfaceSubmoduleBLAspect Members"

      /// <summary>
      /// A null domain is rejected before any builder exists. The builder's result is returned
      /// unchanged: true only when the submodule was newly linked, and false when the domain has no
      /// config object, the subnets differ or the link collection does not take the submodule.
      /// </summary>
      public bool AddInterfaceSubmodule(Automation.ICoreObject domain)
      {
         if(domain==null)
         {
            throw new ArgumentNullException("domain");
         }
         var domainParticipantBuilderAspect = new DomainParticipantBuilderBLAspect(m_InterfaceSubmodule.CoreObject,m_ConfigObjectProvider);
         return domainParticipantBuilderAspect.AddInterfaceSubmodule(domain);
      }
      
      #endregion
   }
}
