/*
 * Processes queued forced-redundancy requests. Each request needs a configuration object that
 * reports PnIoRedundantARSupported; an S2CapableInterfaceHandler may then add the forced
 * redundancy level attribute to it. ForcedRedundancyConverterDlc queues these requests under the
 * same string, written there as a literal, so the two must stay equal. The handler is created in
 * PostAttach, and Convert depends on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ForcedRedundancyConversion
{
    internal class ForcedRedundancyConfigObjectBasedConverterDlc : DlcBase, IConfigObjectBasedConverter
    {
        private const string s_RequestType = "ForcedRedundancyRequest";

        private IS2CapableInterfaceHandler m_S2CapableInterfaceHandler;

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

            // Any other request type returns false and stays unhandled; a matching type returns
            // true even when no interface qualifies.
            if (requestType != s_RequestType)
            {
                return false;
            }

            var submoduleHelper = new InterfaceSubmoduleHelper();
            // Requests whose ConfigObject is null are filtered out before the loop, so the helper
            // never gets null and never throws for that reason.
            IEnumerable<IConfigBase> configObjects = requests.Select(x => x.ConfigObject).Where(y => y != null);

            foreach (var configObject in configObjects)
            {
                if (submoduleHelper.IsS2Supported(configObject))
                {
                    m_S2CapableInterfaceHandler.AddAttributeToNormConformInterface(configObject);
                }
            }

            return true;
        }

        public override void PostAttach()
        {
            base.PostAttach();
            m_S2CapableInterfaceHandler = new S2CapableInterfaceHandler();
        }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            IDlc clone = new ForcedRedundancyConfigObjectBasedConverterDlc();
            clone.Attach(workingContext);
            return clone;
        }
    }
}
