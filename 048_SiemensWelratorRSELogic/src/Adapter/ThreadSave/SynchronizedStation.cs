/*
 * Wraps a station by copying its module containers and master systems into new lists when it is
 * constructed, wrapping each one on the way. Containers or master systems the station gains later
 * do not show here. Every other member forwards to the wrapped station at the time of the call, so
 * those answers follow the station's current state. Init is passed straight through: it
 * initializes the wrapped station, not the lists held here.
 */
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace Siemens.Welrator.RSE.Logic.Adapter.ThreadSave
{
    /// <summary>
    /// The station the STL code generation thread works on: its module containers and master systems are taken
    /// once, as synchronized wrappers (see SynchronizedModuleContainer), the rest is asked of the station.
    /// </summary>
    public class SynchronizedStation : IStation
    {
        /// <summary>
        /// Every forwarding member uses this; the constructor makes sure it is never null.
        /// </summary>
        private readonly IStation m_Station;
        /// <summary>
        /// One wrapper per container the station had at construction, in the station's order.
        /// </summary>
        private readonly List<IModuleContainer> m_ModuleContainers;
        private readonly List<IMasterSystem> m_MasterSystems;

        public SynchronizedStation(IStation station)
        {
            // Checked first, because the loops below and every forwarding member use the station.
            if (station == null)
            {
                throw new ArgumentNullException("station");
            }
            m_Station = station;
            m_ModuleContainers = new List<IModuleContainer>();
            // The station's ModuleContainers and MasterSystems are enumerated here, so both must
            // be readable when the wrapper is built.
            foreach (IModuleContainer container in station.ModuleContainers)
            {
                m_ModuleContainers.Add(new SynchronizedModuleContainer(container));
            }
            m_MasterSystems = new List<IMasterSystem>();
            foreach (IMasterSystem masterSystem in station.MasterSystems)
            {
                m_MasterSystems.Add(new SynchronizedMasterSystem(masterSystem));
            }
        }

        /// <summary>
        /// Each call returns a new read-only view over the same list, so callers cannot add or
        /// remove containers.
        /// </summary>
        public ReadOnlyCollection<IModuleContainer> ModuleContainers => new ReadOnlyCollection<IModuleContainer>(m_ModuleContainers);

        public ReadOnlyCollection<IMasterSystem> MasterSystems => new ReadOnlyCollection<IMasterSystem>(m_MasterSystems);

        /// <summary>
        /// The alarm manager is not wrapped, so callers get the station's own instance.
        /// </summary>
        public IDiagnosticAlarmManager AlarmManager => m_Station.AlarmManager;

        [DebuggerStepThrough]
        public bool IsHSystem() => m_Station.IsHSystem();

        [DebuggerStepThrough]
        public bool Is300Cpu() => m_Station.Is300Cpu();

        [DebuggerStepThrough]
        public bool Is400Cpu() => m_Station.Is400Cpu();

        [DebuggerStepThrough]
        public bool IsPCStation() => m_Station.IsPCStation();

        [DebuggerStepThrough]
        public bool IsSoftCpu() => m_Station.IsSoftCpu();

        public int GetSfmFBToGenerate() => m_Station.GetSfmFBToGenerate();

        public int GetSfmDBToGenerate() => m_Station.GetSfmDBToGenerate();

        public int GetSfmFCToGenerate() => m_Station.GetSfmFCToGenerate();

        public IList<int> GetSfmGlobalDBList(bool OnlyDBsInUse) => m_Station.GetSfmGlobalDBList(OnlyDBsInUse);

        public int GetMaxNumberOfSimultaneousMessages() => m_Station.GetMaxNumberOfSimultaneousMessages();

        public bool OBIsSupported(int obNumber) => m_Station.OBIsSupported(obNumber);

        public IList<int> GetStdTextListIds() => m_Station.GetStdTextListIds();

        public bool TMSSupportActive() => m_Station.TMSSupportActive();

        public bool GenerationCreateUserFB() => m_Station.GenerationCreateUserFB();

        public bool GenerationCreateUserDB() => m_Station.GenerationCreateUserDB();

        public bool CpuSupportsSfc107() => m_Station.CpuSupportsSfc107();

        public IList<int> SupportedSFCList() => m_Station.SupportedSFCList();

        public int GetCpuSlot() => m_Station.GetCpuSlot();

        public List<VendorSpecificDiagnosticBlockInfo> GetManufacturerSpecificBlocks() => m_Station.GetManufacturerSpecificBlocks();

        /// <summary>
        /// The out values come straight from the wrapped station.
        /// </summary>
        public void GetPLCFirmwareVersion(out long Version, out long SubVersion) => m_Station.GetPLCFirmwareVersion(out Version, out SubVersion);

        public void Init(IList<IModuleContainer> containers, IList<IModule> modules, IList<IMasterSystem> masterSystems,
            IRseSettingsProxy rseSettings, IServiceProvider serviceProvider, IDiagnosticAlarmManager alarmManager)
        {
            // The containers, modules and master systems given here go to the wrapped station; the
            // lists this wrapper copied at construction are not updated.
            m_Station.Init(containers, modules, masterSystems, rseSettings, serviceProvider, alarmManager);
        }
    }
}
