/*
 * Gives a read-only property holding the MRP domain's name encoded by
 * PnNameOfStationConverter.EncodePnNameOfStation. The converter is called through a private
 * delegate type that matches its signature, and each read recomputes the result.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class MrpDomainConvertedNameBLAspect : IGetHandlerBLAspect
    {
        private readonly IConfigBase s_MrpDomain;

        public MrpDomainConvertedNameBLAspect(IConfigBase mrpDomain)
        {
            s_MrpDomain = mrpDomain;
        }

        public object GetHandler(IPropertyAdapter adapter)
        {
            return GetHandlerMethod(PnNameOfStationConverter.EncodePnNameOfStation, s_MrpDomain.GetName());
        }

        /// <summary>
        /// Its parameters match the converter's, so the method group converts to this delegate. The
        /// call below leaves out allowLabelStartWithDigit, so it is false.
        /// </summary>
        private delegate PnNameOfStationConverter.DnsNameConvertStatus EncodePnNameOfStation(string cpuOrHeadName, string interfaceName, string ioSystemName, out string output, bool allowLabelStartWithDigit = false);

        private object GetHandlerMethod(EncodePnNameOfStation encodePnNameOfStation, string domainName)
        {
            string convertedName;

            // Only the domain name is passed; the interface and IO system names are null. The
            // returned status is not checked, and whatever the out parameter holds is returned.
            encodePnNameOfStation(domainName, null, null, out convertedName);
            return convertedName;
        }
    }
}
