using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Strategy
{
    /// <summary>
    /// See COMDIV_ProgMgt::PriorityBasedParamTaskTemplate for description of the algorithms.
    ///
    /// Single thread environment: ForeGroundStrategy
    /// Multi thread environment: constructor with background compile enabled + background compile strategy,
    /// single thread single background: constructor with background compile enabled + default processing (ahead)
    /// </summary>
    internal interface ICompileStrategy
    {
        /// <summary>
        /// Returns the overall success of compiling all the given bodies.
        /// </summary>
        bool Compile(IProgress progress,
            IList<BodyCompileInputData> bodiesToCompile,
            ITiaCompileSession compileSession);
    }
}
