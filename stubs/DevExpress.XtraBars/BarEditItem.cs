// Stands in for the DevExpress control library (no registry serves it): a bar item that shows an in-place
// editor, made from its repository item.
using System;
using DevExpress.XtraEditors.Repository;
namespace DevExpress.XtraBars
{
    public class BarEditItem : BarItem
    {
        private object editValue;

        public BarEditItem()
        {
        }

        public BarEditItem(BarManager manager, RepositoryItem edit) : base(manager)
        {
            Edit = edit;
        }

        public event EventHandler EditValueChanged;

        // Raised after the in-place editor of a link is hidden; the stand-in shows no editor.
        public event ItemClickEventHandler HiddenEditor;

        // The least height of the editor in its bar; 0: the editor's own.
        public int EditHeight { get; set; }

        // The settings of the editor the links show.
        public RepositoryItem Edit { get; set; }

        public int EditWidth { get; set; } = 100;

        public virtual object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value))
                {
                    return;
                }
                editValue = value;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
