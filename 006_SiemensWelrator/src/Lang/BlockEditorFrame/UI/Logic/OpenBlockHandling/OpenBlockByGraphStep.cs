/*
 * Opens a GRAPH block, the only language family it accepts, in single-step view. No usage lookup
 * is passed to the base, so a request without a ContainingBlock always fails with a
 * usage-resolution error. A positive step number selects that step and turns step tracking off. A
 * missing, zero or negative number leaves step tracking on.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    using System.Collections.Generic;

    internal sealed class OpenBlockByGraphStep : OpenBlockBase, IOpenBlockByGraphStep
    {
        public OpenBlockByGraphStep(
            IControllerTargetLookup controllerTargetLookup,
            IBlockLookup blockLookup,
            IIdentLookup identLookup,
            IContextActions contextActions,
            IMemberContainerProvider memberContainerProvider)
            : base(controllerTargetLookup, blockLookup, identLookup, contextActions, memberContainerProvider, default)
        {
        }

        protected override OpenBlockContext ResolveContext(OpenBlockArguments arguments, out OpenBlockError error)
        {
            var context = base.ResolveContext(arguments, out error);
            if (context is null)
            {
                return null;
            }

            // By default stop and holding.
            var stopAndHold = true;

            if (!string.IsNullOrEmpty(arguments.StepNumber))
            {
                if (!int.TryParse(arguments.StepNumber, out var stepNumber))
                {
                    error = OpenBlockError.StepNumberIsNotNumeric;
                    return null;
                }

                // For example, "5" sets StepNumber 5 and StepTracking false. "0" or "-2" parse but
                // are ignored, so tracking stays on, while "x" fails with StepNumberIsNotNumeric.
                if (stepNumber > 0)
                {
                    context.StepNumber = stepNumber;

                    // If we stop at the step, we should not continuously hold.
                    stopAndHold = false;
                }
            }

            context.StepTracking = stopAndHold;
            context.ShowSingleStepView = true;

            return context;
        }

        protected override IEnumerable<Blocks.DOLInternal.Utilities.ProgrammingLanguageFamily> SupportedBlockLanguageFamilies
        {
            get
            {
                yield return Blocks.DOLInternal.Utilities.ProgrammingLanguageFamily.GRAPH;
            }
        }
    }
}
