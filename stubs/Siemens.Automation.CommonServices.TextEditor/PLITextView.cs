// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLITextView, as the PLC languages name it: the control that shows a PL tree as text; the PLC languages' text editor derives from it.
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLITextView : Control, IPLITextView
    {
        private object m_WorkedOnObject;

        /// <summary>The size the content needs.</summary>
        public virtual Size ContentSize => CalculateWantedSize();

        /// <summary>The object the view works on.</summary>
        public virtual object WorkedOnObject
        {
            get { return m_WorkedOnObject; }
            set { m_WorkedOnObject = value; }
        }

        /// <summary>Prepares the view after its content was set.</summary>
        public virtual void InitView()
        {
            Invalidate();
        }

        /// <summary>Called with the data put on the clipboard by a copy.</summary>
        public virtual void ClipboardCopyHook(IDataObject dataObject)
        {
        }

        /// <summary>The size the view wants: its client area.</summary>
        protected virtual Size CalculateWantedSize()
        {
            return ClientSize;
        }

        /// <summary>Adds formats of its own to the data a copy puts on the clipboard.</summary>
        protected virtual void ExtendClipboardDataObject(ref IDataObject dataObject)
        {
        }
    }
}
