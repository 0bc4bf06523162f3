// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Accessibility class
// AbstractEditorContentAreaAccObj: the accessible object of a text editor's content area, child of the editor's
// object; the derived editor creates the objects of its lines.
using System.Windows.Forms;

namespace Siemens.Automation.CommonServices.TextEditor.Accessibility
{
    public class AbstractEditorContentAreaAccObj : AccessibleObject
    {
        private readonly AccessibleObject m_Owner;

        public AbstractEditorContentAreaAccObj(AccessibleObject owner, PLITextView textViewCtrl, int id)
        {
            m_Owner = owner;
            TextViewCtrl = textViewCtrl;
            ID = id;
        }

        public override AccessibleObject Parent => m_Owner;

        public override AccessibleRole Role => AccessibleRole.Text;

        protected PLITextView TextViewCtrl { get; }

        public int ID { get; }

        protected virtual AbstractEditorContentAreaLineAccObj CreateContentAreaLineObject(AccessibleObject owner, PLITextView textViewCtrl, IPLINode node, int id)
        {
            return new AbstractEditorContentAreaLineAccObj(owner, textViewCtrl, node, id);
        }
    }
}
