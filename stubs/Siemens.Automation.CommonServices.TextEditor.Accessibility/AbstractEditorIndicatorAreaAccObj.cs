// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Accessibility class
// AbstractEditorIndicatorAreaAccObj: the accessible object of an indicator area (of the named type) of a text
// editor; the derived editor creates the objects of its segments.
using System.Windows.Forms;

namespace Siemens.Automation.CommonServices.TextEditor.Accessibility
{
    public class AbstractEditorIndicatorAreaAccObj : AccessibleObject
    {
        private readonly AccessibleObject m_Owner;

        public AbstractEditorIndicatorAreaAccObj(AccessibleObject owner, PLITextView textViewCtrl, string areaTypeName, int id)
        {
            m_Owner = owner;
            TextViewCtrl = textViewCtrl;
            AreaTypeName = areaTypeName;
            ID = id;
        }

        public override AccessibleObject Parent => m_Owner;

        public override AccessibleRole Role => AccessibleRole.Grouping;

        protected PLITextView TextViewCtrl { get; }

        public string AreaTypeName { get; }

        public int ID { get; }

        protected virtual AbstractEditorIndicatorAreaSegmentAccObj CreateIndicatorAreaSegmentObject(AccessibleObject owner, PLITextView textViewCtrl, IPLINode node, int id)
        {
            return new AbstractEditorIndicatorAreaSegmentAccObj(owner, textViewCtrl, node, id);
        }
    }
}
