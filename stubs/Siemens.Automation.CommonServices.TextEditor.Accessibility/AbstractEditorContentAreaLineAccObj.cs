// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Accessibility class
// AbstractEditorContentAreaLineAccObj: the accessible object of one line of a text editor's content area (the node
// that ends it); the derived editor creates the objects of its segments.
using System.Windows.Forms;

namespace Siemens.Automation.CommonServices.TextEditor.Accessibility
{
    public class AbstractEditorContentAreaLineAccObj : AccessibleObject
    {
        private readonly AccessibleObject m_Owner;

        public AbstractEditorContentAreaLineAccObj(AccessibleObject owner, PLITextView textViewCtrl, IPLINode lastNode, int id)
        {
            m_Owner = owner;
            TextViewCtrl = textViewCtrl;
            LastNode = lastNode;
            ID = id;
        }

        public override AccessibleObject Parent => m_Owner;

        public override AccessibleRole Role => AccessibleRole.Row;

        protected PLITextView TextViewCtrl { get; }

        /// <summary>Refuses to answer for a line of an editor that is gone (disposed).</summary>
        protected void CheckForInvalidNode()
        {
            if (TextViewCtrl == null || TextViewCtrl.IsDisposed)
            {
                throw new System.ObjectDisposedException(nameof(PLITextView));
            }
        }

        /// <summary>The node that ends the line.</summary>
        public IPLINode LastNode { get; }

        public int ID { get; }

        /// <summary>The arguments the description key is followed by: the object's id.</summary>
        protected string DescriptionDetails => ID.ToString(System.Globalization.CultureInfo.InvariantCulture);

        protected virtual AbstractEditorContentAreaSegmentAccObj CreateContentAreaSegmentObject(AccessibleObject owner, PLITextView textViewCtrl, IPLINode node, int id)
        {
            return new AbstractEditorContentAreaSegmentAccObj(owner, textViewCtrl, node, id);
        }
    }
}
