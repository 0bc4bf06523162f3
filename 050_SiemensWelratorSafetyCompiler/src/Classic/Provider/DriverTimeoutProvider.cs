/*
 * Supplies the module data object's FailsafeMonitoringTime, cast to uint, as the parameter value.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class DriverTimeoutProvider : ModuleAttributeProviderBase
    {
        public DriverTimeoutProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => (uint)BgObj.FailsafeMonitoringTime;

        protected override void HandleMissingModuleInfo()
        {
            // Missing module data leaves the value unset in the base Calculate, so the parameter
            // is flagged to be ignored.
            IsIgnore = true;
        }
    }
}
