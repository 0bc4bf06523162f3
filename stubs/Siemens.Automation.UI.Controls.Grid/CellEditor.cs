// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellEditor: edits one cell of a
// grid in a control it creates; the edited value is written back to the cell when the edit ends.
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class CellEditor
    {
        public CellEditor()
        {
        }

        public CellEditor(ServiceContainer serviceContainer)
        {
            ServiceContainer = serviceContainer;
        }

        protected ServiceContainer ServiceContainer { get; }

        public Cell AssociatedCell { get; set; }
        public Grid AssociatedGrid { get; set; }

        /// <summary>The value of the cell edited (the row's member, or the cell's adapter); null outside an edit.</summary>
        protected ObjectAttribute ObjectAttribute
        {
            get
            {
                CellContent content = AssociatedCell?.CellData?.Content;
                return content == null ? null : new ObjectAttribute(content.ReferringObject, content.MemberName) { PropertyAdapter = content.PropertyAdapter };
            }
        }

        /// <summary>The error (or warning) the cell being edited shows; null when there is none.</summary>
        public Siemens.Automation.Basics.DataBinding.IErrorInfo ErrorInfo { get; set; }

        /// <summary>Whether the editor's control shows its context menu.</summary>
        public bool DisplayContextMenu { get; set; } = true;

        /// <summary>The control of the edit in progress.</summary>
        public Control EditorControl => GetEditorControl();

        /// <summary>Starts an edit of the cell: creates the control and hooks it to the grid's handlers.</summary>
        public bool BeginEdit(InitializationEventArgs initializationArgs, IContext context)
        {
            if (CreateEditorControl() == null)
                return false;
            DoEdit(this, new CellEditEventArgs(EditModes.BeginEdit));
            return InitializeEditorControl(initializationArgs, context);
        }

        public virtual void OnEditTerminated()
        {
            object value = GetEditedValue();
            CellContent content = AssociatedCell?.CellData?.Content;
            if (content != null && value != null)
                new ObjectAttribute(content.ReferringObject, content.MemberName) { PropertyAdapter = content.PropertyAdapter }.WriteAttribute(value);
            DisposeAttachedSubControls();
        }

        protected virtual Control CreateEditorControl() => null;

        protected virtual Control GetEditorControl() => null;

        protected virtual object GetEditedValue() => GetEditorControl()?.Text;

        protected virtual bool InitializeEditorControl(InitializationEventArgs initializationArgs, IContext context) => GetEditorControl() != null;

        protected virtual void DoEdit(object sender, CellEditEventArgs e)
        {
        }

        protected virtual void ProcessKeyForSpecificEditor(object sender, KeyEventArgs args)
        {
        }

        protected virtual bool DisposeAttachedSubControls()
        {
            Control control = GetEditorControl();
            if (control != null && !control.IsDisposed)
                control.Dispose();
            return true;
        }
    }
}
