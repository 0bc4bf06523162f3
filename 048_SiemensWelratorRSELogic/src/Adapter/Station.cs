/*
 * Represents one station built around a CPU core object and a facade, answering CPU capability and
 * block-generation queries. The constructor only stores those two objects, so Init must follow
 * before most members are used. Init stores the containers, modules, master systems, settings
 * proxy and alarm manager, takes the graph reader and block service from the service provider, and
 * picks the PLC. The PLC is the first module whose device item type is marked Cpu, and its
 * vendor-specific diagnostic blocks are collected at that point. CPU queries fall back to false,
 * an empty list or fixed defaults when no PLC was found, while block numbers come from the
 * settings proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
    public class Station : IStation
    {
        /// <summary>
        /// The three lists are kept as passed to Init, not copied, so the read-only views follow
        /// later changes the caller makes to them.
        /// </summary>
        private IList<IModuleContainer> m_ModuleContainers;
        private IList<IModule> m_Modules;
        private IList<IMasterSystem> m_MasterSystems;
        /// <summary>
        /// First Cpu module found by Init; stays null when the module list contains none.
        /// </summary>
        private IModule m_Plc;

        private IRseSettingsProxy m_RseSettings;
        private IRSECoreObject m_PlcCoreObject;
        private IDiagnosticAlarmManager m_RseAlarmManager;
        private IRseBlockService m_RseBlockService;
        private ISysDiagGraphReader m_SysDiagGraphReader;
        private List<VendorSpecificDiagnosticBlockInfo> m_ManufacturerDiagnosticBlocks;

        private IRSEIecplFacade m_RseIecplFacade;

        /// <summary>
        /// If Init received a null container list, this getter throws because ReadOnlyCollection
        /// rejects a null list; the same holds for MasterSystems.
        /// </summary>
        public ReadOnlyCollection<IModuleContainer> ModuleContainers 
        {
            get
            {
                return new ReadOnlyCollection<IModuleContainer>(m_ModuleContainers);
            }
        }

        public ReadOnlyCollection<IMasterSystem> MasterSystems 
        {
            get
            {
                return new ReadOnlyCollection<IMasterSystem>(m_MasterSystems);
            }
        }

        public ReadOnlyCollection<IModule> AllModules
        {
            get
            {
                return new ReadOnlyCollection<IModule>(m_Modules);
            }

        }

        public IDiagnosticAlarmManager AlarmManager
        {
            get
            {
                return m_RseAlarmManager;
            }

        }

        /// <summary>
        /// Stores only the core object and the facade and creates the empty block list; settings,
        /// modules and services stay unset until Init runs.
        /// </summary>
        public Station(IRSECoreObject cpuCoreObject, IRSEIecplFacade rseIecplFacade)
        {
            m_PlcCoreObject = cpuCoreObject;
            m_ManufacturerDiagnosticBlocks = new List<VendorSpecificDiagnosticBlockInfo>();
            m_RseIecplFacade = rseIecplFacade;
        }

        /// <summary>
        /// Overload without an alarm manager, so AlarmManager stays null.
        /// </summary>
        public void Init(IList<IModuleContainer> container, IList<IModule> modules, IList<IMasterSystem> masterSystems, IRseSettingsProxy rseSettings,
            IServiceProvider serviceProvider)
        {
            Init(container, modules, masterSystems, rseSettings, serviceProvider, null);
        }

        public void Init(IList<IModuleContainer> container, IList<IModule> modules, IList<IMasterSystem> masterSystems, IRseSettingsProxy rseSettings, 
            IServiceProvider serviceProvider, IDiagnosticAlarmManager alarmManager)
        {
            // Only serviceProvider and modules are checked; the other lists, the settings proxy
            // and the alarm manager are stored as passed, even when null.
            if (serviceProvider == null) { throw new ArgumentNullException("serviceProvider"); }
            if (modules == null) { throw new ArgumentNullException("modules"); }

            m_ModuleContainers = container;
            m_Modules = modules;
            m_MasterSystems = masterSystems;
            m_RseSettings = rseSettings;
            m_RseAlarmManager = alarmManager;
            m_SysDiagGraphReader = (ISysDiagGraphReader)serviceProvider.GetService(typeof(ISysDiagGraphReader));
            m_RseBlockService = (IRseBlockService)serviceProvider.GetService(typeof(IRseBlockService));

            // The loop stops at the first Cpu module, so with several CPUs only the first in list
            // order becomes the PLC.
            foreach (IModule module in m_Modules)
            {
                if (module.ComponentInfo.DeviceItemType.Cpu)
                {
                    m_Plc = module;
                    break;
                }
            }

            if (m_Plc != null)
            {
                // The vendor blocks are read only here and appended to the list created in the
                // constructor.
                m_ManufacturerDiagnosticBlocks.AddRange(m_SysDiagGraphReader.GetVendorSpecificDiagnosticInformation(m_Plc.ComponentInfo));
            }
        }

        public bool IsHSystem()
        {
            return false;
        }

        /// <summary>
        /// Counts ET200Pro and ET200S subtypes as well as System300; a missing PLC, ComponentInfo
        /// or Subtype gives false.
        /// </summary>
        public bool Is300Cpu()
        {
            bool isCpu300 = false;
            if (m_Plc != null && m_Plc.ComponentInfo != null && m_Plc.ComponentInfo.Subtype != null)
            {
                if (m_Plc.ComponentInfo.Subtype.System300 || m_Plc.ComponentInfo.Subtype.ET200Pro || m_Plc.ComponentInfo.Subtype.ET200S)
                {
                    isCpu300 = true;
                }
            }

            return isCpu300;
        }

        public bool Is400Cpu()
        {
            bool isCpu400 = false;
            if (m_Plc != null && m_Plc.ComponentInfo != null && m_Plc.ComponentInfo.Subtype != null)
            {
                isCpu400 = m_Plc.ComponentInfo.Subtype.System400;
            }

            return isCpu400;
        }

        public bool IsPCStation()
        {
            bool isPCStation = false;
            if (m_Plc != null && m_Plc.ComponentInfo != null && m_Plc.ComponentInfo.Subtype != null)
            {
                isPCStation = m_Plc.ComponentInfo.Subtype.PC;
            }

            return isPCStation;
        }

        public bool IsSoftCpu()
        {
            return this.IsPCStation();
        }

        public IList<int> GetStdTextListIds()
        {
            return new List<int> { 1, 4, 3};
        }

        public int GetSfmFBToGenerate()
        {
            // This and the next two block numbers are read from the settings proxy on each call,
            // so Init must have stored a non-null proxy.
            return m_RseSettings.FBBlockNumber;
        }

        public int GetSfmDBToGenerate()
        {
            return m_RseSettings.DBBlockNumber;
        }

        public int GetSfmFCToGenerate()
        {
            return m_RseSettings.FCBlockNumber;
        }

        public IList<int> GetSfmGlobalDBList(bool onlyGlobalDBsInUse)
        {
            // Delegates to the block service, passing the facade, the core object and the
            // settings.
            return m_RseBlockService.GetSfmGlobalDBList(m_RseIecplFacade, onlyGlobalDBsInUse, m_PlcCoreObject, m_RseSettings);
        }

        public int GetMaxNumberOfSimultaneousMessages()
        {
            // Obtained through InstanceFactory on each call rather than held by the station.
            IConfiguration iniInfo = (IConfiguration)InstanceFactory.CreateInstance(typeof(IConfiguration));

            return iniInfo.MaxNumberOfParallelMessages;
        }

        /// <summary>
        /// Needs the PLC, its ComponentInfo and the core object, and returns false otherwise; the
        /// OB numbers come from the core object, not from the module.
        /// </summary>
        public bool OBIsSupported(int obNumber)
        {
            bool isSupported = false;
            if (((m_Plc != null) && (m_Plc.ComponentInfo != null)) && (m_PlcCoreObject != null))
            {
                isSupported = m_PlcCoreObject.GetIecplOBNumbers().Contains(obNumber);
            }

            return isSupported;
        }

        public bool TMSSupportActive()
        {
            return false;
        }

        public bool GenerationCreateUserFB()
        {
            // A user FB is generated for any block number of zero or more; for example, -1 gives
            // false and 0 gives true.
            return (m_RseSettings.UserFBBlockNumber >= 0);
        }

        public bool GenerationCreateUserDB()
        {
            return (m_RseSettings.UserDBBlockNumber >= 0);
        }

        public IList<int> SupportedSFCList()
        {
            IList<int> sfcList;
            // Without a PLC or core object an empty list is returned, so callers get no null in
            // that case.
            if ((m_Plc != null) && (m_PlcCoreObject != null))
            {
                sfcList = m_PlcCoreObject.GetIecplSFCList(m_Plc);
            }
            else
            {
                sfcList = new List<int>();
            }
            
            return sfcList;
        }

        /// <summary>
        /// Returns true only if 107 is in the supported list; a null or empty list gives false.
        /// </summary>
        public bool CpuSupportsSfc107()
        {
            bool isSupported = false;
            IList<int> sfcList = null;

            sfcList = SupportedSFCList();

            if (sfcList != null && sfcList.Count > 0)
            {
                isSupported = sfcList.Contains(107);
            }                
                
            return isSupported;
        }

        public int GetCpuSlot()
        {
                // Has no PLC check, so calling it when Init found no Cpu module throws
                // NullReferenceException.
                return m_Plc.GetSlot();
        }

        public List<VendorSpecificDiagnosticBlockInfo> GetManufacturerSpecificBlocks()
        {            
            // Returns the station's own list, not a copy, so changes the caller makes alter what
            // later calls see.
            return this.m_ManufacturerDiagnosticBlocks;
        }

        public void GetPLCFirmwareVersion(out long Version, out long SubVersion)
        {
            if (m_Plc != null)
            {
                m_Plc.GetPLCFirmwareVersion(out Version, out SubVersion);
            }
            else
            {
                // Without a PLC the outputs default to version 1 and subversion 0.
                Version = 1L;
                SubVersion = 0L;
            }
        }
    }
}
