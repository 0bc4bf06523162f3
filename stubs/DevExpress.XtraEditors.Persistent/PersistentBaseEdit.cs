// Stands in for the DevExpress control library (no registry serves it): the settings of an editor, kept
// apart from the control so that they can be stored and shared.
using System;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.Persistent
{
    public class PersistentBaseEdit : System.ComponentModel.ISupportInitialize
    {
        private bool enabled = true;

        // The designer code brackets its settings with these: each setting takes effect as it is set, nothing
        // waits for the end.
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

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

        private BorderStyles borderStyle = BorderStyles.Default;

        public BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                if (borderStyle == value) return;
                borderStyle = value;
                OnChanged("BorderStyle");
            }
        }

        // The border actually drawn: Default stands for the flat border of the editors.
        public Borders BorderStyleTranslated
        {
            get { return new Borders(BorderStyle == BorderStyles.Default ? BorderStyles.Flat : BorderStyle); }
        }

        // The colours of the editor's area, enabled and disabled, and of its disabled text.
        public System.Drawing.Color LayerColor { get; set; } = System.Drawing.SystemColors.Window;

        public System.Drawing.Color DisabledBackColor { get; set; } = System.Drawing.SystemColors.Control;

        public System.Drawing.Color DisabledForeColor { get; set; } = System.Drawing.SystemColors.GrayText;

        // The look of the editor's text (font, colours, alignment).
        public DevExpress.Utils.ViewStyle Style { get; set; } = new DevExpress.Utils.ViewStyle();

        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();

        public bool AllowFocused { get; set; } = true;

        // Whether the editor's height follows its font.
        public bool AutoHeight { get; set; } = true;

        // How the value is turned into the text shown.
        public IFormatProvider Format { get; set; }

        public IFormatProvider CustomFormat { get; set; }

        public string FormatString { get; set; } = "";

        public virtual string GetDisplayText(object editValue, IFormatProvider format, IFormatProvider customFormat, string formatString)
        {
            if (editValue == null || editValue is DBNull) return "";
            IFormattable formattable = editValue as IFormattable;
            if (formattable != null && !string.IsNullOrEmpty(formatString)) return formattable.ToString(formatString, customFormat ?? format);
            return Convert.ToString(editValue, format);
        }

        // Raised with the name of each setting that changes; the editor redraws from it.
        public event PropertiesChangedEventHandler Changed;

        private MessageCenter messageCenter;

        // Where editors and settings tell of a change; its messages reach Changed.
        public MessageCenter MessageCenter
        {
            get
            {
                if (messageCenter == null)
                {
                    messageCenter = new MessageCenter();
                    messageCenter.Changed += (sender, e) => Changed?.Invoke(sender, e);
                }
                return messageCenter;
            }
        }

        protected virtual void OnChanged(string name)
        {
            PropertiesChangedEventHandler handler = Changed;
            if (handler != null) handler(this, new PropertiesChangedEventArgs(this, name));
        }

        // Whether the editor follows the system's visual style (Default: when the application uses one).
        public DevExpress.Utils.XPThemeSupport XPThemeSupport { get; set; } = DevExpress.Utils.XPThemeSupport.Default;

        public PaintUsingXPTheme RaiseQueryXPThemeSupport()
        {
            switch (XPThemeSupport)
            {
                case DevExpress.Utils.XPThemeSupport.Enabled: return PaintUsingXPTheme.Allow;
                case DevExpress.Utils.XPThemeSupport.Disabled: return PaintUsingXPTheme.Deny;
                default: return System.Windows.Forms.Application.RenderWithVisualStyles ? PaintUsingXPTheme.Allow : PaintUsingXPTheme.Deny;
            }
        }

        // A repository item with these settings, for an editor that is shown elsewhere (e.g. in a bar).
        public virtual DevExpress.XtraEditors.Repository.RepositoryItem CreateRepositoryItem()
        {
            DevExpress.XtraEditors.Repository.RepositoryItem item = new DevExpress.XtraEditors.Repository.RepositoryItem();
            item.ReadOnly = ReadOnly;
            item.BorderStyle = BorderStyle;
            return item;
        }

        // The sides of the editor whose edges are drawn.
        public DevExpress.XtraPrinting.BorderSide BorderSides { get; set; } = DevExpress.XtraPrinting.BorderSide.All;

        // The layout and state an editor with these settings is drawn from.
        public virtual DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo()
        {
            return new DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo(this);
        }
    }
}
