namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck
{
    /// <summary>
    /// Compile stage at which a fast-commissioning check task is registered and run.
    /// </summary>
    internal enum FastCommissioningCheckLocation
    {
        /// <summary>
        /// Register in precompile when creating the CPreOc values
        /// </summary>
        PreCompile,

        /// <summary>
        /// Register in main compile (coded/plain) when verifying runtimegroup settings which are only compile relevant (no runtime checks!)
        ///
        /// BEWARE:
        /// Tasks register in this stage should not change the plain tree...
        /// However if such a registration is really needed we have to think about how to write the changes back so that checksums of the plain blocks aren't influenced
        /// </summary>
        MainCompile
    }
}
