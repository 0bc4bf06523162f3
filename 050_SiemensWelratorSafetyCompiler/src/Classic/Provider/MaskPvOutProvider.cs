/*
 * Supplies the module data object's ChannelMaskOut, cast to uint, as the parameter value.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class MaskPvOutProvider : ModuleAttributeProviderBase
    {
        public MaskPvOutProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => (uint)BgObj.ChannelMaskOut;

        protected override void HandleMissingModuleInfo()
        {
            // With no module data the base Calculate sets nothing, so this marks the parameter as
            // ignored instead.
            IsIgnore = true;
        }
    }
}
