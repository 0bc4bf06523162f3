/*
 * Marks the parameter as set with value 0 whenever a runtime group is present; with none, only
 * Value is zeroed and IsSet keeps its previous state. No data is read from the runtime group, and
 * Calculate always returns 0.
 */
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    internal class DbNrDiagProvider : ProviderBase
    {
        public IFailsafeRuntimegroup Rtg { get; set; }

        public DbNrDiagProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeRuntimegroup rtg, bool isComplem)
          : base(paramDescr, isComplem)
        {
            Rtg = rtg;
            IsComplem = isComplem;
        }

        public override long Calculate()
        {
            Value = 0;

            if (Rtg != null)
            {
                IsSet = true;
            }
            return 0;
        }
    }
}
