/*
 * Supplies the module data object's AnzByteOutWithProfisafe, cast to uint, as the parameter value.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class DrvSendlenProvider : ModuleAttributeProviderBase
    {
        public DrvSendlenProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => (uint)BgObj.AnzByteOutWithProfisafe;

        protected override void HandleMissingModuleInfo()
        {
            // Missing module data leaves Value and IsSet untouched in the base Calculate, so the
            // parameter is flagged ignored.
            IsIgnore = true;
        }
    }
}
