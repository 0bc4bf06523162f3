// Stands in for the DevExpress control library (no registry serves it): the settings of an editor with a
// drop-down.
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public ShowDropDown ShowDropDown { get; set; }
    }
}
