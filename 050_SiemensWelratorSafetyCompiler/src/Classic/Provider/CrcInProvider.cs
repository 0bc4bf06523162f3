/*
 * Uses the module data object's AnzByteInWithoutFailsafe, cast to uint, as the parameter value;
 * without module data the base's empty handler leaves it neither set nor ignored.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class CrcInProvider : ModuleAttributeProviderBase
    {
        public CrcInProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj, bool isComplem)
          : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute => (uint)BgObj.AnzByteInWithoutFailsafe;
    }
}
