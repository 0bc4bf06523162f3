/*
 * Builds a ParamObjectRefreshSlcInput that describes the frame lengths of an interface submodule.
 * Every model value comes from an ISlcInputHelper, so the logic can run against a substitute
 * helper. Both public methods create a new object and set the shared flags and compile scope on it
 * first. The IO device path then adds each module's address lengths. The IDevice path instead
 * takes lengths from a virtual IDevice and reserves two header bytes per direction.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.ConsistencyCheckers.NetFrameLengthConsistencyChecker
{
    internal class SlcInputProvider : ISlcInputProvider
    {
        private readonly ISlcInputHelper m_slcInputHelper;
        private readonly ICoreObject m_Scope;

        /// <summary>
        /// Both arguments are required; scope becomes the CompileScope of every input this provider
        /// produces.
        /// </summary>
        public SlcInputProvider(ICoreObject scope, ISlcInputHelper slcInputHelper)
        {
            m_slcInputHelper = slcInputHelper ?? throw new ArgumentNullException("slcInputHelper");
            m_Scope = scope ?? throw new ArgumentNullException("scope");
        }

        public ParamObjectRefreshSlcInput GetAssignedFrameLengthsOfInterfaceSubmodule()
        {
            var slcInput = CreateSlcInput();
            InitSlcInput(slcInput);

            var modules = GetModulesOfInterfaceSubmodule();
            // Runs after InitSlcInput, so the flags and scope are already on slcInput when module
            // lengths are added.
            InitSlcInputByModules(slcInput, modules);

            return slcInput;
        }

        public ParamObjectRefreshSlcInput GetIDeviceAssignedFrameLengthsOfInterfaceSubmodule()
        {
            var slcInput = this.CreateSlcInput();
            this.InitSlcInput(slcInput);
            this.InitIDevicePartOfSlcInput(slcInput);
            return slcInput;
        }
        #region private methods

        private ParamObjectRefreshSlcInput CreateSlcInput()
        {
            return m_slcInputHelper.CreateParamObjectRefreshSlcInput();
        }

        private void InitSlcInput(ParamObjectRefreshSlcInput slcInput)
        {
            // The helper's value is already negated, so DiscardIOXS is true when the submodule
            // does not require IOxS.
            slcInput.DiscardIOXS = m_slcInputHelper.GetIOXSRequired();
            slcInput.PnIoNettoDataLengthIncludesIOxS = m_slcInputHelper.GetPnIoNettoDataLengthIncludesIOxS();
            slcInput.SharedDeviceSupported = m_slcInputHelper.SharedDeviceSupported();
            slcInput.CompileScope = m_Scope;
        }

        private void InitIDevicePartOfSlcInput(ParamObjectRefreshSlcInput slcInput)
        {
            var remoteVirtualPnDevice = m_slcInputHelper.GetRemotevirtualPnDevice();
            var localVirtualPnDevice = m_slcInputHelper.GetLocalVirtualPnDevice();

            slcInput.CompileScope = m_Scope;
            // With no remote virtual IDevice, the local one supplies the lengths and the case is
            // flagged as a local IDevice.
            slcInput.IsLocalIDeviceUsecase = remoteVirtualPnDevice == null;
            Common.Utility.GetFrameLengthsOfVirtualIDevice(remoteVirtualPnDevice ?? localVirtualPnDevice, slcInput,
                false);

            //two byte header space is reserved for I&M
            slcInput.InputNetFrameLength += 2;
            // Done after GetFrameLengthsOfVirtualIDevice, so the two bytes add to whatever that
            // call left in slcInput: an input length of 40 becomes 42.
            slcInput.OutputNetFrameLength += 2;
        }

        private IList<ICoreObject> GetModulesOfInterfaceSubmodule()
        {
            return m_slcInputHelper.GetModulesOfInterfaceSubmodule();
        }

        private void InitSlcInputByModules(ParamObjectRefreshSlcInput slcInput, IList<ICoreObject> modules)
        {
            foreach (var module in modules)
            {
                // Null entries are skipped, because the helper's length getters throw
                // ArgumentNullException on null.
                if (module != null)
                {
                    // Both lengths are read for every non-null module and handed to
                    // GetAddressLengthOfDeviceItem along with the compile scope.
                    int iocsLength = m_slcInputHelper.GetIocsLengthOfModule(module);
                    int iopsLength = m_slcInputHelper.GetIopsLengthOfModule(module);
                    Common.Utility.GetAddressLengthOfDeviceItem(module, slcInput, iocsLength, iopsLength, m_Scope,
                        null, null);
                }
            }
        }

        #endregion private methods
    }
}
