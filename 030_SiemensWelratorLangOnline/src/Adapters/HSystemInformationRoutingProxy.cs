/*
 * Forwards every IHSystemInformation call to a service chosen per call. For each object it finds
 * the working context through the toolbox core extensions and hands that context to the locator
 * delegate given to the constructor. It then calls the same method, with the same argument, on the
 * service the locator returns.
 */
#nullable enable
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Online.Adapters;

internal sealed partial class HSystemInformationRoutingProxy : IHSystemInformation
{
    private readonly Func<IWorkingContext, IHSystemInformation> m_serviceLocator;

    public HSystemInformationRoutingProxy(Func<IWorkingContext, IHSystemInformation> serviceLocator)
    {
        if (serviceLocator == null)
        {
            throw new ArgumentNullException(nameof(serviceLocator));
        }

        m_serviceLocator = serviceLocator;

    }
    public ICoreObject? GetPLC1(ICoreObject device)
    {
        return GetHSystemInformation(device).GetPLC1(device);
    }

    public ICoreObject? GetPLC2(ICoreObject device)
    {
        return GetHSystemInformation(device).GetPLC2(device);
    }

    public int GetRedundancyId(ICoreObject plc)
    {
        return GetHSystemInformation(plc).GetRedundancyId(plc);
    }

    public bool IsHSystem(ICoreObject device)
    {
        return GetHSystemInformation(device).IsHSystem(device);
    }

    /// <summary>
    /// The service the locator picks for the working context the object belongs to.
    /// </summary>
    private IHSystemInformation GetHSystemInformation(ICoreObject coreObject)
    {
        // The locator runs again on every call, so no service is kept between calls.
        return m_serviceLocator(Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetWorkingContext(coreObject));
    }
}
