// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Accessibility class
// AbstractEditorContentAreaSegmentAccObj: the accessible object of one segment (node) of a line of a text editor.
using System.Windows.Forms;

namespace Siemens.Automation.CommonServices.TextEditor.Accessibility
{
    public class AbstractEditorContentAreaSegmentAccObj : AccessibleObject
    {
        private readonly AccessibleObject m_Owner;

        public AbstractEditorContentAreaSegmentAccObj(AccessibleObject owner, PLITextView textViewCtrl, IPLINode node, int id)
        {
            m_Owner = owner;
            Node = node;
            ID = id;
        }

        public override AccessibleObject Parent => m_Owner;

        public override AccessibleRole Role => AccessibleRole.StaticText;

        public IPLINode Node { get; }

        public int ID { get; }
    }
}
