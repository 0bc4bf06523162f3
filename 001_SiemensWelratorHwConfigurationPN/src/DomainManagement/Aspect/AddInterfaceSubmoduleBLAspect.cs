/*
 * Property set handler that passes the value being set, taken as the domain core object, to the
 * wrapped IInterfaceSubmoduleBLAspect so that its submodule joins that domain.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
   using Automation = Siemens.Automation.ObjectFrame;

   internal class AddInterfaceSubmoduleBLAspect : ISetHandlerBLAspect
   {
      #region "Variables"
      private IInterfaceSubmoduleBLAspect m_InterfaceSubmoduleBLAspect;
      #endregion

      #region "Constructor"

      public AddInterfaceSubmoduleBLAspect(IInterfaceSubmoduleBLAspect interfaceSubmoduleBlAspect)
      {
         if(interfaceSubmoduleBlAspect==null)
         {
            throw new ArgumentNullException("interfaceSubmoduleBlAspect");
         }
         m_InterfaceSubmoduleBLAspect = interfaceSubmoduleBlAspect;
      }

      #endregion
      
      #region "ISetHandlerBLAspect Members"

      /// <summary>
      /// The adapter is not used and the bool result is dropped. A value that is not an ICoreObject
      /// arrives as null, which AddParticipantToMrpDomainBlAspect, for one, rejects with
      /// ArgumentNullException.
      /// </summary>
      public void SetHandler(IPropertyAdapter adapter, object propertyValue)
      {
         m_InterfaceSubmoduleBLAspect.AddInterfaceSubmodule(propertyValue as Automation.ICoreObject);
      }

      #endregion
   }
}
