/*
 * Computes a parameter value by passing the F-module and hardware configuration info to the
 * description's CalculationDescr. Calculate starts from -1 with Value cleared and IsSet false.
 * Only when Module and BgObj are both present and the descriptor reports success does it store the
 * computed value, mark it set and return 0. A null descriptor or a failed calculation leaves IsSet
 * false and returns -1.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class DriverCalculationProvider : ProviderBase
    {
        public IHwcnInfo HwcnInfo { get; set; }
        public IFModule Module { get; set; }
        public IFailsafeModuledataInfo BgObj { get; set; }

        public DriverCalculationProvider(IFailsafeLibBlkParamDescr paramDescr, IHwcnInfo hwcnInfo, IFModule module,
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

            // BgObj is checked here but never read, yet its absence alone makes the result -1.
            if (Module != null && BgObj != null)
            {
                IFailsafeParamCalculationDescr cd = ParamDescr.CalculationDescr;
                uint calculatedValue;
                if (cd != null && cd.Calculate(Module, HwcnInfo, out calculatedValue))
                {
                    retVal = 0;
                    Value = calculatedValue;
                }
            }
            if (retVal == 0)
            {
                IsSet = true;
            }
            return retVal;
        }
    }
}
