/*
 * Replays a simulated compile result into the compile logger. `Synchronize` reads the errors, then
 * the warnings, then the infos from the result reader. It logs each entry through the same
 * `LogMessage` call under one fixed block-logic name.
 */
using System;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile
{
    /// <summary>
    /// Synchronizer for the dummy compile result.
    /// </summary>
    /// <seealso cref="ICompileResultSynchronizer" />
    internal class DummyCompileResultSynchronizer : ICompileResultSynchronizer
    {
        private readonly ICompileLogger m_Logger;
        private readonly IDummyCompileResultReader m_CompileResult;

        public DummyCompileResultSynchronizer(ICompileLogger logger, IDummyCompileResultReader compileResult)
        {
            // Both dependencies are required, so `Synchronize` never has to check for null.
            m_Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            m_CompileResult = compileResult ?? throw new ArgumentNullException(nameof(compileResult));
        }

        public void Synchronize()
        {
            // Every entry is logged under this one constant name, whatever entity the result came
            // from.
            const string dummyBuildBlockLogic = @"FeedbackBlocklogic";

            // Order matters for the log: all errors first, then all warnings, then all infos. The
            // two tuple items are passed on unchanged, so any distinction between severities must
            // already be carried inside them.
            var errors = m_CompileResult.Errors;
            foreach (var error in errors) {
                m_Logger.LogMessage(dummyBuildBlockLogic, error.Item1, error.Item2);
            }

            var warnings = m_CompileResult.Warnings;
            foreach (var warning in warnings) {
                m_Logger.LogMessage(dummyBuildBlockLogic, warning.Item1, warning.Item2);
            }

            var infos = m_CompileResult.Infos;
            foreach (var info in infos) {
                m_Logger.LogMessage(dummyBuildBlockLogic, info.Item1, info.Item2);
            }
        }
    }
}
