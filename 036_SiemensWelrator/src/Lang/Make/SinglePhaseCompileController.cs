using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Lang.Make
{
    /// <summary>
    /// This controller can be used to do a single-phase compilation of all blocks of a controller
    /// or of one block.
    /// </summary>
    public sealed class SinglePhaseCompileController
        : CompileController
    {
        private readonly IClassifier m_FilterFBlocks;

        /// <summary>
        /// Initializes a new 'SinglePhaseCompileController' for a block or a controller.
        /// </summary>
        /// <param name="controllerTarget">The controller for transparent proxy.</param>
        /// <param name="ignoreSafetyBlocks">
        /// True, if safety blocks shall be ignored. Using the compile command on a safety block is only
        /// possible in TIA engineering.
        /// </param>
        public SinglePhaseCompileController(ICoreObject controllerTarget, bool ignoreSafetyBlocks = false)
            : base(controllerTarget, GetPhase(controllerTarget))
        {
            if (ignoreSafetyBlocks)
            {
                // TryLoadDlc means the filter can still be null when the safety classifier is not
                // available, and then every block is compiled.
                m_FilterFBlocks =
                    controllerTarget.TryLoadDlc<IClassifier>(
                        "Siemens.Simatic.Safety.Tia.FClassifier.FailsafeClassifierService");
            }
        }

        /// <summary>
        /// Called to determine the compiled object IECPL or MCode of an IECPL object depending on the controller target and project settings.
        /// </summary>
        /// <param name="controllerTarget">The controller for transparent proxy.</param>
        /// <returns>The compilation phase.</returns>
        private static IecplCompilePhase GetPhase(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // When IECPL is disabled for the target, only MCode is compiled. Otherwise both phases
            // are compiled.
            return !VersionInfo.IsIECPLDisabledForTarget(controllerTarget) ? IecplCompilePhase.Both : IecplCompilePhase.MCode;
        }

        /// <summary>
        /// Called to determine whether the object can be compiled.
        /// </summary>
        /// <param name="subject">Valid object?</param>
        /// <returns>True if object can be compiled.</returns>
        public override bool CanCompileObject(ICoreObject subject)
        {
            // Safety blocks are ignored: a block is compiled unless the safety classifier puts it in
            // its domain. Without a filter, every object qualifies.
            return m_FilterFBlocks == null || m_FilterFBlocks.IsInDomain(subject) != ClassifierResult.True;
        }

        /// <summary>
        /// Called to find out whether a compile filter has been defined.
        /// </summary>
        /// <returns>Filter set?</returns>
        public override bool HasCompileFilter
        {
            // Reports true only when safety filtering was requested and the classifier loaded.
            get { return m_FilterFBlocks != null; }
        }
    }
}
