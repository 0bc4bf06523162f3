/*
 * Caches periphery address info objects per F-CPU and per controller-target core object. A CPU
 * lookup builds one PeripherAddressInfo for each of that CPU's F-modules on the first request and
 * stores the array. A controller-target lookup wraps the core object as an IFCpu through the
 * factory and goes through the CPU cache. It then stores the result under the core object as well.
 * The second constructor preloads one CPU with a supplied module list instead of the CPU's own
 * modules.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling
{
  public class PlcsPeripheryAddressInfos : IPlcsPeripheryAddressInfos
  {
    private IFailsafeObjectFactory FailsafeObjectFactory { get; }

    /// <summary>
    /// Lookups use IFCpu's own equality and hash code.
    /// </summary>
    private readonly IDictionary<IFCpu, IEnumerable<IPeripherAddressInfo>> m_AllPeripherAddressInfosForFCpu;

    public PlcsPeripheryAddressInfos(IFailsafeObjectFactory failsafeObjectFactory)
    {
      FailsafeObjectFactory = failsafeObjectFactory;
      m_AllPeripherAddressInfosForFCpu = new Dictionary<IFCpu, IEnumerable<IPeripherAddressInfo>>();
    }

    public PlcsPeripheryAddressInfos(
      IFailsafeObjectFactory failsafeObjectFactory
      , IFCpu fCpu
      , IEnumerable<IFModule> fModules)
    {
      FailsafeObjectFactory = failsafeObjectFactory;
      // The supplied modules are kept as given for fCpu, so later lookups for that CPU never read
      // fCpu.FModules.
      m_AllPeripherAddressInfosForFCpu =
        new Dictionary<IFCpu, IEnumerable<IPeripherAddressInfo>>() { { fCpu, CreatePeripheryAddressInfos(fModules) } };
    }

    public IEnumerable<IPeripherAddressInfo> GetPeripheryAddressInfoFor(IFCpu cpu)
    {
      if (cpu == null)
      {
        throw new System.ArgumentNullException(nameof(cpu));
      }

      if (!m_AllPeripherAddressInfosForFCpu.TryGetValue(cpu, out var peripherAddressInfos))
      {
        // ToArray builds the infos once, so repeated calls for the same CPU return the same
        // instances.
        peripherAddressInfos = cpu.FModules.Select(fModule => new PeripherAddressInfo(fModule)).ToArray();
        m_AllPeripherAddressInfosForFCpu.Add(cpu, peripherAddressInfos);
      }

      return peripherAddressInfos;
    }

    private readonly IDictionary<ICoreObject, IEnumerable<IPeripherAddressInfo>>
      m_AllPeripherAddressInfosForControllerTarget
          = new Dictionary<ICoreObject, IEnumerable<IPeripherAddressInfo>>();

    public IEnumerable<IPeripherAddressInfo> GetPeripheryAddressInfoFor(ICoreObject controllerTarget)
    {
      // There is no null check here, so a null controllerTarget throws ArgumentNullException from
      // the dictionary.
      if (!m_AllPeripherAddressInfosForControllerTarget.TryGetValue(controllerTarget
            , out var peripherAddressInfos))
      {
        peripherAddressInfos =
          GetPeripheryAddressInfoFor(FailsafeObjectFactory.Create<IFCpu>(controllerTarget));
        // Entries in either cache are never removed, so module changes after the first lookup are
        // not seen.
        m_AllPeripherAddressInfosForControllerTarget.Add(controllerTarget, peripherAddressInfos);
      }

      return peripherAddressInfos;
    }

    private IEnumerable<IPeripherAddressInfo> CreatePeripheryAddressInfos(IEnumerable<IFModule> fModules)
    {
      return fModules.Select(fModule => new PeripherAddressInfo(fModule)).ToArray();
    }
  }
}
