/*
 * Reports the module data object's AnzChannelBoolOut, cast to uint, as the parameter value.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class DriverBoolChannelsOutProvider : ModuleAttributeProviderBase
    {
        public DriverBoolChannelsOutProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj,
          bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => (uint)BgObj.AnzChannelBoolOut;

        protected override void HandleMissingModuleInfo()
        {
            // Because the base Calculate sets nothing when module data is missing, the parameter
            // is marked as ignored here instead.
            IsIgnore = true;
        }
    }
}
