/*
 * A property-grid editor that hosts a control supplied from outside and reports that control's
 * text as the edited value, with no drop-down or dialog edit style.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
    internal class TopoPortTypeEditor : UITypeEditorBase
    {
        private Control m_Control;

        protected override object Value
        {
            get
            {
                return m_Control?.Text;
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }

        /// <summary>
        /// A null argument is ignored, so any control set earlier is kept. Until a control is set,
        /// Value and HostedControl return null.
        /// </summary>
        public void SetControl(Control value)
        {
            if (value == null)
                return;

            m_Control = value;
        }

        protected override void PerformCleanUp()
        {
        }

        protected override Control HostedControl(object value)
        {
            return m_Control;
        }
    }
}
