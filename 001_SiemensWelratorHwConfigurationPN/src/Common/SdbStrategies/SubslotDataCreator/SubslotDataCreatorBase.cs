/*
 * Base class for building an AR config subslot entry for a submodule. The public CreateSubslotData
 * checks its arguments and then hands off to the derived class's CreateSubslotDataTemplate.
 * Derived classes supply GetIoType and can use the protected helpers for the API number, the
 * subslot number and AddSubmoduleDataToSubslot. That last helper fills the subslot's submodule
 * type and data descriptions according to the I/O type. The same subslot object that is passed in
 * is filled and returned.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator
{
    internal abstract class SubslotDataCreatorBase : ISubslotDataCreator
    {
        private readonly ISubslotDataCreatorHelper m_SubslotDataCreatorHelper;

        protected ISubslotDataCreatorHelper SubslotDataCreatorHelper => m_SubslotDataCreatorHelper;

        protected SubslotDataCreatorBase(ISubslotDataCreatorHelper subslotDataCreatorHelper)
        {
            // A null helper fails at construction, so later calls such as GetSubslotNumber can use
            // it without a check.
            m_SubslotDataCreatorHelper = (subslotDataCreatorHelper ?? throw new ArgumentNullException("subslotDataCreatorHelper"));
        }

        public ARConfigSubslotStruct CreateSubslotData(IConfigBase submodule, bool dummySubmodule, bool bAPDUController, IConfigObject interfaceSubmodule)
        {
            if (submodule is null)
            {
                throw new ArgumentNullException("submodule");
            }

            if (interfaceSubmodule is null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            return CreateSubslotDataTemplate(submodule, dummySubmodule, bAPDUController, interfaceSubmodule);
        }

        protected abstract ARConfigSubslotStruct CreateSubslotDataTemplate(IConfigBase submodule, bool dummySubmodule, bool bAPDUController, IConfigObject interfaceSubmodule);

        protected abstract IoType GetIoType(IConfigBase submodule);

        /// <summary>
        /// Every case except InputOutput fills the one fresh subslotData created here, while
        /// InputOutput builds one entry per address object instead. An unhandled io type returns
        /// null before the subslot is touched.
        /// </summary>
        protected ARConfigSubslotStruct AddSubmoduleDataToSubslot(IoType ioType, ARConfigSubslotStruct subslot, IConfigBase submodule, IConfigObject interfaceSubmodule, bool bAPDUController)
        {
            ARConfigSubslotDataStruct subslotData = new ARConfigSubslotDataStruct();
            switch (ioType)
            {
                case IoType.Diagnostics:
                    SetSubslotForDiagnosisIoType(subslot, interfaceSubmodule, subslotData);
                    break;
                case IoType.Output:
                    SetSubslotForOutputIoType(subslot, submodule, subslotData);
                    break;
                case IoType.Input:
                    SetSubslotForInputIoType(subslot, submodule, subslotData);
                    break;
                case IoType.InputOutput:
                    SetSubslotDataForInputOutputIoType(subslot, submodule, bAPDUController);
                    break;
                case IoType.InputDiagnostics:
                case IoType.InputOutputDiagnostics:
                case IoType.OutputDiagnostics:
                    SetSubslotDataForInputOutputDiagnosisIoType(subslot, subslotData);
                    break;
                default:
                    return null;
            }

            return subslot;
        }

        /// <summary>
        /// Reads the submodule's PnAPI attribute, with 0 as the default.
        /// </summary>
        protected uint GetSubslotApi(IConfigBase submodule)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            return submodule.AttributeAccess.GetAnyAttribute<uint>("PnAPI", accessCode, 0u);
        }

        protected int GetSubslotNumber(IConfigBase submodule, bool dummySubmodule)
        {
            // Real submodules take their subslot number from the helper's cache, while dummy
            // submodules always use subslot 1.
            if (!dummySubmodule)
            {
                return m_SubslotDataCreatorHelper.GetSubmodulesPnSubslotNumberFromCache(submodule.ConfigObject);
            }

            return 1;
        }

        private void SetSubslotDataForInputOutputDiagnosisIoType(ARConfigSubslotStruct subslot, ARConfigSubslotDataStruct subslotData)
        {
            // Treats the input, output and input-output variants with diagnostics alike: submodule
            // type 0 and a single entry of length 0 with description type 1, the same value used
            // for inputs.
            subslot.SubmoduleType = 0;
            subslotData.SetDataDescriptionType(1);
            subslotData.SetDataLength(0);
            subslot.AddSubmoduleData(subslotData);
        }

        private void SetSubslotDataForInputOutputIoType(ARConfigSubslotStruct subslot, IConfigBase submodule, bool bAPDUController)
        {
            subslot.SubmoduleType = 3;
            // When bAPDUController is false, inputs come first; otherwise outputs come first. This
            // fixes the order of the data entries added below.
            SortOrder sortOrder = (!bAPDUController) ? SortOrder.WithInputFirst : SortOrder.WithOutputFirst;
            List<IPropertyContainer> addressObjectsSorted = SdbUtility.GetAddressObjectsSorted(submodule, sortOrder, false);
            AttributeAccessCode accessCode = new AttributeAccessCode();
            foreach (IPropertyContainer item in addressObjectsSorted)
            {
                ARConfigSubslotDataStruct subslotData = new ARConfigSubslotDataStruct();
                // Each entry takes its length from the whole In- or OutAddressRange of the
                // submodule, not from the individual address object. An address of any other io
                // type still adds an entry, with no type or length set here.
                IoType ioType = item.GetIoType(null);
                accessCode.Reset();
                switch (ioType)
                {
                    case IoType.Input:
                        subslotData.SetDataDescriptionType(1);
                        subslotData.SetDataLength(submodule.AttributeAccess.GetAnyAttribute<int>("InAddressRange", accessCode, 0));
                        break;
                    case IoType.Output:
                        subslotData.SetDataDescriptionType(0);
                        subslotData.SetDataLength(submodule.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", accessCode, 0));
                        break;
                }

                subslot.AddSubmoduleData(subslotData);
            }
        }

        private void SetSubslotForInputIoType(ARConfigSubslotStruct subslot, IConfigBase submodule, ARConfigSubslotDataStruct subslotData)
        {
            subslot.SubmoduleType = 1;
            subslotData.SetDataDescriptionType(1);
            int inAddressRange = submodule.AttributeAccess.GetAnyAttribute<int>("InAddressRange", new AttributeAccessCode(), 0);
            subslotData.SetDataLength(inAddressRange);
            // Example: an InAddressRange of 0 turns type 1 into type 0, yet a zero-length entry is
            // still added.
            if (inAddressRange == 0)
            {
                subslot.SubmoduleType = 0;
            }

            subslot.AddSubmoduleData(subslotData);
        }

        /// <summary>
        /// Sets type 2 with description type 0 and the OutAddressRange length, and keeps type 2
        /// even when that length is 0.
        /// </summary>
        private void SetSubslotForOutputIoType(ARConfigSubslotStruct subslot, IConfigBase submodule, ARConfigSubslotDataStruct subslotData)
        {
            subslot.SubmoduleType = 2;
            subslotData.SetDataDescriptionType(0);
            subslotData.SetDataLength(submodule.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", new AttributeAccessCode(), 0));
            subslot.AddSubmoduleData(subslotData);
        }

        private void SetSubslotForDiagnosisIoType(ARConfigSubslotStruct subslot, IConfigObject interfaceSubmodule, ARConfigSubslotDataStruct subslotData)
        {
            // When the interface does not require IOXS, the subslot is marked to discard it before
            // the zero-length entry is added.
            if (!Utility.GetIOXSRequired(interfaceSubmodule))
            {
                subslot.SetDiscardIOXS(1);
            }

            subslot.SubmoduleType = 0;
            subslotData.SetDataDescriptionType(1);
            subslotData.SetDataLength(0);
            subslot.AddSubmoduleData(subslotData);
        }
    }
}
