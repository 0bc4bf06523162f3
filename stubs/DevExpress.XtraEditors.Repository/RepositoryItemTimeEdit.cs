// Stands in for the DevExpress control library (no registry serves it): the settings of a time editor.
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
        public override string EditorTypeName
        {
            get { return "TimeEdit"; }
        }

        public ShowDropDown ShowDropDown { get; set; }

        public TimeEditStyle TimeEditStyle { get; set; }

        public string EditMask
        {
            get { return Mask.EditMask; }
            set { Mask.EditMask = value; }
        }

        public bool UseMaskAsDisplayFormat
        {
            get { return Mask.UseMaskAsDisplayFormat; }
            set { Mask.UseMaskAsDisplayFormat = value; }
        }
    }
}
