/*
 * Handles collected extended-device-name requests. For each request it looks up the Profinet node
 * of the configuration object and asks an ExtendedDeviceNameHandler to add the attribute there.
 * ExtendedDeviceNameConverterDlc queues requests under the same request-type constant, so both
 * classes depend on it. The handler field is set only in PostAttach, so Convert needs that step to
 * have run first.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ExtendedDeviceNameConversion
{
    internal class ExtendedDeviceNameConfigObjectBasedConverterDlc : DlcBase, IConfigObjectBasedConverter
    {
        private IExtendedDeviceNameHandler m_ExtendedDeviceNameHandler;

        public bool Convert(string requestType, IEnumerable<IConversionRequest> requests, IConvertInfo info)
        {
            if (requestType == null)
            {
                throw new ArgumentNullException(nameof(requestType));
            }

            if (requests == null)
            {
                throw new ArgumentNullException(nameof(requests));
            }

            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Other request types return false, so they stay unhandled here; a matching type
            // returns true even if no request had a Profinet node.
            if (requestType != ExtendedDeviceNameConverterConstants.s_ExtendedDeviceNameRequest)
            {
                return false;
            }

            foreach (var request in requests)
            {
                // The null-conditional chain lets a null request or a missing configuration object
                // give a null node, and that node is skipped.
                IConfigBase interfaceSubmoduleNode = NavigationUtilities.GetNode(request?.ConfigObject?.ConfigObject, NodeType.Profinet);
                if (interfaceSubmoduleNode != null)
                {
                    m_ExtendedDeviceNameHandler.AddUseExtendedDeviceNameAttributeIfNecessary(interfaceSubmoduleNode);
                }
            }

            return true;
        }

        public override void PostAttach()
        {
            base.PostAttach();
            m_ExtendedDeviceNameHandler = new ExtendedDeviceNameHandler();
        }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // The clone is a fresh instance attached to the given context, so it shares no handler
            // with this one.
            IDlc clone = new ExtendedDeviceNameConfigObjectBasedConverterDlc();
            clone.Attach(workingContext);
            return clone;
        }
    }
}
