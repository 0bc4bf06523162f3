/*
 * Supplies the module data object's ChannelPassivation, cast to uint, as the parameter value.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class ChGranPassProvider : ModuleAttributeProviderBase
    {
        public ChGranPassProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => (uint)BgObj.ChannelPassivation;

        protected override void HandleMissingModuleInfo()
        {
            // A missing module data object leaves Value and IsSet unchanged in the base Calculate,
            // so the parameter is marked as ignored.
            IsIgnore = true;
        }
    }
}
