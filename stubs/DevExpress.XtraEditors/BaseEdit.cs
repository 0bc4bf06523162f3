// Stands in for the DevExpress control library (no registry serves it): the base of the editors: a control
// that holds an edit value and the editor settings (its properties object).
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.ViewInfo;
namespace DevExpress.XtraEditors
{
    public class BaseEdit : Control
    {
        private PersistentBaseEdit properties;
        protected object editValue;

        // The keys the editor uses itself rather than leaving to the form, by key.
        protected System.Collections.Hashtable neededKeys = new System.Collections.Hashtable();

        // Set where the mouse's presses reach the editor instead of its inner box, which then gets them
        // passed on; noMouseCapture is set while a press is passed on from the inner box.
        protected bool defectiveMouse;
        protected bool noMouseCapture;

        // The clicks counted toward a double click; the number of open BeginInit calls.
        protected int mouseClicks;
        protected int beginInitCount;

        // Whether the text was changed since the value was last taken from it.
        protected bool IsModified { get; set; }

        public bool IsFocused
        {
            get { return ContainsFocus; }
        }

        public void BeginInit()
        {
            beginInitCount++;
            BeginInitCore();
        }

        public void EndInit()
        {
            if (beginInitCount == 0) return;
            beginInitCount--;
            if (beginInitCount == 0) EndInitCore();
        }

        public void RefreshViewInfo()
        {
            RefreshViewInfo(true);
        }

        // The look the editor shares with others, and the look-and-feel it follows.
        public DevExpress.Utils.IStyleController StyleController { get; set; }

        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel(DevExpress.LookAndFeel.UserLookAndFeel.Default);

        // The border of the editor, as its settings hold it.
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle
        {
            get { return Properties == null ? default(DevExpress.XtraEditors.Controls.BorderStyles) : Properties.BorderStyle; }
            set { if (Properties != null) Properties.BorderStyle = value; }
        }

        // The binding manager of the editor's first data binding, or null.
        protected BindingManagerBase BindingManager
        {
            get { return DataBindings.Count > 0 ? DataBindings[0].BindingManagerBase : null; }
        }

        public BaseEdit() : this(null)
        {
        }

        public BaseEdit(PersistentBaseEdit properties)
        {
            if (properties == null)
            {
                CreateProperties();
            }
            else
            {
                PropertiesCore = properties;
            }
            InitializeComponent();
            SetupDefaultProperties();
        }

        public event EventHandler EditValueChanged;

        // The settings of the editor; the derived editors narrow the type.
        public PersistentBaseEdit Properties
        {
            get { return properties; }
            set { PropertiesCore = value; }
        }

        protected PersistentBaseEdit PropertiesCore
        {
            get { return properties; }
            set
            {
                if (properties != null) properties.Changed -= OnPropertiesChanged;
                properties = value;
                viewInfo = properties == null ? null : properties.CreateViewInfo();
                if (properties != null) properties.Changed += OnPropertiesChanged;
            }
        }

        // The layout and state the editor is drawn from, made by its settings.
        protected BaseEditViewInfo viewInfo;

        public BaseEditViewInfo ViewInfo
        {
            get { return viewInfo; }
        }

        private void OnPropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            PropertiesChanged(sender, e);
        }

        // A change to the settings redraws the editor.
        protected virtual void PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            RefreshViewInfo(true);
        }

        public virtual void RefreshViewInfo(bool invalidate)
        {
            if (viewInfo != null) SetupViewInfo();
            if (invalidate) Invalidate();
        }

        public object EditValue
        {
            get { return EditValueCore; }
            set { EditValueCore = value; }
        }

        public virtual object EditValueCore
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value))
                {
                    return;
                }
                ChangingEventArgs changing = new ChangingEventArgs(value);
                OnValueChanging(changing);
                if (changing.Cancel)
                {
                    return;
                }
                editValue = changing.NewValue;
                OnValueChanged();
            }
        }

        public InplaceType InplaceType { get; set; }

        public virtual bool IsNeedFocus
        {
            get { return true; }
        }

        protected virtual void CreateProperties()
        {
            PropertiesCore = new PersistentBaseEdit();
        }

        protected virtual void InitializeComponent()
        {
        }

        protected virtual void SetupDefaultProperties()
        {
        }

        protected virtual void SetupViewInfo()
        {
        }

        protected virtual void SyncEditValueToViewInfo()
        {
        }

        // A handler can refuse the new value (Cancel) or replace it (NewValue).
        protected virtual void OnValueChanging(ChangingEventArgs e)
        {
        }

        protected virtual void OnValueChanged()
        {
            SyncEditValueToViewInfo();
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        // The text form of the value back to a value; the derived editors parse their own types.
        protected virtual object ConvertDisplayTextToEditValue(string text)
        {
            return text;
        }

        protected virtual bool CheckResize()
        {
            return false;
        }

        protected virtual void BeginInitCore()
        {
        }

        protected virtual void EndInitCore()
        {
        }

        // Whether the editor itself uses the key rather than the form.
        public virtual bool IsNeededKey(KeyEventArgs e)
        {
            return neededKeys.ContainsKey(e.KeyCode);
        }

        public virtual void SendKey(KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        public virtual void SelectAll()
        {
        }

        public virtual void Reset()
        {
            EditValue = null;
        }

        // The value as the settings format it for display.
        public virtual string GetDisplayText()
        {
            if (Properties == null) return editValue == null ? "" : editValue.ToString();
            return Properties.GetDisplayText(EditValue, Properties.Format, Properties.CustomFormat, Properties.FormatString);
        }

        protected void RaiseValueChanging(ChangingEventArgs e)
        {
            OnValueChanging(e);
        }

        protected void RaiseValueChanged()
        {
            OnValueChanged();
        }
    }
}
