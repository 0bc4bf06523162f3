/*
 * Feeds compile progress to the telemetry handlers. After each block compiles, the block is
 * offered to the handlers in list order until one claims it. When the compile finishes, every
 * handler writes its buffered event for the PLC, scope and mode of that compile. Nothing happens
 * when the telemetry event source had no listener at the first check.
 */
namespace Siemens.Welrator.Tech.Telemetry.DOL
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Build.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.FBComposer.Contracts.Actions;
    using System;
    using System.Collections.Generic;

    [DlcServiceId("Siemens.Welrator.Tech.Telemetry.DOL.TOTelemetryCompileService")]
    internal class TOTelemetryCompileService : INotifyOnCompile
    {
        /// <summary>
        /// The kinematics handler is the only entry; list order decides which handler claims a
        /// block.
        /// </summary>
        private List<ITOTelemetryCompileHandler> m_Handlers = new List<ITOTelemetryCompileHandler>()
        {
            new KinematicsHandler(),
        };

        /// <summary>
        /// Null until first read; the enabled state is then cached for the lifetime of this
        /// service, so a listener attached later is not picked up.
        /// </summary>
        private bool? m_CollectEvents;

        /// <summary>
        /// On the first call, the assignment both stores the IsEnabled result and yields it.
        /// </summary>
        private bool TelemetryActive => m_CollectEvents ?? (bool)(m_CollectEvents = TOCommonTelemetryEventSource.Instance.IsEnabled());

        ClientCompileOrder INotifyOnCompile.Ordering => ClientCompileOrder.None;

        void INotifyOnCompile.OnStartingCompile(StartingCompileArguments startArguments)
        { }

        void INotifyOnCompile.OnCompileFinished(FinishedCompileArguments finishedArguments)
        {
            if (TelemetryActive)
            {
                ICoreObject plc = finishedArguments.PLC.ControllerTarget;
                var scope = finishedArguments.MakeContext.Selection.Scope;
                var mode = finishedArguments.MakeContext.Selection.MakeMode;

                foreach (ITOTelemetryCompileHandler handler in m_Handlers)
                {
                    // Every handler is asked, including handlers that buffered nothing;
                    // KinematicsHandler sends no event in that case.
                    handler.WriteEvent(plc, scope, mode);
                }
            }
        }

        void INotifyOnCompile.OnPreparationDone(CompileEventArguments eventArguments)
        { }

        void INotifyOnCompile.OnInterfacesCompiled(InterfaceCompiledEventArguments eventArguments)
        { }

        void INotifyOnCompile.OnCallsUpdated(CallsUpdatedEventArguments eventArguments)
        { }

        void INotifyOnCompile.OnStartingBlockCompile(CompileEventArguments eventArguments, IBlock block)
        { }

        void INotifyOnCompile.OnFinishedBlockCompile(CompileEventArguments eventArguments, IBlock block, MakeState blockResult)
        {
            // Arguments are checked before telemetry, so a null argument throws even when
            // telemetry is off.
            if (eventArguments == null) { throw new ArgumentNullException("eventArguments"); }
            if (block == null) { throw new ArgumentNullException("block"); }

            if (TelemetryActive)
            {
                foreach (ITOTelemetryCompileHandler handler in m_Handlers)
                {
                    // The first handler that claims the block ends the search, so each block is
                    // recorded at most once.
                    if (handler.OnBlockCompiled(block))
                    {
                        return;
                    }
                }
            }
        }

        MakeState INotifyOnCompile.RunGeneralPostCompileChecks(PostCompileChecksArguments postCompileArguments)
        {
            // This service runs no checks of its own, and both post-compile checks return the same
            // state.
            return MakeState.NewHigh;
        }

        MakeState INotifyOnCompile.RunConsistencyPostCompileChecks(PostCompileChecksArguments postCompileArguments)
        {
            return MakeState.NewHigh;
        }
    }
}
