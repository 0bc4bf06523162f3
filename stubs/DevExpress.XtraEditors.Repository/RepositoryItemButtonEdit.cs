// Stands in for the DevExpress control library (no registry serves it): the settings of a text editor with
// buttons.
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public override string EditorTypeName
        {
            get { return "ButtonEdit"; }
        }

        public BorderStyles ButtonsStyle { get; set; }

        public Buttons Buttons { get; } = new Buttons();

        // The settings, as a button editor's.
        public new RepositoryItemButtonEdit Properties
        {
            get { return this; }
        }
    }
}
