/*
 * Computes one number, the sum of input (Tki) and output (Tko) copy times over the isochronous
 * process-image partitions (PIPs) of an interface submodule's IO controller. GetTkiTkoSum gets a
 * per-device PIP parameter collection, either injected through the second constructor or read once
 * from configuration after running the sync domain's sequence. The sum is then built in three
 * steps, in this order. _InitializeFrameLengths rebuilds the per-PIP byte and submodule totals
 * across the controller's IO devices. _AddPipToFrameLengthResult adds the byte lengths of the
 * virtual I-device submodules. _CalculateTkiTkoSum weights those totals with
 * DecentralCopyTimeDeviceProperties, but only for the PIPs that _GetIsochronPIPs returns. The
 * frame-length result is rebuilt on every call, while the collection and the copy-time properties
 * are cached on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.Isochron.CopyTime;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem
{
    internal class ProfinetIOSystemTkiTkoCalculator : IProfinetIOSystemTkiTkoCalculator
    {
        /// <summary>
        /// Maps a PIP number to its total input and output bytes and its submodule counts. It is
        /// replaced with empty dictionaries at the start of every sum calculation.
        /// </summary>
        private ParamObjectRefreshSlcInput m_FrameLengthResult;
        private ICoreObject m_InterfaceSubmodule;
        /// <summary>
        /// Keyed by the string form of each IO device's core-object id. It stays null after the
        /// first constructor until GetTkiTkoSum loads it.
        /// </summary>
        private IDictionary<string, IPipParams> m_PipParamsCollection;
        private ICopyTimeDeviceProperties m_CopyTimeDeviceProperties;

        /// <summary>
        /// Singular calculation of Tki Tko Sum
        /// </summary>
        /// <param name="interfaceSubModule">Interface submodule of the PN-PN coupler</param>
        public ProfinetIOSystemTkiTkoCalculator(ICoreObject interfaceSubModule)
        {
            // The collection is left null here, so the first GetTkiTkoSum call reads it from the
            // configuration.
            m_InterfaceSubmodule = interfaceSubModule;
        }

        /// <summary>
        /// Simulated calculation of Tki Tko Sum
        /// </summary>
        /// <param name="interfaceSubModule">Interface submodule of the PN-PN coupler</param>
        /// <param name="pipParamsCollection">Simulated pip parameter collection replacing the slc internal data</param>
        public ProfinetIOSystemTkiTkoCalculator(ICoreObject interfaceSubModule, IDictionary<string, IPipParams> pipParamsCollection)
        {
            m_InterfaceSubmodule = interfaceSubModule ?? throw new ArgumentNullException(nameof(interfaceSubModule));
            m_PipParamsCollection = pipParamsCollection ?? throw new ArgumentNullException(nameof(pipParamsCollection));
        }

        /// <summary>
        /// Creates the decentral copy-time properties for the interface submodule on first read and
        /// reuses them in every later calculation.
        /// </summary>
        private ICopyTimeDeviceProperties CopyTimeDeviceProperties
        {
            get
            {
                if (m_CopyTimeDeviceProperties == null)
                {
                    m_CopyTimeDeviceProperties = new DecentralCopyTimeDeviceProperties(m_InterfaceSubmodule);
                }
                return m_CopyTimeDeviceProperties;
            }
        }

        /// <summary>
        /// Get tki tko maximum sum
        /// </summary>
        /// <returns>tki tko sum as long number</returns>
        public long GetTkiTkoSum()
        {
            // The collection is loaded only once per instance. Later calls reuse it but still
            // rebuild the totals and recompute the sum.
            if (m_PipParamsCollection == null)
            {
                m_PipParamsCollection = GetFrameCollection();
            }

            return GetTkiTkoSumInternal();
        }

        /// <summary>
        /// calculate the tki tko sum as long integer value
        /// </summary>
        /// <returns>the tki tko sum</returns>
        private long GetTkiTkoSumInternal()
        {
            // The order matters. Initialization creates the dictionaries that the next step adds
            // into, so reversing the two calls would dereference a null result on the first call
            // and throw the added values away on later calls.
            _InitializeFrameLengths();
            _AddPipToFrameLengthResult(GetVirtualSubModules());
            return _CalculateTkiTkoSum(_GetIsochronPIPs(this.m_InterfaceSubmodule));
        }

        /// <summary>
        /// Initialize frame lengths library
        /// </summary>
        private void _InitializeFrameLengths()
        {
            // Declared outside the loop and reset by TryGetValue on each lookup, so a device that
            // is missing from the collection contributes nothing.
            IPipParams pipParams = null;
            m_FrameLengthResult = new ParamObjectRefreshSlcInput();
            m_FrameLengthResult.SizePIPInput = new Dictionary<int, long>();
            m_FrameLengthResult.CountPIPInput = new Dictionary<int, int>();
            m_FrameLengthResult.SizePIPOutput = new Dictionary<int, long>();
            m_FrameLengthResult.CountPIPOutput = new Dictionary<int, int>();
            // Only the IO devices of the controller that owns this interface submodule are
            // visited.
            foreach (ICoreObject currentObj in NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(m_InterfaceSubmodule)))
            {
                if (m_PipParamsCollection != null)
                {
                    m_PipParamsCollection.TryGetValue(currentObj.Id.ToString(), out pipParams);
                }

                if (pipParams != null)
                {
                    // Each device's four per-PIP maps go to Utility.AddDictionaryContent, with the
                    // shared totals as the target.
                    Utility.AddDictionaryContent(pipParams.SizePIPInput, m_FrameLengthResult.SizePIPInput);
                    Utility.AddDictionaryContent(pipParams.SizePIPOutput, m_FrameLengthResult.SizePIPOutput);
                    Utility.AddDictionaryContent(pipParams.CountPIPInput, m_FrameLengthResult.CountPIPInput);
                    Utility.AddDictionaryContent(pipParams.CountPIPOutput, m_FrameLengthResult.CountPIPOutput);
                }
            }
        }

        /// <summary>
        /// Get frame length param collections from acf environment
        /// </summary>
        private IDictionary<string, IPipParams> GetFrameCollection()
        {
            IConfigBase configBase = this.m_InterfaceSubmodule.GetConfigObject();

            // If the interface has no sync domain, or its ACF is not an IAcfSyncDomain, the
            // sequence is skipped and the stored attribute is read as it is.
            IAcfSyncDomain syncDomain = NavigationUtilities.GetSyncDomainOfInterface(configBase)?.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            syncDomain?.ExecuteCytatoAndSlcSequence(string.Empty, 31);

            // An empty dictionary is passed as the default value for the collection attribute. The
            // provider then turns the per-key refresh inputs into IPipParams.
            var col = configBase.AttributeAccess.GetAnyAttribute<Dictionary<string, ParamObjectRefreshSlcInput>>("PnFrameLengthCollection", new AttributeAccessCode(), new Dictionary<string, ParamObjectRefreshSlcInput>());
            ProfinetPipParamsCollectionProvider colProvider = new ProfinetPipParamsCollectionProvider(col);           
            return colProvider.GetPipParamsCollection();
        }

        /// <summary>
        /// Get virtual sub module objects
        /// </summary>
        /// <returns>List of the virtual submodules</returns>
        private List<IConfigObject> GetVirtualSubModules()
        {
            IConfigBase configBaseVirtualDeviceNotNull = NavigationUtilities.GetVirtualIDevice(m_InterfaceSubmodule.GetConfigObject(), true);
            int outVirtCCDx = 0;
            List<IConfigObject> submodules = NavigationUtilities.GetVirtualSubmodules(configBaseVirtualDeviceNotNull);
            // The virtual submodule list goes through the CCDX check before it is returned.
            PnDxUtility.CheckCCDXVirtualSubmodules(submodules, m_InterfaceSubmodule.GetConfigObject(), ref outVirtCCDx);
            return submodules;
        }

        /// <summary>
        /// Calculate frame lengths with submodules of virtual device
        /// </summary>
        /// <param name="localVirtualSubmodules">Collection of virtual submodules</param>
        private void _AddPipToFrameLengthResult(List<IConfigObject> localVirtualSubmodules)
        {
            foreach (IConfigObject configObj in localVirtualSubmodules)
            {
                IConfigBase configBase = configObj as IConfigBase;
                if (configBase != null)
                {
                    IPropertyContainer processInputImage;
                    IPropertyContainer processOutputImage;
                    bool isInBothContainer;
                    Utility.GetAddressObjectsOfModule(configBase.CoreObject, out processInputImage, out processOutputImage, out isInBothContainer);
                    int length = IDeviceUtility.GetByteLength(configBase);
                    IoType ioType = IDeviceUtility.GetIOType(configBase);

                    // Input size calculation
                    if (processInputImage != null && ioType == IoType.INPUT)
                    {
                        // A submodule counts only when its IO type is INPUT and it has an input
                        // address object, or OUTPUT with an output address object. Its byte length
                        // is added to the size map under the part number of index 0. No submodule
                        // count is added here.
                        Utility.AddPipValue(processInputImage.GetProcessImagePartNumber(0), m_FrameLengthResult.SizePIPInput, length);
                    }
                    // Output size calculation
                    else if (processOutputImage != null && ioType == IoType.OUTPUT)
                    {
                        Utility.AddPipValue(processOutputImage.GetProcessImagePartNumber(0), m_FrameLengthResult.SizePIPOutput, length);
                    }
                }
            }
        }

        /// <summary>
        /// Calculate the tki tko sum
        /// </summary>
        /// <param name="isochronPIPs">Isochron controlled OBs</param>
        /// <returns>the calculated tki tko sum</returns>
        private long _CalculateTkiTkoSum(IList<int> isochronPIPs)
        {
            // For example, an isochronous PIP with 10 input bytes in 2 submodules adds
            // BaseTimeInputs + 10 × CopyTimeInputByte + 2 × CopyTimeInputSubmodule to tkiSum. Its
            // output side adds CopyTimeOutputBase + bytes × CopyTimeOutputByte + ProvisionTime +
            // count × CopyTimeOutputSubmodule to tkoSum.
            long tkiSum = 0;
            long tkoSum = 0;
            long valPipInput = 0;
            long valPipOutput = 0;
            int countSubmodulesInput = 0;
            int countSubmodulesOutput = 0;

            // This is null only if the sum is computed without initialization. In that case the
            // result is 0.
            if (m_FrameLengthResult != null)
            {
                foreach (int pip in isochronPIPs)
                {
                    if (m_FrameLengthResult.SizePIPInput.TryGetValue(pip, out valPipInput))
                    {
                        tkiSum += CopyTimeDeviceProperties.BaseTimeInputs + (valPipInput * CopyTimeDeviceProperties.CopyTimeInputByte);
                        // The submodule term is added only when the PIP also has a size entry. A
                        // count with no size entry contributes nothing.
                        if (m_FrameLengthResult.CountPIPInput.TryGetValue(pip, out countSubmodulesInput))
                        {
                            tkiSum += (countSubmodulesInput * CopyTimeDeviceProperties.CopyTimeInputSubmodule);
                        }
                    }

                    if (m_FrameLengthResult.SizePIPOutput.TryGetValue(pip, out valPipOutput))
                    {
                        tkoSum += CopyTimeDeviceProperties.CopyTimeOutputBase + (valPipOutput * CopyTimeDeviceProperties.CopyTimeOutputByte) + (CopyTimeDeviceProperties.ProvisionTime);
                        if (m_FrameLengthResult.CountPIPOutput.TryGetValue(pip, out countSubmodulesOutput))
                        {
                            tkoSum += (countSubmodulesOutput * CopyTimeDeviceProperties.CopyTimeOutputSubmodule);
                        }
                    }
                }
            }

            // A PIP that appears twice in the list is counted twice.
            return tkiSum + tkoSum;
        }

        /// <summary>
        /// returns a list with isochron PIP
        /// </summary>
        private IList<int> _GetIsochronPIPs(ICoreObject interfaceSubModule)
        {
            ICoreObject containerOfInterfaceSubModule = null;
            IList<int> list;
            AttributeAccessCode accessCode = new AttributeAccessCode();
            containerOfInterfaceSubModule = NavigationUtilities.GetContainer(interfaceSubModule);
            // This default bus number is kept when no IO system is found. Otherwise the IO
            // system's PositionNumber attribute is used, or 0 when it cannot be read.
            int iOSystemNumber = 0x64;

            ICoreObject containerOfInterfaceSubModuleIOSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubModule);
            if (containerOfInterfaceSubModuleIOSystem != null)
            {
                iOSystemNumber = containerOfInterfaceSubModuleIOSystem.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode.GetNew(), 0);
            }
            // process standard OB61..OB65                                             
            if (this.IsControllerClassicCpu(containerOfInterfaceSubModule))
            {
                // Classic CPUs take their PIPs from the CPU's isochronous OB settings, and the IO
                // system number is not used on this path.
                list = PnIsochronUtilities.GetIsochronousOBPIPs(containerOfInterfaceSubModule.GetConfigObject() /* CPU*/);
            }
            // process extended OB61..OB65, OB91..OB95
            else
            {
                list = this.GetIsochronPIPsInternal(iOSystemNumber, containerOfInterfaceSubModule);
            }

            return list;
        }

        /// <summary>
        /// Controller is classic CPU
        /// </summary>
        /// <param name="controller">Controller of submodule</param>
        /// <returns>True, if controller is a cpu classic, otherwise false</returns>
        private bool IsControllerClassicCpu(ICoreObject controller)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            controller.GetConfigObject().AttributeAccess.GetAnyAttribute<uint>("DPMasterSystemIdOB61", accessCode, 0);

            // Classic detection depends only on whether the DPMasterSystemIdOB61 attribute can be
            // read. The value itself is discarded.
            return accessCode.IsOkay;
        }

        /// <summary>
        /// returns a list with isochron GBPIPs (OB61..OB65, OB91..OB95)
        /// </summary>
        /// <param name="iOSystemNumber">PROFINET io system number</param>
        /// <param name="controller">Controller of submodule</param>
        private IList<int> GetIsochronPIPsInternal(int iOSystemNumber, ICoreObject controller)
        {
            IList<int> isochronPIPs = new List<int>();

            // The OB manager is loaded by name through the DLC manager. If the load fails, or the
            // result is not an IOBAccess, the list stays empty and the sum becomes 0.
            IOBAccess obManager = controller.GetConfigObject().HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport.OBManager") as IOBAccess;

            if (obManager != null)
            {
                // Only OBs of the controller with this name and of the two listed types are
                // considered.
                IEnumerable<IOBInfo> obList = obManager.GetAllOBsFiltered(controller.GetName(), new List<OBType> { OBType.HardwareInterrupt61, OBType.BrivobexProcessing });
                foreach (IOBInfo obInfo in obList)
                {
                    // An OB is kept only if it has isochronous information, its Pip is not
                    // ushort.MaxValue, and its selected bus number equals the IO system number.
                    // Duplicate PIPs are not removed.
                    if (obInfo.HwcnIsoInfo != null && obInfo.Pip != ushort.MaxValue && obInfo.HwcnIsoInfo.ApplicationSelectedBusNumber == iOSystemNumber)
                    {
                        isochronPIPs.Add(obInfo.Pip);
                    }
                }
            }

            return isochronPIPs;
        }
    }
}
