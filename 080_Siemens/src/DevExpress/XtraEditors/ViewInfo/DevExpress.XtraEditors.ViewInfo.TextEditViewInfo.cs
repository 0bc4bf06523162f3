/*
 * Extends the base view info with the inner text rectangle of a text editor and the display-text
 * rules for it. Calc derives EditRect from the bounds through the border style and computes the
 * focus rectangle from it. SetDisplayText replaces each character with the password character when
 * one is set, and otherwise applies the configured casing. Assign and Compare carry EditRect and
 * IsTextBoxActive along; Compare adds the old and new edit rectangles to the update region when
 * they, the display text or IsTextBoxActive differ.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.ViewInfo {
    /// <summary>
    /// Summary description for TextEditViewInfo.
    /// </summary>
    public class TextEditViewInfo : BaseEditViewInfo {

        #region Fields
        /// <summary>
        /// TextEditor`s bounds (inner Edit rect).
        /// </summary>
        public Rectangle EditRect;

        public override string ToString() {
            return base.ToString()+" EditRect: "+ EditRect.ToString();
        }
        public bool IsTextBoxActive;
        #endregion
        #region Utils

        protected override void SetDisplayText() {
            base.SetDisplayText();
            // A non-zero password character masks the text with one copy per character, so a
            // five-letter word becomes five masking characters. Casing is not applied in that
            // case.
            if(((PersistentTextEdit)this.Persistent).PasswordChar != '\0') {
                this.displayText = new String(((PersistentTextEdit)this.Persistent).PasswordChar, displayText.Length);
            }
            else {
            // Normal casing leaves the text as the base set it; ToUpper and ToLower use the
            // current culture.
            switch(((PersistentTextEdit)this.Persistent).CharacterCasing) {
                case CharacterCasing.Upper:
                    this.displayText = displayText.ToUpper();
                    break;
                case CharacterCasing.Lower:
                    this.displayText = displayText.ToLower();
                    break;
            } // switch
        }
        }

        public TextEditViewInfo(PersistentBaseEdit persist)
            : base(persist) {

            EditRect = Rectangle.Empty;
            this.IsTextBoxActive = false;
        }
        #endregion
        public override void Calc(MouseButtons buttons, Point mousePosition, Rectangle bounds) {
            base.Calc(buttons, mousePosition, bounds);
            // EditRect comes from the given bounds and the border indent, and the focus rectangle
            // is computed from it, so both follow the latest Calc.
            EditRect = this.Persistent.BorderStyleTranslated.TransformRectangle(bounds, this.BorderIndent);
            CalcFocusRect(this.EditRect);            
        }

        public override ObjectType HitTestInfo(int x, int y) {
            // Points inside the text area report Editor before the base's own hit testing is
            // tried.
            if(EditRect.Contains(x, y)) return ObjectType.Editor;
            else
            return base.HitTestInfo(x, y);
        }
        public override void Assign(BaseEditViewInfo viewInfo) {
            base.Assign(viewInfo);
            if(viewInfo is TextEditViewInfo) {
                EditRect = (viewInfo as TextEditViewInfo).EditRect;
                this.IsTextBoxActive = (viewInfo as TextEditViewInfo).IsTextBoxActive;
            }
        }

        public override bool Compare(BaseEditViewInfo viewInfo) {
            bool retValue = base.Compare(viewInfo);
            TextEditViewInfo vinfo = viewInfo as TextEditViewInfo;
            if(vinfo != null) {
                if(EditRect != vinfo.EditRect ||
                    DisplayText != vinfo.DisplayText ||
                    IsTextBoxActive != vinfo.IsTextBoxActive) {
                    // Both the other view info's edit rectangle and this one's are added, so the
                    // old and new text areas are both repainted.
                    if(this.UpdateRegion != null) {
                        this.UpdateRegion.Union(vinfo.EditRect);
                        this.UpdateRegion.Union(this.EditRect);
                    }
                    retValue = false;
                }
            }
            return retValue;
        }

    } // class

} // namespace
