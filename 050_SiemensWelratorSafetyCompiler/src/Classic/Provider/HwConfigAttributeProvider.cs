/*
 * Reads a hardware-configuration attribute for the parameter through the description's
 * AttribDescr, using the F-module and hardware configuration info. If there is no module or the
 * lookup fails, an attribute whose ID is LogicalAddress falls back to the module data object's
 * LogicalAdress. Any other failure returns -1 with Value 0 and IsSet false.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class HwConfigAttributeProvider : ProviderBase
    {
        public IHwcnInfo HwcnInfo { get; set; }
        public IFModule Module { get; set; }
        public IFailsafeModuledataInfo BgObj { get; set; }

        public HwConfigAttributeProvider(IFailsafeLibBlkParamDescr paramDescr, IHwcnInfo hwcnInfo, IFModule module,
          IFailsafeModuledataInfo bgObj, bool isComplem)
          : base(paramDescr, isComplem)
        {
            HwcnInfo = hwcnInfo;
            Module = module;
            BgObj = bgObj;
        }

        public override long Calculate()
        {
            long retVal = -1;
            Value = 0;
            IsSet = false;

            uint hwConfigAttributeValue;

            // AttribDescr must be non-null whenever Module or BgObj is set, because both branches
            // read it.
            if (Module != null && ParamDescr.AttribDescr.GetValue(Module, HwcnInfo, out hwConfigAttributeValue))
            {
                retVal = 0;
                Value = hwConfigAttributeValue;
                IsSet = true;
            }
            else if (BgObj != null && ParamDescr.AttribDescr.ID == "LogicalAddress")
            {
                Value = (uint)BgObj.LogicalAdress;
                retVal = 0;
                IsSet = true;
            }

            return retVal;
        }
    }
}
