/*
 * Creates the compile object, the compile filters and the pre-compile condition checks.
 * CreateFCompileBl takes the command, the compile data, the common compile data, a message path
 * factory, the process state and the compile step, while each filter method takes only the CPU.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.CompileSelectors.Step;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using ICompileCommonData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileCommonData;
using ICompileData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileData;

namespace Siemens.Welrator.Safety.Compiler.Plus.Factory
{
    /// <summary>
    /// Factory instancen creator pattern interface.
    /// </summary>
    internal interface IPlusCompileBlFactory
    {
        IFCompile CreateFCompileBl(
            ICommand command,
            ICompileData compileData,
            ICompileCommonData compileCommonData,
            IMessagePathFactory messagePathFactory,
            IDomainServiceProcessState domainServiceProcessState,
            FCompileStep fCompileStep);


        /// <summary>
        /// All five filter variants return FCompileFilterBase and take the same CPU argument, so a
        /// caller selects a variant only by which method it calls.
        /// </summary>
        FCompileFilterBase CreateFCodedCompileFilter(IUnspecificCpu cpu);
        FCompileFilterBase CreateFPlainCompileFilter(IUnspecificCpu cpu);
        FCompileFilterBase CreateFCodedAndPlainCompileFilter(IUnspecificCpu cpu);
        FCompileFilterBase CreateFCodedAndPlainWithStandardCompileFilter(IUnspecificCpu cpu);
        FCompileFilterBase CreateFDisabledCompileFilter(IUnspecificCpu cpu);

        /// <summary>
        /// The condition checks are created against the compile feedback that is passed in.
        /// </summary>
        IEnumerable<IPreCompileConditionCheck> CreatePreCompileConditionChecks(ICompileFeedback compileFeedback);
    }
}
