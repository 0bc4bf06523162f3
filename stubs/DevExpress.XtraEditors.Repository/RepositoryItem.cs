// Stands in for the DevExpress control library (no registry serves it): the settings of an editor, kept
// apart from the control so that they can be shared (e.g. by a grid column or a bar edit item).
using System;
using System.ComponentModel;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        private int initCount;

        public event EventHandler EditValueChanged;

        public bool ReadOnly { get; set; }

        // The look of the editor, and whether its height follows its font.
        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();

        public bool AutoHeight { get; set; } = true;

        // The item's name in its repository.
        public string Id { get; set; }

        // The name of the editor the item is for.
        public string Type
        {
            get { return EditorTypeName; }
        }

        // How many editors use these settings; an item still in use is not removed from the repository.
        public int Links { get; set; }

        // The settings shown in a designer's property grid: the item itself.
        public object Properties
        {
            get { return this; }
        }

        public BorderStyles BorderStyle { get; set; }

        // The name of the editor these settings belong to.
        public virtual string EditorTypeName
        {
            get { return "BaseEdit"; }
        }

        public bool IsLoading
        {
            get { return initCount > 0; }
        }

        public void BeginInit()
        {
            initCount++;
        }

        public void EndInit()
        {
            if (initCount > 0)
            {
                initCount--;
            }
        }

        // A new item of the same kind, with these settings.
        public virtual RepositoryItem CreateRepositoryItem()
        {
            RepositoryItem item = (RepositoryItem)Activator.CreateInstance(GetType());
            item.Assign(this);
            return item;
        }

        public virtual void Assign(RepositoryItem item)
        {
            ReadOnly = item.ReadOnly;
            BorderStyle = item.BorderStyle;
        }

        public void RaiseEditValueChanged(EventArgs e)
        {
            EditValueChanged?.Invoke(this, e);
        }
    }
}
