/*
 * Registers an IO system's participants in a domain by handing device items to
 * DomainParticipantBuilderBLAspect, which does the linking. The first is the Parent of the IO
 * system's master. Each head module's Parent follows if it passes the shared-device check against
 * the master and GetIOSystemFromIOContollerInterfaceSubmodule finds no IO system for it. The IO
 * system is resolved once, in the constructor, through the provider that is later passed to every
 * builder.
 */
using System;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using MetaModel = Siemens.Welrator.HwConfiguration;
using BasStructure = Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
   using Automation = Siemens.Automation.ObjectFrame;
   using Basics = Siemens.Welrator.HwConfiguration.Basics.Utilities;

   internal class AddIOSystemToSyncDomainBLAspect : IIOSystemBLAspect
   {
      #region "Variables"

      private MetaModel.Basics.Basics.IConfigBase m_IoSystem;
      private IConfigObjectGetter m_ConfigObjectProvider;
      #endregion

      #region "Constructor"

      /// <summary>
      /// Both arguments are checked before use. ioSystem is converted once here, and the provider
      /// is kept because every builder created later needs it.
      /// </summary>
      public AddIOSystemToSyncDomainBLAspect(Automation.ICoreObject ioSystem,IConfigObjectGetter configObjectProvider)
      {
         if(ioSystem==null)
         {
            throw new ArgumentNullException("ioSystem");
         }
         if(configObjectProvider==null)
         {
            throw new ArgumentNullException("configObjectProvider");
         }
         m_ConfigObjectProvider = configObjectProvider;
         m_IoSystem = m_ConfigObjectProvider.GetConfigObject(ioSystem);
      }

      #endregion

      #region "IIOSystemBLAspect Members"

      /// <summary>
      /// Returns false, and adds nothing, when the master or its Parent link is missing. Once the
      /// master's parent has been passed on, the result is true whatever the builder calls
      /// returned, including when there are no head modules.
      /// </summary>
      public bool AddIoSystem(Automation.ICoreObject domain)
      {
         //Add master to the domain
         var master = m_IoSystem.ConfigObject.LinkAccess.GetLinkedObject((int)MastersystemData.Master);
         if(master!=null)
         {
            var deviceItem = master.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);
            if(deviceItem!=null)
            {
               var domainParticipantBuilderAspect = new DomainParticipantBuilderBLAspect(deviceItem.CoreObject,m_ConfigObjectProvider);
               domainParticipantBuilderAspect.AddInterfaceSubmodule(domain);
            }
            else
            {
               return false;
            }
         }
         else
         {
            return false;
         }
         
         //Add head modules to the domain
         foreach (BasStructure.IConfigBase headModule in m_IoSystem.ConfigObject.LinkAccess.GetObjectCollection((int)MastersystemData.HeadModules))
         {
            var deviceItem = headModule.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);
            if (deviceItem != null)
            {
               // The parent is added only when the shared-device rule lets this master own it and
               // it does not itself lead an IO system as a controller interface.
               if(IsSharedDeviceAssignedToController(headModule.CoreObject,deviceItem,master.CoreObject) &&
                  (Basics.NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(deviceItem.CoreObject) == null))
               {
                  var domainParticipantBuilderAspect = new DomainParticipantBuilderBLAspect(deviceItem.CoreObject,m_ConfigObjectProvider);
                  domainParticipantBuilderAspect.AddInterfaceSubmodule(domain);
               }
            }
         }
         return true;
      }

      #endregion
      #region "Private Methods"

      /// <summary>
      /// iODevice is the head module, iODeviceSubmodule its parent and iOController the master. A
      /// parent that is not an integrated shareable device always qualifies. If it is not assigned
      /// to this controller, it qualifies only when it is assigned outside the project and the head
      /// module is the default connector. If it is assigned but the assignment is unknown, it
      /// qualifies only when the head module is the default connector. Every other assigned case
      /// qualifies.
      /// </summary>
      private bool IsSharedDeviceAssignedToController(Automation.ICoreObject iODevice, BasStructure.IConfigBase iODeviceSubmodule,Automation.ICoreObject iOController)
      {
         //reduction case
         if(IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(iODeviceSubmodule.CoreObject) == false)
         {
            return true;
         }
         var assignedDefaultConnector = Common.IntegratedSharedIAndIoDeviceService.GetAssignedDefaultConnector(iODeviceSubmodule.CoreObject);
         var sharedInfo = Common.IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(iODeviceSubmodule.CoreObject);
         if(sharedInfo.IsAssignedTo(iOController,false) == false)
         {
            if(sharedInfo.IsAssignedOutsideProject() && iODevice.Id == assignedDefaultConnector.Id)
            {
               return true;
            }
            else
            {
               return false;
            }
         }
         if(sharedInfo.IsUnknownAssignment(true) && iODevice.Id == assignedDefaultConnector.Id)
         {
            return true;
         }
         else if(sharedInfo.IsUnknownAssignment(true) && iODevice.Id != assignedDefaultConnector.Id)
         {
            return false;
         }
		return true;
      }
      
      #endregion
   }
}
