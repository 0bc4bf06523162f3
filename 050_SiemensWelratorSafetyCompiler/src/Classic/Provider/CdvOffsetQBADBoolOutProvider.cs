/*
 * Reports the module data object's ChanneldriverDatablockOffsetQBADBoolOut as the parameter value,
 * passed through BuildPointer, which only casts the int offset to uint.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class CdvOffsetQBADBoolOutProvider : ModuleAttributeProviderBase
    {
        public CdvOffsetQBADBoolOutProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj,
          bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => BuildPointer(BgObj.ChanneldriverDatablockOffsetQBADBoolOut);

        protected override void HandleMissingModuleInfo()
        {
            // Without a module data object the base Calculate leaves Value and IsSet untouched, so
            // the parameter is flagged to be ignored instead.
            IsIgnore = true;
        }
    }
}
