/*
 * Central factory for the online service's business-logic helpers: legitimation services for a
 * device, an OMS online source, a service cache, password utilities and an online program. It also
 * creates converters for program info, runtime group data and UTC timestamps, each selected by a
 * System.Version.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService.Caching;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineProgram;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    internal interface IOnlineServiceBlFactory
    {
        ILegitimationService CreateLegitimationService(IProgrammableDevice device);

        IOmsLegitimationService CreateOmsLegitimationService(IProgrammableDevice device);

        IOmsOnlineSource CreateOmsOnlineSource();

        IOnlineServiceCacheBase CreateFailsafeOnlineServiceCache(IFailsafeOnlineService failsafeOnlineService);

        /// <summary>
        /// Takes the cache produced by CreateFailsafeOnlineServiceCache, so callers create the
        /// cache for the service before the password utilities.
        /// </summary>
        IFOnlinePasswordUtilities CreateFOnlinePasswordUtilities(IFailsafeOnlineService onlineService, IOnlineServiceCacheBase onlineServiceCache);

        IOnlineProgram CreateOnlineProgram(ITypeInformation typeInformation, IFailsafeOnlineService failsafeOnlineService);

        IOnlineDataConverter<IFailsafeProgramInfo> CreateConverter(System.Version version);

        /// <summary>
        /// Variant of CreateConverter that takes no version to select the converter.
        /// </summary>
        IOnlineDataConverter<IFailsafeProgramInfo> CreateDefaultReadConverter();

        IOnlineDataConverter<IFailsafeRtgData> CreateRtgDataConverter(System.Version version);

        IOnlineDataConverter<System.DateTime> CreateUtcDateTimeConverter(System.Version version);

        // Generic factory method for System.Version -> DotNet types convert operation
        IOnlineDataConverter<T> CreateDotNetTypesConverter<T>(System.Version version);
    }
}
