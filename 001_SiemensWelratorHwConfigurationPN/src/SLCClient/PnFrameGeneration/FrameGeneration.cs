using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.PnFrameGeneration
{
    /// <summary>
    /// Runs the SLC input refresh for one controller interface and keeps the resulting frame list
    /// and frame length collection.
    /// </summary>
    internal class FrameGeneration
    {
        #region Data Members

        /// <summary>
        /// Hashtable to contain the frame lengths + calls.
        /// </summary>
        Dictionary<string, ParamObjectRefreshSlcInput> m_FrameLengthColl;

        /// <summary>
        /// List of the PNFramedata which can be used to generate *.dxconfgen from.
        /// </summary>
        private List<IPnFrameData> m_PnFrameDataList;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the controller interface submodule.
        /// </summary>
        private IConfigBase ControllerInterfaceSubmodule { get; set; }

        /// <summary>
        /// Gets the frame length coll. getter for m_FrameLengthColl
        /// </summary>
        /// 
        public Dictionary<string, ParamObjectRefreshSlcInput> FrameLengthColl
        {
            get
            {
                return m_FrameLengthColl;
            }
        }

        /// <summary>
        /// Gets the pn frame data list.
        /// </summary>
        /// <value>The pn frame data list.</value>
        public List<IPnFrameData> PnFrameDataList
        {
            get { return m_PnFrameDataList; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameGeneration"/> class.
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule.</param>
        public FrameGeneration(IConfigBase controllerInterfaceSubmodule)
        {
            ControllerInterfaceSubmodule = controllerInterfaceSubmodule;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method_s the prepare for SLC SCF.
        /// </summary>
        /// <param name="isCompile">if set to <c>true</c> [is compile].</param>
        /// <param name="compileScope">The compile scope.</param>
        internal void MethodPrepareForSLCScf( bool isCompile, ICoreObject compileScope)
        {
            IConfigBase interfaceSubmodule = ControllerInterfaceSubmodule.ConfigObject;

            UpdateTransientSlcVariables();

            RefreshSLCInputDataOfInterfaces(interfaceSubmodule, isCompile, compileScope);

            Dictionary<int, List<IPnFrameData>> pnFrameDataList = AttributeUtilities.GetPnFrameList(interfaceSubmodule);

            if (pnFrameDataList != null)
            {
                // Frames are stored under the hash of the IO controller's core ID, the same key
                // RefreshSLCInputDataDxDevice uses. If there is no entry, an empty list is used.
                int id = NavigationUtilities.GetIOController(interfaceSubmodule.CoreObject).Id.GetHashCode();

                // If the frame dictionary itself is null, m_PnFrameDataList keeps its previous
                // value, which may be null.
                if (! pnFrameDataList.TryGetValue(id, out m_PnFrameDataList))
                    m_PnFrameDataList = new List<IPnFrameData>();
            }
        }

        /// <summary>
        /// update the passed InterfaceSubmodule - called after loading the project
        /// </summary>
        private void UpdateTransientSlcVariables()
        {
            IConfigBase submodule = ControllerInterfaceSubmodule.ConfigObject;

            long pnIoSendClockFactor = submodule.AttributeAccess.GetAnyAttribute<long>(CommonPNAttributes.PnIoSendClockFactor);

            // Update tansient variable SendClockFactorPnIoSupported with the newest PnIoSendClockFactor of the 
            // interface submodule and its local controller.The tansient variable SendClockFactorPnIoSupported will 
            // be used in the CBA/SLC client communication configuration.
            AttributeUtilities.SetTransientPnSendClockFactor(submodule, pnIoSendClockFactor);

            // Get the attributes of the controller and the IO_Device connected to the interface      
            IConfigBase ioController = NavigationUtilities.GetIOController(submodule);
 
            List<IPnFrameData> frameDataList = null;

            // if controller is available, calculate the transient attributes
            if (ioController != null)
            {
                frameDataList = NavigationUtilities.GetPnFrameDataListOfController(submodule);

                if (frameDataList != null)
                {
                    long localReductionRatio = ioController.AttributeAccess.GetAnyAttribute<long>(CommonPNAttributes.PnIoDeviceLocalReductionRatio);

                    foreach (IPnFrameData framedata in frameDataList)
                    {
                        // RT: get the reduction ratio from the controller
                        framedata.DeviceLocalReductionRatio = localReductionRatio;
                    }
                }
            }

            // Runs even when no controller was found, so it depends on how the navigation helper
            // handles a null controller.
            IConfigObjectCollection ioDeviceCollection = NavigationUtilities.GetIoDevicesOfIoController(ioController);

            if (ioDeviceCollection != null)
            {  
                foreach (IConfigBase ioDevice in ioDeviceCollection)
                {
                    frameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(ioDevice, true, submodule);

                    // set the reduction ratoi of each frame
                    if (frameDataList != null)
                    {
                        long localReductionRatio = ioDevice.AttributeAccess.GetAnyAttribute<long>(CommonPNAttributes.PnIoDeviceLocalReductionRatio);

                        foreach (IPnFrameData framedata in frameDataList)
                        {
                            // RT: get the reduction ratio from the IO device
                            framedata.DeviceLocalReductionRatio = localReductionRatio;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refresh Slc Input data of interfaces.
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule.</param>
        /// <param name="isCompile"></param>
        /// <param name="compileScope"></param>        
        private void RefreshSLCInputDataOfInterfaces(IConfigBase controllerInterfaceSubmodule,bool isCompile, ICoreObject compileScope)
        {
            IDomainDirtyFlag domainDirtyFlag = controllerInterfaceSubmodule.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;

            // The frame dictionary is shared across the domain, and each interface or controller
            // fills its own key.
            Dictionary<int, List<IPnFrameData>> pnFrameDataList = domainDirtyFlag.GetPnFrameList();

            if (pnFrameDataList != null)
            {
                IMethodData refreshSLCInputData = controllerInterfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                refreshSLCInputData.Name = "RefreshSLCInputData";
                refreshSLCInputData.Arguments.Add("PnFrameDataList", pnFrameDataList);

                ICoreObject ioController = NavigationUtilities.GetIOController(controllerInterfaceSubmodule.CoreObject);
                IConfigBase ioControllerConfigObject = controllerInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(ioController);

                refreshSLCInputData.Arguments["IOController"] = ioControllerConfigObject;
                refreshSLCInputData.Arguments.Add("IsCompile", isCompile);
                refreshSLCInputData.Arguments.Add("CompileScope", compileScope);
                // The arguments will be used to identify/differentiate PnFrame in 
                // 'Shared Device Assignment' scenario
                bool ctrlSupportsShdAssignment = controllerInterfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<bool>(InterfaceAttributes.PnIoSharedDeviceAssignmentSupp);
                refreshSLCInputData.Arguments["CtrlSharedDeviceAssignmentSupp"] = ctrlSupportsShdAssignment;

                List<ICoreObject> ioDeviceList = NavigationUtilities.GetIoDevicesOfIoController(ioController);

                // Invoke the refresh data method of all the PnFrames available wrt ioController
                int index = controllerInterfaceSubmodule.CoreObject.Id.GetHashCode();
                IDictionary<int, List<GuiltyPart>> guiltyParts = domainDirtyFlag.GetGuiltyDevices();
                // perform SLC client configuration based on GuiltyParts
                if (domainDirtyFlag.UseGuiltyManagement && domainDirtyFlag.FrameListInitialized(index) && guiltyParts.Count > 0)
                {
                    List<GuiltyPart> intfGuiltyPart = null;
                    if (guiltyParts.TryGetValue(index, out intfGuiltyPart))
                    {
                        refreshSLCInputData.Arguments["GuiltyParts"] = intfGuiltyPart;
                        ioControllerConfigObject.BaseActions.CallMethod(refreshSLCInputData);
                    }

                    if (ioDeviceList != null)
                    {
                        foreach (ICoreObject ioDevice in ioDeviceList)
                        {
                            // Guilty parts for devices are keyed by the hash of the device's
                            // parent, not of the device itself.
                            if (guiltyParts.TryGetValue(ioDevice.GetParent().Id.GetHashCode(), out intfGuiltyPart))
                            {
                                refreshSLCInputData.Arguments["GuiltyParts"] = intfGuiltyPart;
                                controllerInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(ioDevice).BaseActions.CallMethod(refreshSLCInputData);
                            }       
                        }
                    }
                    // The same method data object is reused, so GuiltyParts is reset to keep later
                    // callers from seeing a stale list. The guilty set is then used up.
                    refreshSLCInputData.Arguments["GuiltyParts"] = null;
                    domainDirtyFlag.ClearGuiltyDevices();                        
                }
                else
                {
                    ioControllerConfigObject.BaseActions.CallMethod(refreshSLCInputData);

                    if (ioDeviceList != null)
                    {
                        foreach (ICoreObject ioDevice in ioDeviceList)
                            controllerInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(ioDevice).BaseActions.CallMethod(refreshSLCInputData);
                    }

                    // Only a full refresh marks the frame list as initialized, which enables the
                    // guilty-part path next time.
                    domainDirtyFlag.SetFrameListInitialized(index, true);
                }

                // Expects a called method to have added FrameLengthColl to the arguments. If the
                // key is missing, the indexer's behavior decides the outcome.
                m_FrameLengthColl = (Dictionary<string, ParamObjectRefreshSlcInput>)refreshSLCInputData.Arguments["FrameLengthColl"];
            }
        }

        #endregion
    }
}
