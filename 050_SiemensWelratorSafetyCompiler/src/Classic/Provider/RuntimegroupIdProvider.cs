/*
 * Supplies a parameter value equal to the runtimegroup ID held by the group's algorithm info. The
 * result is written to the inherited Value and IsSet, and the returned number carries no data.
 */
using System;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface;


namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    ///  Provide the Runtimegroup-Id.
    /// </summary>

    class RuntimegroupIdProvider : ProviderBase
    {
        private IFailsafeRuntimegroup Rtg { get; }
        public RuntimegroupIdProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeRuntimegroup rtg, bool isComplem)
            : base(paramDescr, isComplem)
        {
            Rtg = rtg;
            IsComplem = isComplem;
        }

        /// <summary>
        /// If the group or its AlgInfo is null, Value and IsSet keep their prior state, so the
        /// parameter stays unset. For example, a group ID of 7 yields Value 7 and IsSet true.
        /// </summary>
        public override long Calculate()
        {
            if (Rtg != null &&
                Rtg.AlgInfo != null)
            {
                Value = (UInt32)Rtg.AlgInfo.RuntimegroupID;
                IsSet = true;
            }
            return 0;
        } // Calculate
    } // RuntimegroupIdProvider
} // Siemens.Welrator.Safety.Compiler
