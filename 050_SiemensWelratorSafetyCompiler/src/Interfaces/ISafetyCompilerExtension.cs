/*
 * Extends the safety extension contract with two compile hooks. One supplies cover block creation
 * tasks for an F-program and a list of plain trees. The other runs the pre-compile step on
 * F-compile data and reports the outcome as a CompileReturnValue.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Interfaces
{
    internal interface ISafetyCompilerExtension : ISafetyExtension
    {
        IEnumerable<ICreateCoverBlocksTask> GetCoverBlockTasks(IFProgram fProgram, IList<IPlainTree> rtgTrees);

        /// <summary>
        /// Executes all pre compile tasks visiting all files in parallel.
        /// </summary>
        CompileReturnValue DoPreCompile(IFCompileData fCompileData);
    }
}
