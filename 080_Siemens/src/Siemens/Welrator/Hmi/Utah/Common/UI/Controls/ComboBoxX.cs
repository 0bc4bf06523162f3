/*
 * A combo box editor with automatic keystroke completion off, whose Items exposes Properties.Items
 * and whose Refresh copies EditValue into the view info before repainting.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    public class ComboBoxX : DevExpress.XtraEditors.ComboBoxEdit
    {
        public ComboBoxX() : base()
        {
            //ITC 692031 disable auto keystroke completion
            Properties.AutoComplete = false;
        }

        public new ComboBoxItemCollection Items
        {
            get
            {
                return this.Properties.Items;
            }
        }

        public override void Refresh()
        {
            this.ViewInfo.EditValue = this.EditValue;
            base.Refresh();
        }
    }

}
