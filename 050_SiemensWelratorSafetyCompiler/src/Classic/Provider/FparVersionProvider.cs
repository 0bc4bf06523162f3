/*
 * Turns the module data object's FParVersion2 flag into a parameter value of 1 when it is true and
 * 0 when it is false.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class FparVersionProvider : ModuleAttributeProviderBase
    {
        public FparVersionProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeModuledataInfo bgObj,
          bool isComplem) : base(paramDescr, bgObj, isComplem)
        {
        }

        protected override uint Attribute
        {
            get
            {
                if (BgObj.FParVersion2)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        protected override void HandleMissingModuleInfo()
        {
            // Without a module data object the base Calculate sets neither value nor IsSet, so the
            // parameter is marked as ignored instead.
            IsIgnore = true;
        }
    }
}
