// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.UITypeEditorBase: a type editor that
// drops a control of its own down from the cell it edits and gives the control's value when it closes.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Siemens.Automation.Basics.DataBinding
{
    public abstract class UITypeEditorBase : UITypeEditor
    {
        /// <summary>The value the hosted control holds.</summary>
        protected abstract object Value { get; }

        /// <summary>The control to show for the value being edited.</summary>
        protected abstract Control HostedControl(object value);

        /// <summary>Releases what the last edit used.</summary>
        protected abstract void PerformCleanUp();

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.DropDown;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var editorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            m_EditorService = editorService;
            Control control = HostedControl(value);
            if (editorService == null || control == null)
                return value;
            try
            {
                editorService.DropDownControl(control);
                return Value;
            }
            finally
            {
                m_EditorService = null;
                PerformCleanUp();
            }
        }

        private IWindowsFormsEditorService m_EditorService;

        /// <summary>Closes the drop-down of the edit in progress (the hosted control's value is then taken).</summary>
        protected void CloseEditor(object sender, EventArgs e)
        {
            m_EditorService?.CloseDropDown();
        }

        /// <summary>Whether the editor can be opened.</summary>
        public virtual bool Enabled { get; set; } = true;

        /// <summary>Whether the drop-down shows an area to acknowledge the edit (OK/Cancel).</summary>
        protected virtual bool HasAcknowledgeArea => false;

        /// <summary>The control the drop-down hosts for the value; none by default.</summary>
        protected virtual Control HostedControl(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return null;
        }
    }
}
