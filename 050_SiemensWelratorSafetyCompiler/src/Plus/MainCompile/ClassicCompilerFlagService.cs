using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile
{
    /// <summary>
    /// A service for classic safety blocks reference management.
    /// </summary>
    internal partial class ClassicCompilerFlagService : CompilerFlagServiceBase
    {
        /// <summary>
        /// Intentionally empty, so certification flags of classic blocks are left as they were.
        /// </summary>
        protected override void OnSetNotCertificationRelevantInFProgram(IFProgram failsafeProgram)
        {
            //nothing to do with classic 
        }
    }
}
