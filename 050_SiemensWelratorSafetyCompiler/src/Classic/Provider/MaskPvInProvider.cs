/*
 * Supplies the module data object's ChannelMaskIn, cast to uint, as the parameter value.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class MaskPvInProvider : ModuleAttributeProviderBase
    {
        public MaskPvInProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => (uint)BgObj.ChannelMaskIn;

        protected override void HandleMissingModuleInfo()
        {
            // The base Calculate leaves the value unset when module data is missing, so the
            // parameter is flagged to be ignored.
            IsIgnore = true;
        }
    }
}
