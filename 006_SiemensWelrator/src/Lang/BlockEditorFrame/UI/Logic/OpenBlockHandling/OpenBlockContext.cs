/*
 * Mutable record of everything resolved for one open request. Handlers fill it in stages and then
 * hand it to the editor's select-and-open action. Nullable values stay null when no handler set
 * them.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    using Automation.ObjectFrame;
    using CrossReference.DOLExternal;

    internal sealed class OpenBlockContext
    {
        public ICoreObject ControllerTarget { get; set; }

        public ICoreObject Block { get; set; }

        public ICoreObject ContextInstance { get; set; }

        public ICoreObject[] ContextCallpath { get; set; }

        public int? NetID { get; set; }

        public int? UID { get; set; }

        public int? StepNumber { get; set; }

        public bool? StepTracking { get; set; }

        public string ToPin{ get; set; }

        public bool? ToCall { get; set; }

        public bool? ShowSingleStepView { get; set; }

        public bool? SuppressProgramStatus { get; set; }

        public CrossRefLocation? Location { get; set; }
    }
}
