/*
 * Queues one forced-redundancy request, carrying the hint string, for each interface submodule of
 * the station being converted. A Station built by m_StationCreator with an
 * InterfaceSubmoduleHelper supplies the interfaces. The request collector is fetched in PostAttach
 * and must exist before Convert runs. ForcedRedundancyConfigObjectBasedConverterDlc accepts
 * requests under the same request-type string.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ForcedRedundancyConversion
{
    internal class ForcedRedundancyConverterDlc : DlcBase, IConverter
    {
        private const string s_AddAttributeToAcf = "AddPnIoForcedRedundancyLevelAttributeToAcfDecentralSystemRedundancy";

        /// <summary>
        /// Station throws on a null object, so Convert checks objectToConvert for null before it
        /// calls this factory.
        /// </summary>
        private readonly Func<ICoreObject, IStation> m_StationCreator = stationObject => new Station(stationObject, new InterfaceSubmoduleHelper());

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

            // The interface sequence is filtered lazily, so the interface test runs during the
            // loop below. An object with no working context or no logical elements yields no
            // interfaces.
            IEnumerable<ICoreObject> interfaces = m_StationCreator(objectToConvert).GetInterfaces();
            var result = true;

            // result is combined on each pass, so any failed request makes the outcome false.
            // With no interfaces the result stays true.
            foreach (var coreObject in interfaces)
            {
                result &= m_RequestCollector.AddRequest(
                    "ForcedRedundancyRequest",
                    coreObject,
                    s_AddAttributeToAcf);
            }

            return result;
        }

        public override void PostAttach()
        {
            base.PostAttach();
            // Attachment throws InvalidOperationException if the resolver or the collector is
            // missing.
            m_RequestCollector = WorkingContext.DlcResolver?.Get<IRequestCollector>() ?? throw new InvalidOperationException("Could not get RequestCollector");
        }

        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            IDlc clone = new ForcedRedundancyConverterDlc();
            clone.Attach(workingContext);
            return clone;
        }
    }
}
