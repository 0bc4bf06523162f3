/*
 * Reports the module data object's ChanneldriverDatablockOffsetQBADIntOut as the parameter value,
 * with BuildPointer doing only an int-to-uint cast.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class CdvOffsetQBADIntOutProvider : ModuleAttributeProviderBase
    {
        public CdvOffsetQBADIntOutProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj,
          bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => BuildPointer(BgObj.ChanneldriverDatablockOffsetQBADIntOut);

        protected override void HandleMissingModuleInfo()
        {
            // When no module data object exists the base Calculate sets nothing, so this flags the
            // parameter to be ignored.
            IsIgnore = true;
        }
    }
}
