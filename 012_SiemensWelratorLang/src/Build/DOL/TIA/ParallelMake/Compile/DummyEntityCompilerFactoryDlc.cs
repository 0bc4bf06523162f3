using System;
using Siemens.Welrator.Lang.BlockHandling.DOL.Compile;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Build.DOLInternal.Compile;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem;
using Siemens.Welrator.Lang.IPI;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile
{
    // ReSharper disable once InconsistentNaming
    /// <summary>
    /// Dummy entity compiler factory DLC for testing simulation mode functionality.
    /// </summary>
    internal class DummyEntityCompilerFactoryDlc : DlcBase, ICompilerPlugIn
    {
        public IEntityCompiler CreateCodeCompiler(ICompileEntity compileEntity, ICompileSession compileSession)
        {
            // The casts assume a block entity whose IECPL object exposes PLC target info. Any
            // other entity throws `InvalidCastException` here.
            var blockCompileEntity = (IBlockCompileEntity)compileEntity;
            // The PLC name is the key for every feature-toggle lookup below.
            var plcName = ((ITargetInfoProvider)blockCompileEntity.IecplObject).PLC.Name;
            var simulationMode = GetSimulationMode(plcName);

            // The simulation time is only looked up for `AutomatedLegacyBased`, per PLC and fully
            // qualified entity name. For `ManuelConfigurable` or `Disabled`, it stays
            // `TimeSpan.Zero`.
            var data = new CompilerSimulationData {
                Mode = simulationMode,
                SimulationTime = simulationMode == CompilerSimulationMode.AutomatedLegacyBased
                    ? FeatureBuildParallelCompile.Simulation.GetSimulationTime(plcName, compileEntity.FullyQualifiedName) 
                    : TimeSpan.Zero
            };
            
            return new DummyEntityCompilerBootstrap().CreateEntityCompiler(compileEntity, data);
        }

        public ICompileResultSynchronizer CreateResultSynchronizer(ICompileLogger logger,
            ICompileEntity compileEntity, CompileResult compileResult)
        {
            // This is checked explicitly because `compileResult.Payload` is read next.
            if (compileResult == null) {
                throw new ArgumentNullException(nameof(compileResult));
            }

            // The type pattern fails for a null payload as well as a payload of the wrong type, so
            // both throw `ArgumentException`.
            if (!(compileResult.Payload is IDummyCompileResultReader readerPayload)) {
                throw new ArgumentException("Payload must be an IDummyCompileResultReader", nameof(compileResult));
            }

            return new DummyCompileResultSynchronizer(logger, readerPayload);
        }

        // Only the code compile is simulated: the other phases of the workflow do nothing.
        public IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity)
        {
            return EntityCompileWorkflow.BackgroundCompileOnly;
        }

        public IEntityInterfaceCompiler CreateInterfaceCompiler(ICompileEntity compileEntity)
        {
            return NoOpCompiler.CreateInterfaceCompiler();
        }

        public IEntityEnvironmentRestorer CreateEnvironmentRestorer(ICompileEntity compileEntity)
        {
            return NoOpCompiler.CreateEntityEnvironmentRestorer();
        }

        public IEntityBodyPreparer CreateBodyPreparer(ICompileEntity compileEntity)
        {
            return NoOpCompiler.CreateEntityBodyPreparer();
        }

        public IEntityForegroundCompiler CreateForegroundCompiler(ICompileEntity compileEntity)
        {
            return NoOpCompiler.CreateEntityForegroundCompiler();
        }

        /// <summary>
        /// The checks run in order of precedence. If the automated toggle is on for this PLC, it
        /// wins even when manual simulation is also enabled. The manual toggle takes no PLC name,
        /// so it applies to every PLC that is not in automated mode.
        /// </summary>
        private CompilerSimulationMode GetSimulationMode(string plcName)
        {
            if (FeatureBuildParallelCompile.Simulation.IsAutomatedLegacyBasedCompilerSimulationEnabled(plcName)) {
                return CompilerSimulationMode.AutomatedLegacyBased;
            }

            if (FeatureBuildParallelCompile.Simulation.IsManualConfigurableCompilerSimulationEnabled()) {
                return CompilerSimulationMode.ManuelConfigurable;
            }

            return CompilerSimulationMode.Disabled;
        }
    }
}
