// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Accessibility class
// AbstractEditorIndicatorAreaSegmentAccObj: the accessible object of one segment of an indicator area (the line
// ending with the given node).
using System.Windows.Forms;

namespace Siemens.Automation.CommonServices.TextEditor.Accessibility
{
    public class AbstractEditorIndicatorAreaSegmentAccObj : AccessibleObject
    {
        private readonly AccessibleObject m_Owner;

        public AbstractEditorIndicatorAreaSegmentAccObj(AccessibleObject owner, PLITextView textViewCtrl, IPLINode lastNode, int id)
        {
            m_Owner = owner;
            LastNode = lastNode;
            ID = id;
        }

        public override AccessibleObject Parent => m_Owner;

        public override AccessibleRole Role => AccessibleRole.StaticText;

        public IPLINode LastNode { get; }

        public int ID { get; }

        /// <summary>The arguments the description key is followed by: the object's id.</summary>
        protected string DescriptionDetails => ID.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
