/*
 * Builds the fail-safe know-how objects for the hosting DLC. The debug, library and library-plus
 * objects are created on first property read and cached until detach, while each address-module
 * call builds fresh logic. Address logic is the Plus or Classic variant by CPU kind, fed by a
 * module info collector that is offline when no online service is given and otherwise an online
 * variant of the same CPU kind. OnPostAttach registers the service bindings that the Resolve calls
 * use, and OnPreDetach disposes the cached objects and clears them.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Tia.KnowHow.CompilerGenerated;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping;
using FOM = Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.DebugService;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
  /// <summary>
  /// DLC that creates and caches the fail-safe know-how objects.
  /// </summary>
  internal class FailsafeKnowHowFactory : AbstractDlc, IFailsafeKnowHowFactory
  {
    // fields
    private FailsafeKnowHow m_FailsafeKnowHow = null;
    private LibraryKnowHow m_LibraryKnowHow = null;
    private LibraryKnowHowPlus m_LibraryKnowHowPlus = null;
    private DebugKnowHow m_DebugKnowHow = null;
    /// <summary>
    /// properties
    /// </summary>
    public IFailsafeKnowHow FailsafeKnowHow { get { return LibraryKnowHow; } }

    /// <summary>
    /// Created on the first read with this factory and new debug utilities from the registered
    /// debug factory; later reads return the same instance until OnPreDetach clears it.
    /// </summary>
    public IDebugKnowHow DebugKnowHow
    {
      get
      {
        if (m_DebugKnowHow == null)
          m_DebugKnowHow = new DebugKnowHow(Resolve<IFOnlineDlc>(), Resolve<IClassifier>(),
            FailsafeObjectFactory, this, Resolve<IFailsafeDebugBlFactory>().CreateFDebugUtilities(),
            Resolve<IFeedbackService>());
        return m_DebugKnowHow;
      }
    }

    public ILibraryKnowHow LibraryKnowHow
    {
      get
      {
        // Also backs the FailsafeKnowHow property, so both properties hand out the one cached
        // object.
        if (m_LibraryKnowHow == null)
          m_LibraryKnowHow = new LibraryKnowHow(Resolve<IFOnlineDlc>(), Resolve<IClassifier>(), FailsafeObjectFactory);
        return m_LibraryKnowHow;
      }
    }

    public ILibraryKnowHowPlus LibraryKnowHowPlus
    {
      get
      {
        // Resolve<ILibraryVersionService> is passed as a method group, a delegate, so the service
        // is looked up only when the delegate is invoked; reading LibraryKnowHow here makes sure
        // the library know-how exists first.
        if (m_LibraryKnowHowPlus == null)
          m_LibraryKnowHowPlus = new LibraryKnowHowPlus(Resolve<ILibraryVersionService>, this.LibraryKnowHow, BlockInterfaceMemberInformationsFactory.CreateBlockInterfaceMemberInformations());
        return m_LibraryKnowHowPlus;
      }
    }

    /// <summary>
    /// Each read builds a new factory; nothing is cached.
    /// </summary>
    private BlockInterfaceMemberInformationsFactory BlockInterfaceMemberInformationsFactory
    {
      get { return new BlockInterfaceMemberInformationsFactory(); }
    }

    #region IFailsafeKnowHowFactory kernel implementation

    /// <summary>
    /// Implements <see cref="IFailsafeKnowHowFactory.GetAddressModuleKnowHow(ICoreObject)"/>.
    /// </summary>
    public IAddressModuleKnowHow GetAddressModuleKnowHow(ICoreObject cpu)
    {
      // With no online service, this overload always gets the offline collector, whatever the CPU
      // kind.
      if (cpu.IsPlusPLC())
        return new PlusModuleAddressLogic(Resolve<Interface.FOM.IFailsafeObjectFactory>(), Resolve<IAddressService>(),
          CreateModuleInfoCollector(cpu, null));
      else
        return new ClassicModuleAddressLogic(Resolve<Interface.FOM.IFailsafeObjectFactory>(), Resolve<IAddressService>(),
          CreateModuleInfoCollector(cpu, null));
    }

    /// <summary>
    /// Implements <see cref="IFailsafeKnowHowFactory.GetAddressModuleKnowHow(FOM.IFCpu)"/>.
    /// </summary>
    public IAddressModuleKnowHow GetAddressModuleKnowHow(Siemens.Welrator.Safety.Interface.FOM.IFCpu cpu)
    {
      // Checked here because the null would otherwise surface only inside
      // ExtractEncapsulatedCoreObject.
      if (cpu == null)
        throw new ArgumentNullException("cpu");

      // Goes through the offline overload, so FOM callers also get no online module info.
      return GetAddressModuleKnowHow(cpu.ExtractEncapsulatedCoreObject());
    }

    /// <summary>
    /// Implements <see cref="IFailsafeKnowHowFactory.GetAddressModuleKnowHow(ICoreObject, IFailsafeOnlineService)"/>.
    /// </summary>
    public IAddressModuleKnowHow GetAddressModuleKnowHow(ICoreObject cpu, IFailsafeOnlineService failsafeOnlineService)
    {
      if (cpu.IsPlusPLC())
        return new PlusModuleAddressLogic(Resolve<Interface.FOM.IFailsafeObjectFactory>(), Resolve<IAddressService>(),
          CreateModuleInfoCollector(cpu, failsafeOnlineService));
      else
        return new ClassicModuleAddressLogic(Resolve<Interface.FOM.IFailsafeObjectFactory>(), Resolve<IAddressService>(),
          CreateModuleInfoCollector(cpu, failsafeOnlineService));
    }

    /// <summary>
    /// Method to create instance of <see cref="IModuleInfoCollector"/>.
    /// </summary>
    private IModuleInfoCollector CreateModuleInfoCollector(ICoreObject cpu, IFailsafeOnlineService failsafeOnlineService)
    {
      // A null online service always selects the offline collector; only then does the CPU kind
      // choose between the two online collectors.
      if (failsafeOnlineService == null)
        return new OfflineModuleInfoCollector(Resolve<Interface.FOM.IFailsafeObjectFactory>());
      if (cpu.IsPlusPLC())
        return new OnlinePlusModuleInfoCollector(failsafeOnlineService);
      else
        return new OnlineClassicModuleInfoCollector(failsafeOnlineService);
    }

    #endregion IFailsafeKnowHowFactory kernel implementation

    #region Init & Cleanup

    /// <summary>
    /// Constructor
    /// </summary>
    private FailsafeKnowHowFactory()
    {
    }

    protected override void OnPostAttach()
    {
      // These bindings back every Resolve call in the properties and address methods above, such
      // as Resolve<IFOnlineDlc>() in DebugKnowHow.
      Register<IAddressService>(Dlcs.AddressService);
      Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
      Register<IClassifier>(Dlcs.FailsafeClassifierService);
      Register<IFailsafeDebugBlFactory, FailsafeDebugBlFactory>();
      Register<ILibraryVersionService>(Dlcs.LibraryVersionService);
      Register<IFeedbackService>(Dlcs.FeedbackService);
    }

    protected override void OnPreDetach()
    {
      // Each cached object is disposed and its field reset to null, so a later property read would
      // build a new one.
      if (m_FailsafeKnowHow != null)
      {
        m_FailsafeKnowHow.Dispose();
        m_FailsafeKnowHow = null;
      }

      if (m_LibraryKnowHow != null)
      {
        m_LibraryKnowHow.Dispose();
        m_LibraryKnowHow = null;
      }

      // The library-plus object is only released, not disposed.
      m_LibraryKnowHowPlus = null;

      if (m_DebugKnowHow != null)
      {
        m_DebugKnowHow.Dispose();
        m_DebugKnowHow = null;
      }
    }

    #endregion // Init & Cleanup
  } // FailsafeKnowHowFactory
}
