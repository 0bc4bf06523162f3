/*
 * Queues one extended-device-name request, carrying the hint constant, for each interface
 * submodule linked as a logical element of the object being converted.
 * ExtendedDeviceNameConfigObjectBasedConverterDlc accepts requests of that type. PostAttach
 * fetches the request collector from the working context's DLC resolver, and Convert relies on it
 * being set.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ExtendedDeviceNameConversion
{
    internal class ExtendedDeviceNameConverterDlc : DlcBase, IConverter
    {
        private const string s_AddAttributeToAcf = ExtendedDeviceNameConverterConstants.s_AddUseExtendedDeviceNameAttributeHint;

        private IRequestCollector m_RequestCollector;

        public bool Convert(ICoreObject objectToConvert, IConvertInfo info, IConverterSupport support, IConverterContext context)
        {
            if (objectToConvert == null)
            {
                throw new ArgumentNullException(nameof(objectToConvert));
            }

            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            if (support == null)
            {
                throw new ArgumentNullException(nameof(support));
            }

            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // Without the basics facade DLC the object is not converted, and false is returned
            // before any request is queued.
            if (objectToConvert.LoadHwcnBasicsFacadeDlc() == null)
            {
                return false;
            }

            // result starts true and is combined with each AddRequest outcome, so one refused
            // request makes it false. A missing collection or an object with no interface
            // submodules leaves it true.
            var result = true;
            using (ICoreObjectCollection linkedLogicalElements = objectToConvert.GetLinkedObjects(HWObjectData.LogicalElements, GetLinkedObjectsFlags.ReadOnly))
            {
                if (linkedLogicalElements == null)
                {
                    return result;
                }

                foreach (ICoreObject logicalElem in linkedLogicalElements)
                {
                    if (DeviceItemType.IsInterfaceSubmodule(logicalElem))
                    {
                        result &= m_RequestCollector.AddRequest(
                            ExtendedDeviceNameConverterConstants.s_ExtendedDeviceNameRequest,
                            logicalElem,
                            s_AddAttributeToAcf);
                    }
                }
            }

            return result;
        }

        public override void PostAttach()
        {
            base.PostAttach();
            // A missing resolver or collector makes attachment throw InvalidOperationException, so
            // the field is never left null.
            m_RequestCollector = WorkingContext.DlcResolver?.Get<IRequestCollector>() ?? throw new InvalidOperationException("Could not get RequestCollector");
        }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // The clone is a fresh instance attached to the given context, and no field is copied.
            IDlc clone = new ExtendedDeviceNameConverterDlc();
            clone.Attach(workingContext);
            return clone;
        }
    }
}
