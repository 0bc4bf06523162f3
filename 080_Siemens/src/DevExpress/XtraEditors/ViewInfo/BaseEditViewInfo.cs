/*
 * Holds the computed drawing state of one editor: bounds, button state, focus rectangle, display
 * text, and the colors and brushes taken from the editor's Style and persistent settings. Calc
 * fills this state for given bounds and mouse position. On every call after the first it first
 * refreshes from Persistent through Update. Compare checks two view infos and, when StartUseRegion
 * has been called, adds the bounds that must be repainted to UpdateRegion. Assign copies state
 * from another instance, and subclasses extend Calc, Compare and Assign after calling the base
 * versions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Persistent;

namespace DevExpress.XtraEditors.ViewInfo {
	using System.Windows.Forms;
	/// <summary>
	/// Subclasses override Calc, Compare, Assign, CalcBestFitCore and HitTestInfo, and call the
	/// base versions first.
	/// </summary>
	public class BaseEditViewInfo {
		protected Color				layerColor = Color.Empty,
										backColor = Color.Empty,
										foreColor = Color.Empty;
		protected bool				drawFocusRect;
		protected bool				useXPPaint;
		/// <summary>
		/// Set by Calc and reset whenever Persistent is assigned; subclasses use it to decide
		/// whether a Calc is needed before measuring.
		/// </summary>
		protected bool				calculated;
		public bool					AlwaysHotTrack;
		private PersistentBaseEdit	persistent;			//the persistent object for which  this viewinfo is calculated
		public Rectangle				Bounds;				//the destination calculated rectangle
		public object				editValue;			//the editing value
		protected string				displayText;		//the string displayed on the edit, calculated from EditValue
		public Point					MousePos;			//the mousePosition relative to the control
		internal bool				isNeedUpdate;		//indicates is Update() must be called at next calc
		protected bool				focused;			//the focused state of the display object
		//------------------------------------------
		public System.IFormatProvider Format;			//single type formater
		public System.IFormatProvider CustomFormat;		//custom type formater
		public string FormatString;						//format string
		public ButtonStates			State;				//the button state. May be equal DeepPush for non-interactive edits
		protected Rectangle focusRect;					//the bounds of focus rect
		private Region updateRegion = null;				//the region updating at next Draw
		protected Brush 
			layerBrush=null,	
			backBrush=null,	
			foreBrush=null;

		public Brush LayerBrush {
			get { return layerBrush; }
		}
		public Brush BackBrush {
			get { return backBrush; }
		}
		public Brush ForeBrush {
			get { return foreBrush; }
		}
		public Color LayerColor {
			get { return layerColor;}
		}
		public Color BackColor {
			get { return backColor;}
		}
		public Color ForeColor {
			get { return foreColor;}
		}
		/// <summary>
		/// The new value takes effect only at the next Calc, which builds or clears focusRect from
		/// it.
		/// </summary>
		public bool DrawFocusRect {
			get { return drawFocusRect; }
			set { 
				if (drawFocusRect != value) drawFocusRect = value; }
		}
		protected DetailLevel detailLevel;
		/// <summary>
		/// DetailLevelChanged runs only when the level actually changes, so setting the same level
		/// again does nothing.
		/// </summary>
		public  DetailLevel DetailLevel {
			get { return detailLevel; }
			set { 
				if (detailLevel != value) {					
					detailLevel = value; 
					DetailLevelChanged();
				}
			}
		}
		protected virtual void DetailLevelChanged() {}

		protected bool enabled;
		protected ViewStyle style;
		/// <summary>
		/// Every assignment recomputes colors and brushes, even when the same style is assigned
		/// again.
		/// </summary>
		public ViewStyle Style {
			get {
				return style;
			}
			set {
				style = value;
				CalcBrushes();
			}
		}
		public bool Enabled { 
			get { return enabled; }
			set { if (enabled != value) { enabled = value; CalcBrushes(); }
			}
			
		}
		public bool UseXPPaint {
			get { return useXPPaint; }
		}
		/// <summary>
		/// Assigning marks the view info as not calculated, which also happens inside Update and
		/// Assign.
		/// </summary>
		public PersistentBaseEdit Persistent {
			get { return persistent;}
			set {persistent = value; calculated = false;}
		}
		public Rectangle FocusRect {
			get {
				return focusRect;
			}
		}
		public Region UpdateRegion { get { return updateRegion; } }
		public void SetDisplayText(string s) { displayText = s; }
		/// <summary>
		/// Starts collecting repaint areas: any previous region is disposed and replaced by an
		/// empty one that Compare then grows.
		/// </summary>
		public void StartUseRegion() { if(updateRegion != null) updateRegion.Dispose(); updateRegion = new Region(); }
		/// <summary>
		/// With the region null, Compare still reports differences but records no repaint area.
		/// </summary>
		public void StopUseRegion() { if(updateRegion != null) updateRegion.Dispose(); updateRegion = null; }
		protected void ClearUpdateRegion() { if(updateRegion != null) updateRegion.MakeEmpty(); }

		public bool Focused {
			get { return focused;}
			set { if (focused!= value) focused=value; }
		}
		public virtual string DisplayText {
			get { return displayText; }
		}
		/// <summary>
		/// Formats editValue through the persistent object with the current Format, CustomFormat
		/// and FormatString, so these should be set before EditValue is assigned.
		/// </summary>
		protected virtual void SetDisplayText() {
			displayText = Persistent.GetDisplayText(editValue, Format, CustomFormat, FormatString);
		}
		/// <summary>
		/// Value wich displays in edit control
		/// </summary>
		public virtual object EditValue {
			get { return editValue; }
			set {
				editValue = value;
				SetDisplayText();
			}
		}

		/// <summary>
		/// The text height is never less than the font's own line height.
		/// </summary>
		protected virtual int TextHeightByFont(int calculatedHeight) {
			return Math.Max(calculatedHeight, Style.Font.Height);
		}
		protected virtual Size CalcTextSize(Graphics g, int maxWidth) {
			if(g == null || Style == null) return Size.Empty;
			string text;
			// An empty text is measured as a sample string so that an empty editor still gets the
			// height of a line of text.
			if (this.DisplayText == null || this.DisplayText.Length == 0) text = "Wg"; else text = this.DisplayText;
			SizeF sz = Style.CalcTextSize(g, text, maxWidth);
			// Adds 4 px of width and 2 px of height, plus 2 px more when the border has width. For
			// example, text of 50x13 with a font height of 15 and a border width of 1 gives 54x19.
			return new Size((int)sz.Width + 4, 
							TextHeightByFont((int)sz.Height) + 2 + (this.Persistent.BorderStyleTranslated.Width > 0 ? 2 : 0));
		}
		/// <summary>
		/// Capped at 2: a border width of 1 with a RectIndent of 2 gives min(3, 2) = 2.
		/// </summary>
		protected int BorderIndent { get { return Math.Min(Persistent.BorderStyleTranslated.Width + Persistent.BorderStyleTranslated.RectIndent, 2);}}
		/// <summary>
		/// The core size is grown by the border's TransformSize using BorderIndent, so subclasses
		/// override CalcBestFitCore rather than this method.
		/// </summary>
		public Size CalcBestFit(Graphics g) {
			Size size = CalcBestFitCore(g);
			size = Persistent.BorderStyleTranslated.TransformSize(size, BorderIndent);
			return size;
		}
		protected virtual Size CalcBestFitCore(Graphics g) {
			return CalcTextSize(g, 0);
		}
		public int CalcMinHeight(Graphics g) { return CalcBestFit(g).Height;}
		public override string ToString() {
			return "State: " + this.State.ToString() + " Bounds: " + this.Bounds.ToString() + " DisplayText: " + this.DisplayText;
		}
		/// <summary>
		/// persist must not be null, because persist.Enabled is read before Persistent is assigned.
		/// </summary>
		public BaseEditViewInfo(PersistentBaseEdit persist) {
			AlwaysHotTrack = false;
			useXPPaint = false;
			// Setting the level here calls the virtual DetailLevelChanged before any subclass
			// constructor body has run.
			DetailLevel = DetailLevel.Full;
			enabled = persist.Enabled;
			isNeedUpdate = true;
			MousePos = Point.Empty;			
			editValue = null;
			displayText = "";
			
			Persistent = persist;
			State = ButtonStates.Push;
			Bounds = Rectangle.Empty;
			if (Persistent != null) {
				Format =  Persistent.Format;
				CustomFormat = Persistent.CustomFormat;
				// Assigning Style also runs CalcBrushes, so the colors and brushes are ready
				// before the first Calc.
				Style = Persistent.Style;

			}
			focused = false;
			focusRect = Rectangle.Empty;
			// Leaves updateRegion null, so no repaint area is collected until StartUseRegion is
			// called.
			StopUseRegion();
		}
		public void Update() {
			Update(this.Persistent);
		}
		/// <summary>
		/// Reassigning Persistent resets calculated; Calc sets it back to true afterwards.
		/// </summary>
		public virtual void Update(PersistentBaseEdit persist) {
			isNeedUpdate = false;
			Persistent = persist;
		}

		public virtual bool IsValid { 
			get{ 
				if(Persistent == null || Style == null || DisplayText == null || Bounds.Width <= 0 || Bounds.Height <= 0)  return false; return true; 
			} 
		}
		/// <summary>
		/// Sets isNeedUpdate back to true below, so every later Calc first refreshes from
		/// Persistent.
		/// </summary>
		public virtual void Calc(MouseButtons buttons, Point mousePosition, Rectangle bounds) {
			if (isNeedUpdate) Update();
			// XP theme painting is used only when the persistent object allows it and native
			// painting is available.
			useXPPaint = Persistent.RaiseQueryXPThemeSupport() == PaintUsingXPTheme.Allow && NativeControlPaint.IsPossibleNativePaint();
			calculated = true;
			// Empties the region but keeps it, so a Compare made after this Calc starts from
			// nothing.
			ClearUpdateRegion();
			isNeedUpdate = true;
			MousePos = mousePosition;
			Bounds = bounds;
			// DeepPush is the resting state. Only UltraFlat and Simple borders switch to a hover
			// state, and only when the editor is focused, the mouse is inside Bounds, or
			// AlwaysHotTrack is set.
			State = ButtonStates.DeepPush;
			if((Persistent.BorderStyleTranslated.Value == BorderStyles.UltraFlat || Persistent.BorderStyleTranslated.Value == BorderStyles.Simple)) {
				if(Focused || Bounds.Contains(MousePos) || AlwaysHotTrack) {
					if(Persistent.BorderStyleTranslated.Value == BorderStyles.UltraFlat) State = ButtonStates.Hottrack;
					if(Persistent.BorderStyleTranslated.Value == BorderStyles.Simple) State = ButtonStates.Push;
				}
			}
			if (drawFocusRect) CalcFocusRect(Bounds);
			else focusRect = Rectangle.Empty;
			// Disabled is applied last, so it overrides any hover state chosen above.
			if (!Enabled) State = ButtonStates.Disabled;
			CalcBrushes();	
		}

		/// <summary>
		/// Does nothing until both Persistent and Style exist. A disabled editor uses the
		/// persistent disabled colors for text, background and layer.
		/// </summary>
		protected void CalcBrushes() {
			if (Persistent == null || Style == null) return;
			layerColor = Enabled ? Persistent.LayerColor : Persistent.DisabledBackColor;
			if (Enabled) {
				this.foreColor = Style.ForeColor;
				this.backColor = Style.BackColor;
				this.layerColor = Persistent.LayerColor;
			} else {
				this.foreColor = Persistent.DisabledForeColor;
				this.backColor = Persistent.DisabledBackColor;
				this.layerColor = Persistent.DisabledBackColor;
			}
			// The brushes are read from BrushSetCollection for each color rather than created
			// here, which is why Assign can copy the references.
			this.foreBrush = BrushSetCollection.GetItem(foreColor).Normal.Brush;
			this.backBrush = BrushSetCollection.GetItem(backColor).Normal.Brush;
			this.layerBrush = BrushSetCollection.GetItem(layerColor).Normal.Brush;
		}
		protected virtual void SquizeFocusRect() {
			focusRect.Inflate(-1, -1);
		}
		protected virtual void ClearFocusRect() {
			focusRect = Rectangle.Empty;
		}
		/// <summary>
		/// Only a focused editor gets a focus rectangle, shrunk by 1 px on each side of rect.
		/// </summary>
		protected virtual void CalcFocusRect(Rectangle rect) {
			if(Focused) {
				focusRect = rect;
				SquizeFocusRect();
			} else ClearFocusRect();
		}
		/// <summary>
		/// create brushes and pens from style  
		///  must be called for viewInfo for draw if style was assigned after calculate  
		/// </summary>
		public virtual void CreateResources() {
			if(Style != null) Style.CreateResources();
		}
		/// <summary>
		/// release pens and brushes from style 
		///  may be called to restore state of viewInfo after draw
		/// </summary>
		public virtual void ReleaseResources() {
			if(Style != null) Style.ReleaseResources();
		}

		public virtual ObjectType HitTestInfo(int x, int y) {
			return ObjectType.None;
		}
		/// <summary>
		/// Assigning Persistent leaves calculated false on the copy. The colors and brushes are
		/// copied explicitly after Style, so they replace the ones its setter computed.
		/// </summary>
		public virtual void Assign(BaseEditViewInfo viewInfo) {
			Bounds = viewInfo.Bounds;
			useXPPaint = viewInfo.useXPPaint;
			editValue = viewInfo.editValue;
			displayText = viewInfo.displayText;
			Style = viewInfo.Style;
			Persistent = viewInfo.Persistent;
			focused = viewInfo.focused;
			drawFocusRect = viewInfo.drawFocusRect;
			Format = viewInfo.Format;
			CustomFormat = viewInfo.CustomFormat;
			FormatString = viewInfo.FormatString;
			State = viewInfo.State;
			enabled = viewInfo.Enabled;
			focusRect = viewInfo.focusRect;
			foreColor = viewInfo.foreColor;
			backColor = viewInfo.backColor;
			layerColor = viewInfo.layerColor;

			foreBrush = viewInfo.foreBrush;
			backBrush = viewInfo.backBrush;
			layerBrush = viewInfo.layerBrush;
		}
		public virtual bool Compare(BaseEditViewInfo viewInfo) {
			bool res = true;
			
			if (viewInfo == null) return false;
			// Base Compare clears the region first, so subclasses must call it before adding their
			// own areas.
			ClearUpdateRegion();
			// Styles are compared only by hash code. Any differing property marks the whole Bounds
			// for repaint.
			if (Style.GetHashCode() != viewInfo.Style.GetHashCode() || 
				Bounds != viewInfo.Bounds ||
				Format != viewInfo.Format ||
				CustomFormat != viewInfo.CustomFormat ||
				FormatString != viewInfo.FormatString ||
				Enabled != viewInfo.Enabled ||
				State != viewInfo.State ||
				ForeColor != viewInfo.ForeColor ||
				BackColor != viewInfo.BackColor ||
				LayerColor != viewInfo.LayerColor ||
				drawFocusRect != viewInfo.drawFocusRect ||
				Focused != viewInfo.Focused ||
				useXPPaint != viewInfo.useXPPaint) {
				if (UpdateRegion != null) UpdateRegion.Union(Bounds);
				res = false;
			}
			return res;
		}
		/// <summary>
		/// True when Object.Equals holds or when obj1 itself reports equality with obj2.
		/// </summary>
		protected bool CompareTwoObjects(Object obj1, Object obj2) {
			if ((Object.Equals(obj1, obj2)) ||
				 ((obj1 != null) && (obj1.Equals(obj2)))) return true;
			return false;
		}
	}
}
