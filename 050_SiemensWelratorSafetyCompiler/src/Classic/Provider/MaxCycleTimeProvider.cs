/*
 * Supplies the runtime group's MaxCycleTime from its algorithm info as the parameter value. Value
 * is zeroed first, only a present runtime group sets it and IsSet, and the result is always 0.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class MaxCycleTimeProvider : ProviderBase
    {
        public IFailsafeRuntimegroup Rtg { get; set; }

        public MaxCycleTimeProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeRuntimegroup rtg, bool isComplem)
          : base(paramDescr, isComplem)
        {
            Rtg = rtg;
        }

        public override long Calculate()
        {
            Value = 0;

            if (Rtg != null)
            {
                // AlgInfo must be non-null whenever Rtg is set, since it is read here without a
                // check.
                Value = (uint)Rtg.AlgInfo.MaxCycleTime;
                IsSet = true;
            }

            return 0;
        }
    }
}
