/*
 * Reports the module data object's AnzChannelIntOut, cast to uint, as the parameter value.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class DriverIntChannelsOutProvider : ModuleAttributeProviderBase
    {
        public DriverIntChannelsOutProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj,
          bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => (uint)BgObj.AnzChannelIntOut;

        protected override void HandleMissingModuleInfo()
        {
            // Without module data the base Calculate sets nothing, so this marks the parameter as
            // ignored instead.
            IsIgnore = true;
        }
    }
}
