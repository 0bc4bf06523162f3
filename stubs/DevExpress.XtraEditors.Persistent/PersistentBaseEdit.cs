// Stands in for the DevExpress control library (no registry serves it): the settings of an editor, kept
// apart from the control so that they can be stored and shared.
using System;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentBaseEdit
    {
        private bool enabled = true;

        public bool ReadOnly { get; set; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value) return;
                enabled = value;
                OnChanged("Enabled");
            }
        }

        // Raised with the name of each setting that changes; the editor redraws from it.
        public event PropertiesChangedEventHandler Changed;

        protected virtual void OnChanged(string name)
        {
            PropertiesChangedEventHandler handler = Changed;
            if (handler != null) handler(this, new PropertiesChangedEventArgs(this, name));
        }

        // The layout and state an editor with these settings is drawn from.
        public virtual DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo(this);
        }
    }
}
