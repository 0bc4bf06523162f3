namespace Siemens.Welrator.Rse.Logic.Services
{
    using System;
    using System.Collections.ObjectModel;
    using Siemens.Welrator.Rse.Interfaces;
    using Siemens.Welrator.Rse.Interfaces.Adapter;
    using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
    using Siemens.Welrator.Rse.Interfaces.Logic.Services;
    using Siemens.Welrator.Rse.Interfaces.StlStructures;
    using Siemens.Welrator.RSE;
    using Siemens.Welrator.RSE.Interfaces.Adapter;
    using Siemens.Welrator.RSE.Logic.Adapter;

    /// <summary>
    /// Implementation of the interface IMessageTypeInformationProvider. 
    /// </summary>
    public class MessageTypeInformationProvider : IMessageTypeInformationProvider
    {
        /// <summary> The hardware analysis.</summary>
        private IHardwareAnalysis m_HardwareAnalysis;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        public void Init(IServiceProvider serviceProvider)
        {
            // Checked first so that no HardwareAnalysis instance is created and left
            // half-initialized for a null provider.
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            // Create the HardwareAnalysis instance.
            m_HardwareAnalysis = (IHardwareAnalysis)InstanceFactory.CreateInstance(typeof(IHardwareAnalysis));
            // The module factory shares the same service provider as the hardware analysis.
            IModuleFactory moduleFactory = new Siemens.Welrator.RSE.Logic.Adapter.ModuleFactory(serviceProvider);
            // Init must precede any use of m_HardwareAnalysis; the query methods below do not
            // touch it.
            m_HardwareAnalysis.Init(serviceProvider, moduleFactory);
        }

        /// <summary>
        /// Returns true, if the station contains one or more modules with channels.
        /// </summary>
        /// <param name="station">The station description.</param>
        /// <returns>True, if the station contains one or more modules with channels.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if station is null.</exception>
        public bool ExistModuleWithChannels(IStation station)
        {
            if (station == null)
            {
                throw new ArgumentNullException("station");
            }
            bool existsModuleWithChannels = false;
            // Only the station's containers are read; m_HardwareAnalysis is not consulted, so this
            // works even without Init.
            ReadOnlyCollection<IModuleContainer> moduleContainers = station.ModuleContainers;
            System.Collections.Generic.IList<IModuleContainer> filteredModuleContainers =
                new System.Collections.Generic.List<IModuleContainer>();
            foreach (IModuleContainer moduleContainer in moduleContainers)
            {
                // Only central (LOKAL) containers count; distributed ones are handled by
                // ExistProfibusDBSlaveModuleWithChannels.
                if (moduleContainer.ComponentInfo.Peripherie == Peripherie.LOKAL)
                {
                    filteredModuleContainers.Add(moduleContainer);
                }
            }

            // Check, if there is a ModuleContainer with modules which have channels.
            foreach (IModuleContainer moduleContainer in filteredModuleContainers)
            {
                foreach (IModule module in moduleContainer.Modules)
                {
                    // A single module with at least one channel is enough; for example, containers
                    // with modules of 0, 0 and 4 channels give true.
                    if (module.GetChannelCount() > 0)
                    {
                        existsModuleWithChannels = true;
                        // Leaves only the inner loop; the flag check below ends the outer loop
                        // too.
                        break;
                    }
                }
                if (existsModuleWithChannels)
                {
                    break;
                }
            }

            // False for a station with no containers, no local containers, or only channel-less
            // modules.
            return existsModuleWithChannels;
        }

        /// <summary>
        /// Returns true, if the station contains one or more ProfibusDP slaves.
        /// </summary>
        /// <param name="station">The station description.</param>
        /// <returns>True, if the station contains one or more ProfibusDP slaves.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if station is null.</exception>
        public bool ExistProfibusDPSlave(IStation station)
        {
            if (station == null)
            {
                throw new ArgumentNullException("station");
            }
            // Always false for any non-null station; the station content is not inspected.
            return false;
        }

        /// <summary>
        /// Returns true, if the station contains one or more ProfibusDP slave modules with channels.
        /// </summary>
        /// <param name="station">The station description.</param>
        /// <returns>True, if the station contains one or more ProfibusDP slave modules with channels.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if station is null.</exception>
        public bool ExistProfibusDBSlaveModuleWithChannels(IStation station)
        {
            if (station == null)
            {
                throw new ArgumentNullException("station");
            }
            bool existsModuleWithChannels = false;
            ReadOnlyCollection<IModuleContainer> moduleContainers = station.ModuleContainers;
            System.Collections.Generic.IList<IModuleContainer> filteredModuleContainers =
                new System.Collections.Generic.List<IModuleContainer>();
            foreach (IModuleContainer moduleContainer in moduleContainers)
            {
                // Same search as ExistModuleWithChannels but limited to distributed (DEZENTRAL)
                // containers, so the two results never overlap.
                if (moduleContainer.ComponentInfo.Peripherie == Peripherie.DEZENTRAL)
                {
                    filteredModuleContainers.Add(moduleContainer);
                }
            }

            // Check, if there is a ModuleContainer with modules which have channels.
            foreach (IModuleContainer moduleContainer in filteredModuleContainers)
            {
                foreach (IModule module in moduleContainer.Modules)
                {
                    // Stops at the first distributed module that reports any channels.
                    if (module.GetChannelCount() > 0)
                    {
                        existsModuleWithChannels = true;
                        break;
                    }
                }
                if (existsModuleWithChannels)
                {
                    break;
                }
            }

            // False when there are no distributed containers or none of their modules has
            // channels.
            return existsModuleWithChannels;
        }

        /// <summary>
        /// Returns true, if the station contains a diagnostic repeater.
        /// </summary>
        /// <param name="station">The station description.</param>
        /// <returns>True, if the station contains a diagnostics repeater.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if station is null.</exception>
        public bool ExistDiagnosticRepeater(IStation station)
        {
            if (station == null)
            {
                throw new ArgumentNullException("station");
            }
            // Always false for any non-null station, so no diagnostic repeater is ever reported.
            return false;
        }

        /// <summary>
        /// Returns true, if the station contains at least one PN-IO-Device which supports I-Parameter-Assignment
        /// </summary>
        /// <param name="station">The station description.</param>
        /// <returns>True, if the station contains at least one PN-IO-Device.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if station is null.</exception>
        public bool ExistPNIODevice(IStation station)
        {
            if (station == null)
            {
                throw new ArgumentNullException("station");
            }
            // Always false for any non-null station, regardless of the devices it holds.
            return false;
        }

        /// <summary>
        /// Returns true, if the station contains at least one PN-IO-Device-Module with channels.
        /// </summary>
        /// <param name="station">The station description.</param>
        /// <returns>True, if the station contains one or more PNIO-Device-Modules with channels.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if station is null.</exception>
        public bool ExistPNIODeviceModuleWithChannels(IStation station)
        {
            if (station == null)
            {
                throw new ArgumentNullException("station");
            }
            // Always false for any non-null station; module channels are not checked here.
            return false;
        }

        /// <summary>
        /// Returns true, if the station contains at least one PN-IO-Device-Module which returns the information maintenance demanded.
        /// </summary>
        /// <param name="station">The station description.</param>
        /// <returns>True, if the station contains at least one such PN-IO-Device-Module.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if station is null.</exception>
        public bool ExistPNIOModuleMaintenance(IStation station)
        {
            if (station == null)
            {
                throw new ArgumentNullException("station");
            }
            // Always false for any non-null station; maintenance information is not evaluated.
            return false;
        }

        /// <summary>
        /// Returns true, if the station contains at least one PN-IO-Device-Module which returns the information maintenance demanded with channels.
        /// </summary>
        /// <param name="station">The station description.</param>
        /// <returns>True, if the station contains one or more PNIO-Device-Modules with channels.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if station is null.</exception>
        public bool ExistPNIOModuleMaintenanceModuleWithChannels(IStation station)
        {
            if (station == null)
            {
                throw new ArgumentNullException("station");
            }
            // Always false for any non-null station.
            return false;
        }

        /// <summary>
        /// Returns true, if the station contains a AS-Interface component.
        /// </summary>
        /// <param name="station">The station description.</param>
        /// <returns>True, if the station contains a AS-Interface component.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if station is null.</exception>
        public bool ExistAsiComponent(IStation station)
        {
            if (station == null)
            {
                throw new ArgumentNullException("station");
            }
            // Always false for any non-null station, so no AS-Interface component is reported.
            return false;
        }

        /// <summary>
        /// Returns true, if the station supports the web server.
        /// </summary>
        /// <param name="station">The station description.</param>
        /// <returns>True, if the station supports the web server.</returns>
        public bool IsWebServerSupported(IStation station)
        {
            // Always true, and unlike the other queries a null station is accepted here without an
            // exception.
            return true;
        }
    }
}
