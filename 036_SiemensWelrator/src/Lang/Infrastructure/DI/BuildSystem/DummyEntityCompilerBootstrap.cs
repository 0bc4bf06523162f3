/*
 * Gives the build system an entity compiler that compiles nothing. Each Compile call may block the
 * calling thread for the configured simulation time and then reports the entity, by its fully
 * qualified name, as compiled successfully with no messages. The bootstrap checks both arguments
 * for null once, and the simulation data is held by reference, so a change to its mode or time
 * after creation shows in later compiles.
 */
namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile;
    using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
    using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;

    /// <summary>
    /// Makes the simulated (dummy) entity compiler of the build system: compiling takes the simulation time and gives
    /// a successful result without messages, in the payload the dummy result synchronizer reads.
    /// </summary>
    public class DummyEntityCompilerBootstrap
    {
        public IEntityCompiler CreateEntityCompiler(ICompileEntity compileEntity, CompilerSimulationData simulationData)
        {
            return new DummyEntityCompiler(compileEntity ?? throw new ArgumentNullException(nameof(compileEntity)),
                                           simulationData ?? throw new ArgumentNullException(nameof(simulationData)));
        }

        private sealed class DummyEntityCompiler : IEntityCompiler
        {
            private readonly ICompileEntity m_CompileEntity;
            private readonly CompilerSimulationData m_SimulationData;

            public DummyEntityCompiler(ICompileEntity compileEntity, CompilerSimulationData simulationData)
            {
                m_CompileEntity = compileEntity;
                m_SimulationData = simulationData;
            }

            public CompileResult Compile()
            {
                // Any mode but Disabled waits, the manual one as well as the legacy based one, but
                // a zero or negative time never waits: Disabled with 2 s, or AutomatedLegacyBased
                // with zero, returns at once.
                if (m_SimulationData.Mode != CompilerSimulationMode.Disabled && m_SimulationData.SimulationTime > TimeSpan.Zero)
                {
                    Thread.Sleep(m_SimulationData.SimulationTime);
                }
                return new CompileResult
                {
                    CompiledEntity = m_CompileEntity.FullyQualifiedName,
                    CompileSuccessful = true,
                    Payload = new DummyCompileResult()
                };
            }
        }

        private sealed class DummyCompileResult : IDummyCompileResultReader
        {
            /// <summary>
            /// One empty array serves all three message lists of every dummy result.
            /// </summary>
            private static readonly Tuple<string, object[]>[] s_None = new Tuple<string, object[]>[0];

            public IEnumerable<Tuple<string, object[]>> Errors => s_None;

            public IEnumerable<Tuple<string, object[]>> Warnings => s_None;

            public IEnumerable<Tuple<string, object[]>> Infos => s_None;
        }
    }
}
