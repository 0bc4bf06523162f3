// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class SelectionHandling, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class SelectionHandling
    {
        public bool HasSelection { get; set; }

        public IChangeNode StartSelectionRangeNode { get; set; }

        public IChangeNode EndSelectionRangeNode { get; set; }

        /// <summary>The selected range, from its start to its end node.</summary>
        public ChangeRange SelectionRange
        {
            get { return HasSelection ? new ChangeRange(StartSelectionRangeNode, EndSelectionRangeNode, ChangeNodeGranularity.Character) : null; }
        }

        public virtual void AdjustStartSelection()
        {
        }

        public virtual void AdjustEndSelection()
        {
        }
    }
}
