using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping.Impl;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    ///     Provides access to the attributes of engine DBs via OMS System Interface.
    /// </summary>
    public interface IFOnlineEngineDb : IFOnlineBlock
    {
        /// <summary>
        ///     Gets the module data from the DB.
        /// </summary>
        /// <param name="failsafeModuleDataInfos">The module infos.</param>
        /// <returns>False in case the download has not been finished so far or in case of errors.</returns>
        bool TryGetFailsafeModuleDataInfos(out IEnumerable<IFailsafeModuledataInfo> failsafeModuleDataInfos);
    }
}
