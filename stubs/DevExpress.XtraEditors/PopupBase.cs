// Stands in for the DevExpress control library (no registry serves it): an editor with a drop-down: its
// button opens a popup form under the editor, made on first use by the kind of editor; the popup closes
// with or without taking its value.
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.Popup;
namespace DevExpress.XtraEditors
{
    public class PopupBase : ButtonEdit
    {
        public PopupBase() : this(null)
        {
        }

        public PopupBase(PersistentPopupBase properties) : base(properties)
        {
        }

        public new PersistentPopupBase Properties
        {
            get { return base.Properties as PersistentPopupBase; }
            set { base.Properties = value; }
        }

        // Whether the popup keeps the size the user gave it the next time it opens.
        protected bool savePopupSize;

        // The open popup form, or null before the popup is first shown.
        protected PopupBaseForm Popup { get; set; }

        public bool IsPopupOpen
        {
            get { return Popup != null && Popup.IsVisible; }
        }

        protected virtual bool CanPopupOpen
        {
            get { return Properties != null && Properties.Enabled && !Properties.ReadOnly; }
        }

        protected override void CreateProperties()
        {
            PropertiesCore = new PersistentPopupBase();
        }

        protected virtual void CreatePopup()
        {
        }

        // Makes the popup ready to show; returns whether there is one.
        protected virtual bool ProducePopup()
        {
            if (Popup == null) CreatePopup();
            return Popup != null;
        }

        // The popup is at least as wide as the editor.
        protected virtual void ResizePopup()
        {
            if (Popup != null && Popup.Width < Width) Popup.Width = Width;
        }

        // While the popup is open the editor keeps Escape (to close it) from the form.
        protected virtual void AddNeededKeys()
        {
            neededKeys[Keys.Escape] = Keys.Escape;
        }

        protected virtual void RemoveNeededKeys()
        {
            neededKeys.Remove(Keys.Escape);
        }

        internal void RaisePopupCloseUp(CloseUpEventArgs e)
        {
            OnPopupCloseUp(Popup, e);
        }

        protected virtual void OnPopupCloseUp(object sender, CloseUpEventArgs e)
        {
            RemoveNeededKeys();
        }

        public void ShowPopup()
        {
            SwitchPopupActivity(true);
        }

        public void ClosePopup()
        {
            SwitchPopupActivity(false);
        }

        protected void SwitchPopupActivity(bool mode)
        {
            if (SwitchPopupActivityCore(mode)) RefreshViewInfo(true);
        }

        // Opens (true) or closes (false) the popup; returns whether it changed.
        protected virtual bool SwitchPopupActivityCore(bool mode)
        {
            if (mode)
            {
                if (IsPopupOpen || !CanPopupOpen || !ProducePopup()) return false;
                ResizePopup();
                AddNeededKeys();
                Popup.ShowPopup();
                return true;
            }
            if (!IsPopupOpen) return false;
            Popup.ClosePopup(true);
            return true;
        }

        // The drop-down button opens the popup, or closes it when open.
        protected override void RaiseButtonPressed(int buttonIndex, int x, int y)
        {
            base.RaiseButtonPressed(buttonIndex, x, y);
            SwitchPopupActivity(!IsPopupOpen);
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            base.OnLostFocus(e);
            if (IsPopupOpen && !Popup.ContainsFocus) ClosePopup();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Popup != null)
            {
                Popup.Dispose();
                Popup = null;
            }
            base.Dispose(disposing);
        }
    }
}
