/*
 * Exposes connecting a device interface to controller interfaces, and checking whether that would
 * succeed. Both calls are forwarded to one business-logic aspect that is created on first use and
 * then reused.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem.Aspect;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem.CommonInterface
{
   internal class IOSystemConnectionCreator : IIOSystemConnectionCreator
   {
      private IOSystemConnectionCreatorBLAspect m_IOSystemConnectionCreatorBLAspect;

      private IOSystemConnectionCreatorBLAspect IOSystemConnectionCreatorBLAspect
      {
         get
         {
            m_IOSystemConnectionCreatorBLAspect = m_IOSystemConnectionCreatorBLAspect ?? new IOSystemConnectionCreatorBLAspect();
            return m_IOSystemConnectionCreatorBLAspect;
         }
      }

      public bool ConnectInterfaceToControllerInterfaces(ICoreObject decentralInterface,
                                                         IEnumerable<ICoreObject> controllerInterfaceCollection)
      {
         // checkOnly stays at its default of false, so a successful call makes the connections.
         return IOSystemConnectionCreatorBLAspect.ConnectInterfaceToControllerInterfaces(decentralInterface,
            controllerInterfaceCollection);
      }

      public bool CheckInterfaceToControllerInterfacesCanConnect(ICoreObject decentralInterface,
                                                         IEnumerable<ICoreObject> controllerInterfaceCollection)
      {
         // This is the same call with checkOnly set to true, so the aspect runs its validations
         // and returns without connecting anything.
         return IOSystemConnectionCreatorBLAspect.ConnectInterfaceToControllerInterfaces(decentralInterface,
            controllerInterfaceCollection, true);
      }
   }
}
