/*
 * Extends the text editor view info with a row of editor buttons. Calc copies the persistent
 * buttons, lays left buttons out from the edit area's left edge and right buttons packed against
 * its right edge, and then shrinks EditRect to the gap between them. Next to the innermost button
 * on each side it can add a 1 px indent strip, and it marks the button under the mouse as hot or
 * pressed. Compare adds the bounds of buttons whose pressed, active or appearance state changed to
 * the shared UpdateRegion. Assign copies the button array one clone at a time.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Persistent;


namespace DevExpress.XtraEditors.ViewInfo {
	using System.Windows.Forms;

	public class ButtonEditViewInfo: TextEditViewInfo {
		/// <summary>
		/// One-pixel strips beside the innermost left and right buttons. Calc leaves them empty
		/// when they are not needed or fall outside Bounds.
		/// </summary>
		public Rectangle LeftIndent, RightIndent;
		/// <summary>
		/// Both indexes hold a button's position in the persistent list, or -1 when no button is
		/// pressed or hot.
		/// </summary>
		public int PressedButtonIndex;
		public int ActiveButtonIndex;
		public bool ShowButtons;
		/// <summary>
		/// Sized to the persistent button count, but only buttons lying inside Bounds are stored,
		/// packed from slot 0, so later slots can be null.
		/// </summary>
		public EditorButton [] Buttons;
		protected int buttonsWidth;

		/// <summary>
		/// The base constructor sets DetailLevel to Full, which runs DetailLevelChanged here.
		/// Switching to Minimum afterwards leaves ShowButtons false.
		/// </summary>
		public ButtonEditViewInfo(PersistentBaseEdit persist) : base (persist) {
			PressedButtonIndex = -1;
			ActiveButtonIndex = -1;
			Buttons = null;
			ShowButtons = false;
			DetailLevel = DetailLevel.Minimum;
		}
		/// <summary>
		/// Levels other than Minimum and Full leave ShowButtons as it is.
		/// </summary>
		protected override void DetailLevelChanged() {
			switch(DetailLevel) {
				case DetailLevel.Minimum: ShowButtons = false; break;
				case DetailLevel.Full:  ShowButtons = true; break;
			}
		}
		protected bool HasButtons { 
			get {
				return Buttons != null && Buttons.Length > 0 && Buttons[0] != null;
			}
		}
		/// <summary>
		/// Runs Calc on a 200x50 area when nothing has been calculated, so the Buttons array exists
		/// to be measured.
		/// </summary>
		protected override Size CalcBestFitCore(Graphics g) {
			if (!calculated) Calc(MouseButtons.None, Point.Empty, new Rectangle(0, 0, 200, 50));
			Size size = base.CalcBestFitCore(g);
			if(HasButtons) {
				bool left = false, right = false;
				Size bs = Size.Empty;
				for(int i = 0;Buttons != null && i < Buttons.Length; i ++) {
					if(Buttons[i] != null) {
						bs = Buttons[i].CalcMinSize();
						size.Height = Math.Max(size.Height, bs.Height);
						size.Width += Buttons[i].Bounds.Width;
						if(Buttons[i].IsLeft) left = true; else right = true;
					}
				}
				// One extra pixel for each side that has buttons. For example, text 54 px wide
				// with two right buttons of 17 px each gives 54 + 34 + 1 = 89.
				size.Width += (left ? 1 : 0) + (right ? 1 : 0);
			}
			return size;
		}
		public override string ToString() {
			return base.ToString() + " PressedButtonIndex: " + this.PressedButtonIndex.ToString() + " ActiveButtonIndex: " + this.ActiveButtonIndex.ToString();
		}
		private int manualPressedButton = -1;
		public virtual int ManualPressedButton {
			get { return manualPressedButton; }
			set { manualPressedButton = value; }
		}
		/// <summary>
		/// Tests the edit area before the buttons. A button hit returns its slot in Buttons cast to
		/// ObjectType.
		/// </summary>
		public override ObjectType HitTestInfo(int x, int y) {
			if(!Bounds.Contains(x, y))	return ObjectType.None;
			if(EditRect.Contains(x, y)) {
				return ObjectType.Editor;
			}
			if(Buttons != null) {
				for(int i = 0; i < Buttons.Length; i ++) {
					if(Buttons[i] != null) {
						if(Buttons[i].Bounds.Contains(x, y)) return (ObjectType)i;
					}
				}
			}
			return ObjectType.None;
		}
		protected virtual int GetButtonsNumber() {
			return ((PersistentButtonEdit)Persistent).Buttons.Count;
		}
		/// <summary>
		/// Needs Persistent to be a PersistentButtonEdit: GetButtonsNumber casts it, and the loops
		/// read persist.Buttons.
		/// </summary>
		public override void Calc(MouseButtons pressedButtons, Point mousePosition, Rectangle bounds) {
			PersistentButtonEdit persist = Persistent as PersistentButtonEdit;
			base.Calc(pressedButtons, mousePosition, bounds);
			ActiveButtonIndex = -1;
			PressedButtonIndex = -1;
			EditorButton button = null;
			int i, prevR, PrevL, j;
			bool leftMaxIndent = false, rightMaxIndent = false;
			LeftIndent = Rectangle.Empty;
			RightIndent = Rectangle.Empty;
			// Both passes work inside the EditRect computed by the base Calc.
			if(ShowButtons && GetButtonsNumber() > 0) {
				int leftEdge = prevR = EditRect.Left; 
				int rightEdge = PrevL = EditRect.Right;
				Buttons = new EditorButton[GetButtonsNumber()];
				// This first pass only totals widths: PrevL ends at EditRect.Right minus the
				// widths of all right-side buttons.
				for(i = 0; i < persist.Buttons.Count; i ++) {
					button = persist.Buttons[i].Clone();
					button.UseXPPaint = UseXPPaint;
					if(button.IsLeft) {
						prevR += button.Bounds.Width;
					} else {
						PrevL -= button.Bounds.Width;
					}
				}
				// Only prevR is reset, so right buttons are placed left to right starting from
				// PrevL. For example, with EditRect.Right at 100 and right buttons 17 and 20 wide,
				// they occupy 63–80 and 80–100.
				prevR = EditRect.Left; j = 0; i = 0;
				for(i = 0; i < persist.Buttons.Count; i ++) {
					button = persist.Buttons[i].Clone();
					button.UseXPPaint = UseXPPaint;
					button.BeginUpdates();
					// Each button takes the full height of the edit area and is placed in
					// persistent-list order.
					button.Bounds = new Rectangle(button.IsLeft ? prevR : PrevL, EditRect.Y, button.Bounds.Width, EditRect.Height);
					button.Enabled = persist.Enabled & button.Enabled;
					if(button.IsLeft) {
						prevR += button.Bounds.Width	;						
					} else {
						PrevL += button.Bounds.Width	;
					}
					// Buttons that do not fit inside Bounds are not stored and do not move the
					// edges of the edit area.
					if(Bounds.Contains(button.Bounds)) {
						j = AddButton(button, mousePosition, pressedButtons, i, j);
						if(button.IsLeft) {
							// leftEdge follows the right side of the rightmost left button. The
							// indent strip is wanted only when that button is not expanded.
							if(button.Bounds.Right > leftEdge) {
								leftMaxIndent = !button.IsExpanded; leftEdge = button.Bounds.Right;
							}
						} else {
							if(button.Bounds.Left < rightEdge) {rightEdge = button.Bounds.Left; rightMaxIndent = !button.IsExpanded;}
						}
						button.EndUpdates();
					}
				}
				if(leftMaxIndent) {
					LeftIndent = new Rectangle(leftEdge, EditRect.Top, 1, EditRect.Height);
					if(!Bounds.Contains(LeftIndent)) LeftIndent = Rectangle.Empty;
					// The edit area starts after the 1 px strip; on the right, the edge is moved
					// in before the strip is placed.
					leftEdge ++;
				}
				if(rightMaxIndent) {
					rightEdge --;
					RightIndent = new Rectangle(rightEdge, EditRect.Top, 1, EditRect.Height);
					if(!Bounds.Contains(RightIndent)) RightIndent = Rectangle.Empty;
				}
				EditRect = new Rectangle(leftEdge, EditRect.Top, rightEdge - leftEdge, EditRect.Height);
				// A negative width or an area outside Bounds collapses EditRect to empty.
				if(EditRect.Width < 0 || !Bounds.Contains(EditRect)) EditRect = Rectangle.Empty;
				// Highlights a lone UltraFlat button when no button is already hot or pressed and
				// the editor is hovered, focused or always hot-tracked. Passing the button's own
				// location makes the hit test in SetButtonState succeed.
				if(ActiveButtonIndex == -1 && PressedButtonIndex == -1 && Buttons.Length == 1 && persist.highLightSingleButton)
					if(Bounds.Contains(mousePosition) || AlwaysHotTrack || Focused)
						for(i = 0; i < Buttons.Length; i++) 
							if(Buttons[i] != null && Buttons[i].Enabled && 
								Buttons[i].realBorderStyle.Value == BorderStyles.UltraFlat) {
								SetButtonState(i, Buttons[i].Bounds.Location, MouseButtons.None);
								break;						
							}
				// Recomputed on the narrowed EditRect, so the focus rectangle leaves out the
				// buttons.
				CalcFocusRect(EditRect);
			} else {
				Buttons = null;
			}
		}
		/// <summary>
		/// idx is a slot in Buttons; ManualPressedButton is compared with that slot, not with the
		/// persistent index.
		/// </summary>
		protected virtual void SetButtonState(int idx, Point mousePos, MouseButtons mButtons) {
			EditorButton button = Buttons[idx];
			if(button != null) {
				if(ManualPressedButton == idx || button.Bounds.Contains(mousePos)) {
					if(button.Enabled) {
						// Without XP painting, an expandable button on a bordered editor grows by
						// 1 px on each side when hovered or pressed.
						if(!UseXPPaint && button.realBorderStyle.IsExpandable && Persistent.BorderStyleTranslated.Width > 0) {
							Rectangle r = button.Bounds;
							r.Inflate(1, 1);
							button.AutoWidth = false;
							button.IsExpanded = true; button.Bounds = r;		// set new bounds
						} else button.IsExpanded = false;
						// A manual press, or the left mouse button over the button, marks it
						// pressed. Otherwise it is only hot, and shows hot-tracking only for
						// hot-tracked borders or XP painting.
						if(ManualPressedButton == idx || mButtons == MouseButtons.Left) {
							// PressedButtonIndex and ActiveButtonIndex hold RealId, the position
							// in the persistent list, and Compare looks the buttons up by RealId.
							PressedButtonIndex = button.RealId;
							button.State = ButtonStates.Push;
						} else {
							ActiveButtonIndex = button.RealId;
							if(button.realBorderStyle.IsHotTracked || button.UseXPPaint) {
								button.State = ButtonStates.Hottrack;
							}
						}
					} 
				} 
			}
		}
		protected virtual int AddButton(EditorButton button, Point mousePos, MouseButtons mouseButtons, int realNum, int orderNum) {
			// A button can be enabled only when the editor is enabled, and disabled buttons take
			// the persistent disabled background.
			button.Enabled = button.Enabled & Enabled;
			if(button.Enabled) {
				if(button.BackColor.IsEmpty) {
					if(Persistent.BorderStyleTranslated.Value != BorderStyles.UltraFlat) button.BackColor = LayerColor;
					else button.BackColor = LayerColor;
				}
			} else button.BackColor = Persistent.DisabledBackColor;
			button.RealId = realNum;
			Buttons[orderNum] = button;
			SetButtonState(orderNum, mousePos, mouseButtons);
			// Returns the next free slot, which Calc passes back in for the following button.
			return ++orderNum;
		}
		/// <summary>
		/// A negative id, such as the -1 meaning no button, finds nothing.
		/// </summary>
		private static EditorButton FindButtonByRealId(EditorButton[] buttons, int realId) {
			if(buttons == null || realId < 0) return null;
			for(int i = 0; i < buttons.Length; i ++)
				if(buttons[i] != null && buttons[i].RealId == realId) return buttons[i];
			return null;
		}
		public override bool Compare(BaseEditViewInfo viewInfo) {
			bool res = base.Compare(viewInfo);
			if(viewInfo is ButtonEditViewInfo) {
				ButtonEditViewInfo info = viewInfo as ButtonEditViewInfo;
				// When both arrays exist, only the old and new pressed or hot buttons are
				// repainted. When only one array exists, the whole Bounds is repainted.
				if(Buttons != null && info.Buttons != null) {
					EditorButton button;
					if(PressedButtonIndex != info.PressedButtonIndex) {
						if(UpdateRegion != null) {
							button = FindButtonByRealId(info.Buttons, info.PressedButtonIndex);
							if(button != null) UpdateRegion.Union(button.Bounds);
							button = FindButtonByRealId(Buttons, PressedButtonIndex);
							if(button != null) UpdateRegion.Union(button.Bounds);
						}
						res = false;
					}
					if(ActiveButtonIndex != info.ActiveButtonIndex) {
						if(UpdateRegion != null) {
							button = FindButtonByRealId(info.Buttons, info.ActiveButtonIndex);
							if(button != null) UpdateRegion.Union(button.Bounds);
							button = FindButtonByRealId(Buttons, ActiveButtonIndex);
							if(button != null) UpdateRegion.Union(button.Bounds);
						}
						res = false;
					}
				} else if(Buttons != info.Buttons) {
					if(UpdateRegion != null) UpdateRegion.Union(Bounds);
					res = false;
				}
				if(ShowButtons != info.ShowButtons || DetailLevel != info.DetailLevel) {
					if(UpdateRegion != null) UpdateRegion.Union(Bounds);
					res = false;
				}
				// Repaints only the slot named by this instance's ManualPressedButton, and only
				// when that slot is in range.
				if(ManualPressedButton != info.ManualPressedButton) {
					if(UpdateRegion != null && Buttons != null && ManualPressedButton >= 0 && ManualPressedButton < Buttons.Length && Buttons[ManualPressedButton] != null) 
						UpdateRegion.Union(Buttons[ManualPressedButton].Bounds);
					res = false;
				}
				// Appearance differences are checked in every case, even when an earlier test
				// already found a change.
				if(!CompareButtons(info.Buttons)) res = false;
			}
			return res;
		}
		/// <summary>
		/// Compares slot by slot and adds both versions of a differing button to the region. Slots
		/// that are null here are skipped.
		/// </summary>
		protected virtual bool CompareButtons(EditorButton[] buttonsForCompare) {
			bool res = true;
			// Arrays that are missing or of different lengths count as equal only when both are
			// null.
			if(Buttons == null || buttonsForCompare == null || 
				Buttons.Length != buttonsForCompare.Length) {
				if(Buttons == null && buttonsForCompare == null) 
					return true;
				else 
					return false;
			}
			for(int i = 0;i < Buttons.Length; i ++) {
				if(Buttons[i] != null) {
					if(!Buttons[i].CompareAppearance(buttonsForCompare[i])) {
						if(UpdateRegion != null) {
							UpdateRegion.Union(Buttons[i].Bounds);
							if(buttonsForCompare[i] != null) UpdateRegion.Union(buttonsForCompare[i].Bounds);
						}
						res = false;
					}
				}
			}
			return res;
		}
		/// <summary>
		/// Rectangle is a value type, so the caller's rectangle is unchanged and an inflated copy
		/// is returned.
		/// </summary>
		protected Rectangle ExpandRectangle(Rectangle r) {
			r.Inflate(1, 1); return r;
		}
		
		public override void Assign(BaseEditViewInfo viewInfo) {
			base.Assign(viewInfo);
			if(viewInfo is ButtonEditViewInfo) {
				ButtonEditViewInfo info = viewInfo as ButtonEditViewInfo;
				PressedButtonIndex = info.PressedButtonIndex;
				ActiveButtonIndex = info.ActiveButtonIndex;
				
				// Each non-null button is stored as its Clone() rather than the same reference.
				if(info.Buttons != null && info.Buttons.Length > 0) {
					Buttons = new EditorButton[info.Buttons.Length];
					for(int i = 0;i < info.Buttons.Length; i ++) {
						if(info.Buttons[i] != null) Buttons[i] = info.Buttons[i].Clone(); else Buttons[i] = null;
					}
				} else Buttons = null;
				ShowButtons = info.ShowButtons;
				// If the copied level differs from the current one, DetailLevelChanged runs and
				// can replace the ShowButtons value copied on the line above.
				DetailLevel = info.DetailLevel;
				ManualPressedButton = info.ManualPressedButton;
			}
		}
	}

}
