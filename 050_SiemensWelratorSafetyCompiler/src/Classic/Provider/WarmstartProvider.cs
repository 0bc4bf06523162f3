using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    ///  Provide the Warmstartvalue for a F_NET (currently always "off").
    /// </summary>

    class WarmstartProvider : ProviderBase
    {
        /// <summary>
        /// No extra input is needed, because the value is fixed.
        /// </summary>
        public WarmstartProvider(IFailsafeLibBlkParamDescr paramDescr, bool isComplem)
            : base(paramDescr, isComplem)
        {
        } // WarmstartProvider

        /// <summary>
        /// Always sets Value to 0 and marks it set.
        /// </summary>
        public override long Calculate()
        {
            Value = 0;
            IsSet = true;
            return 0;
        } // Calculate
    } // WarmstartProvider
} // Siemens.Welrator.Safety.Compiler
