/*
 * Exposes a domain's default flag as a property get/set handler: the getter reads IsDefault and
 * the setter calls SetDefault.
 */
using System;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
  internal class DefaultDomainHandlerBLAspect : IGetSetHandlerBLAspect
  {
    public DefaultDomainHandlerBLAspect(IDefaultDomainBLAspect defaultDomainBLAspect)
    {
      if (defaultDomainBLAspect == null)
      {
        throw new ArgumentNullException("defaultDomainBLAspect");
      }

      s_DefaultDomainBLAspect = defaultDomainBLAspect;
    }


    public object GetHandler(IPropertyAdapter adapter)
    {
      // The adapter is not used; the value always comes from the wrapped aspect.
      return s_DefaultDomainBLAspect.IsDefault;
    }


    public void SetHandler(IPropertyAdapter adapter, object propertyValue)
    {
      // Both the adapter and propertyValue are ignored, so any assignment, even false, makes the
      // domain the default.
      s_DefaultDomainBLAspect.SetDefault();
    }


    /// <summary>
    /// Set once in the constructor and never null.
    /// </summary>
    private readonly   IDefaultDomainBLAspect           s_DefaultDomainBLAspect;
  }
}
