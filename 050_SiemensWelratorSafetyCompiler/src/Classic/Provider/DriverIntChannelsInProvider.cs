/*
 * Reports the module data object's AnzChannelIntIn, cast to uint, as the parameter value.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class DriverIntChannelsInProvider : ModuleAttributeProviderBase
    {
        public DriverIntChannelsInProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj,
          bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => (uint)BgObj.AnzChannelIntIn;

        protected override void HandleMissingModuleInfo()
        {
            // The base Calculate leaves Value and IsSet untouched without module data, so the
            // parameter is flagged to be ignored.
            IsIgnore = true;
        }
    }
}
