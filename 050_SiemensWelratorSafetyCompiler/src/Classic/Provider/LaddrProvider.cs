/*
 * Reports the module data object's LogicalAdress, cast to uint, as the parameter value; without
 * module data nothing is set and the parameter is not flagged as ignored.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class LaddrProvider : ModuleAttributeProviderBase
    {
        public LaddrProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => (uint)BgObj.LogicalAdress;
    }
}
