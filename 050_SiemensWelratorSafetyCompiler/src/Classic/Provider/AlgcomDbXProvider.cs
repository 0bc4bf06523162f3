/*
 * Calculate ignores the parameter description and the complement flag: Value is always 0 and IsSet
 * false, and it returns 0, so the parameter stays unset.
 */
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider for generating ALGCOMM-PAD-Parameters
    /// </summary>
    internal class AlgcomDbXProvider : ProviderBase
    {
        public AlgcomDbXProvider(IFailsafeLibBlkParamDescr paramDescr, bool isComplem)
            : base(paramDescr, isComplem)
        {
        }

        public override long Calculate()
        {
            Value = 0;
            IsSet = false;
            return 0;
        }
    }
}
