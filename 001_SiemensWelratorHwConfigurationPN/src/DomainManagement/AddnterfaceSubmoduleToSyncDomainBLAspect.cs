/*
 * Adds one interface submodule to a domain. The submodule is resolved to its config object once,
 * in the constructor. Each AddInterfaceSubmodule call then creates a new
 * DomainParticipantBuilderBLAspect from that object's CoreObject and the same provider, and
 * returns that builder's result.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
  internal class AddnterfaceSubmoduleToSyncDomainBLAspect : IInterfaceSubmoduleBLAspect
  {
    /// <summary>
    /// Both arguments are required and a null one throws ArgumentNullException; the provider is
    /// stored first because the submodule lookup uses it.
    /// </summary>
    public AddnterfaceSubmoduleToSyncDomainBLAspect(ICoreObject interfaceSubmodule,
                                                  IConfigObjectGetter configObjectProvider)
    {
      if (interfaceSubmodule == null)
      {
        throw new ArgumentNullException("interfaceSubmodule");
      }

      if (configObjectProvider == null)
      {
        throw new ArgumentNullException("configObjectProvider");
      }

      m_ConfigObjectProvider = configObjectProvider;
      m_InterfaceSubmodule = m_ConfigObjectProvider.GetConfigObject(interfaceSubmodule);
    }


    public bool AddInterfaceSubmodule(ICoreObject domain)
    {
      // A null domain throws before any builder is created.
      if (domain == null)
      {
        throw new ArgumentNullException("domain");
      }

      // The builder is created anew on each call and receives the stored object's CoreObject
      // rather than the constructor argument.
      var domainParticipantBuilderBLAspect = new DomainParticipantBuilderBLAspect(m_InterfaceSubmodule.CoreObject, m_ConfigObjectProvider);

      return domainParticipantBuilderBLAspect.AddInterfaceSubmodule(domain);
    }


    private IConfigBase                         m_InterfaceSubmodule;
    private IConfigObjectGetter                 m_ConfigObjectProvider;
  }
}
