// Stands in for the host framework's Siemens.Automation.UI.Controls.ScrollBarSupport class ControlAccessibleObjectWithSystemScrollBars, as the PLC languages name it:
// the accessible object of a control that scrolls with the system scroll bars; it shows the control's own accessible object
// (its role, name, value and children).
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.ScrollBarSupport
{
    public class ControlAccessibleObjectWithSystemScrollBars : Control.ControlAccessibleObject
    {
        private readonly AccessibleObject m_ClientAccessibleObject;

        public ControlAccessibleObjectWithSystemScrollBars(Control owner, AccessibleObject clientAccessibleObject)
            : base(owner)
        {
            m_ClientAccessibleObject = clientAccessibleObject;
        }

        public override AccessibleRole Role => m_ClientAccessibleObject.Role;

        public override string Name
        {
            get { return m_ClientAccessibleObject.Name; }
            set { m_ClientAccessibleObject.Name = value; }
        }

        public override string Value
        {
            get { return m_ClientAccessibleObject.Value; }
            set { m_ClientAccessibleObject.Value = value; }
        }

        public override int GetChildCount() => m_ClientAccessibleObject.GetChildCount();

        public override AccessibleObject GetChild(int index) => m_ClientAccessibleObject.GetChild(index);
    }
}
