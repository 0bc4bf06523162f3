// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Accessibility class AbstractEditorAccObj:
// the accessible object of a text editor control; its children are the objects of the editor's areas (indicator,
// info details, info and content area), which the derived editor creates.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Siemens.Automation.CommonServices.TextEditor.Accessibility
{
    public class AbstractEditorAccObj : AccessibleObject
    {
        private List<AccessibleObject> m_Children;

        public AbstractEditorAccObj(PLITextView textViewCtrl, object logic)
        {
            Owner = textViewCtrl;
            Logic = logic;
        }

        /// <summary>The editor control this object stands for.</summary>
        public PLITextView Owner { get; }

        /// <summary>The editor control this object stands for, as the derived editors name it.</summary>
        protected PLITextView TextEditor => Owner;

        protected object Logic { get; }

        /// <summary>Refuses to answer for an editor that is gone (disposed).</summary>
        protected void CheckForInvalidUIElement()
        {
            if (Owner == null || Owner.IsDisposed)
            {
                throw new System.ObjectDisposedException(nameof(PLITextView));
            }
        }

        public override AccessibleRole Role => AccessibleRole.Client;

        /// <summary>Offscreen where the object's bounds lie outside the editor control's visible part; none otherwise.</summary>
        public static AccessibleStates GetOffscreenState(Siemens.Automation.UI.Controls.WindowlessFramework.UIElement textViewCtrl, AccessibleObject accessibleObject)
        {
            if (textViewCtrl == null || accessibleObject == null)
            {
                return AccessibleStates.None;
            }
            System.Drawing.Rectangle visible = textViewCtrl.RectangleToScreen(textViewCtrl.ClientRectangle);
            return visible.IntersectsWith(accessibleObject.Bounds) ? AccessibleStates.None : AccessibleStates.Offscreen;
        }

        public override System.Drawing.Rectangle Bounds => Owner.RectangleToScreen(Owner.ClientRectangle);

        public override int GetChildCount() => Children.Count;

        public override AccessibleObject GetChild(int index) =>
            index >= 0 && index < Children.Count ? Children[index] : null;

        private List<AccessibleObject> Children
        {
            get
            {
                if (m_Children == null)
                {
                    m_Children = new List<AccessibleObject>();
                    CreateIndicatorAreaObjects(m_Children, this, Owner);
                    CreateInfoDetailsAreaObjects(m_Children, this, Owner);
                    CreateInfoAreaObjects(m_Children, this, Owner);
                    CreateContentAreaObject(m_Children, this, Owner);
                }
                return m_Children;
            }
        }

        protected virtual void CreateIndicatorAreaObjects(IList<AccessibleObject> childList, AccessibleObject owner, PLITextView textViewCtrl)
        {
        }

        protected virtual void CreateInfoDetailsAreaObjects(IList<AccessibleObject> childList, AccessibleObject owner, PLITextView textViewCtrl)
        {
        }

        protected virtual void CreateInfoAreaObjects(IList<AccessibleObject> childList, AccessibleObject owner, PLITextView textViewCtrl)
        {
        }

        protected virtual void CreateContentAreaObject(IList<AccessibleObject> childList, AccessibleObject owner, PLITextView textViewCtrl)
        {
        }
    }
}
