/*
 * Base for the language palette header renderers. It holds the header control and the owning
 * palette renderer for subclasses, carries the bitmap-drawing flag, and computes the caption text
 * colour.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls {
    using System.Drawing;

    using Siemens.Automation.UI.Controls;
    
    internal abstract class LanguagePaletteRendererBase : PaletteRenderBase {
        #region Fields
        private Color m_TitleColor;
        #endregion

        public bool FlagDrawIntoBitmap { get; set; }

        #region Construction and Destruction
        internal LanguagePaletteRendererBase(IPaletteHeaderRenderer control, IPaletteRenderer parent) {
            this.BaseCtrl = control;
            this.BaseParent = parent;
        }
        #endregion

        #region Protected Functions
        protected Color GetTitleColor() {
            this.m_TitleColor = this.BaseParent.Theme.Color.PaletteTitle;
            // The hover colour is used only when the mouse is in the arrow, the palette is
            // collapsible and the header hot spot is set. It is the theme colour or the control's
            // HoverColor, as UseThemeForeColor selects.
            if (this.BaseCtrl.MouseInArrow && this.BaseParent.Collapsible && (this.BaseCtrl.HeaderHotSpot)) {
                this.m_TitleColor = this.BaseParent.PropertyHint.UseThemeForeColor ? this.BaseParent.Theme.Color.PaletteTitleOver : this.BaseCtrl.HoverColor;
            }
            return this.m_TitleColor;
        }
        #endregion

    }
}
