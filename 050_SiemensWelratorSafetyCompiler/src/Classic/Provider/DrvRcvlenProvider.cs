/*
 * Supplies the module data object's AnzByteInWithProfisafe, cast to uint, as the parameter value.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class DrvRcvlenProvider : ModuleAttributeProviderBase
    {
        public DrvRcvlenProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => (uint)BgObj.AnzByteInWithProfisafe;

        protected override void HandleMissingModuleInfo()
        {
            // The base Calculate sets nothing when module data is missing, so the parameter is
            // marked as ignored.
            IsIgnore = true;
        }
    }
}
