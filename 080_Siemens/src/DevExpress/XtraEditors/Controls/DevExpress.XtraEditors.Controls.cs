/*
 * StyleController holds default appearance values for editors, and each of its setters raises
 * Changed only when the new value differs from the stored one. Changed carries a
 * PropertiesChangedEventArgs that wraps one ChangeMessage naming the property. Listeners can
 * search those messages by name through IsExists or ChangeMessages.IndexOf. BrushSet derives six
 * BrushNColor shades from a base colour, and BrushSetCollection caches one BrushSet per colour in
 * a static Hashtable. StandardPopupServiceControl is a do-nothing popup service that reports
 * itself as a dummy.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using DevExpress.Utils;
using Siemens.Welrator.Hmi.Utah.Text;

namespace DevExpress.XtraEditors.Controls
{
	public class QueryXPThemeSupportEventArgs : EventArgs {
		XPThemeSupport xpThemeSupport;
		public XPThemeSupport XPThemeSupport {
			get { return xpThemeSupport; }
			set {
				// Assigning the same value again is skipped, so the field is written only when the
				// value changes.
				if(xpThemeSupport == value) return;
				xpThemeSupport = value;
			}
		}
	}

	public class EditorAddedEventArgs : EventArgs {
	}

	/// <summary>
	/// Summary description for StandardPopupServiceControl.
	/// </summary>
	public class StandardPopupServiceControl : IPopupServiceControl
	{
		#region IPopupServiceControl Members

		/// <summary>
		/// Every handler here returns false or does nothing, and IsDummy reports true.
		/// </summary>
		bool IPopupServiceControl.SetVisibleCore(IntPtr handle, bool newVisible) {
			return false;
		}

		bool IPopupServiceControl.WndProc(ref Message m) {
			return false;
		}

		bool IPopupServiceControl.IsDummy {
			get { return true; }
		}
		
		void IPopupServiceControl.UpdateTopMost(IntPtr handle) {
		}

		void IPopupServiceControl.PopupShowing(IPopupControl popup) {
		}

		void IPopupServiceControl.PopupClosed(IPopupControl popup) {
		}

		#endregion
	}

	/// <summary>
	/// StyleController object
	/// </summary>
	[ToolboxItem(true)]
	public class StyleController : Component {
		XPThemeSupport xpThemeSupport;
		Color foreColor;
		Color backColor;
		Borders borderStyle;
		Borders buttonBorderStyle; 
		PopupBorderStyles popupBorderStyle;
		Font font;
		Color disabledBackColor;
		Color disabledForeColor;
		Color layerColor;
		[ field: NonSerialized ] public event PropertiesChangedEventHandler Changed;

		/// <summary>
		/// With no subscribers nothing is allocated; otherwise each call sends a fresh argument
		/// object holding exactly one message.
		/// </summary>
		void changed(object sender, string name) {
			if(Changed != null) Changed(sender, new PropertiesChangedEventArgs(sender, name));
		}
		public StyleController() {
			InitializeComponent();
		}

		#region Style Defaults
		/// <summary>
		/// These defaults match the values that the ShouldSerialize methods and DefaultValue
		/// attributes compare against, so a fresh controller serializes nothing. If font generation
		/// throws for any reason, the system menu font is used instead.
		/// </summary>
		private void InitializeComponent() {
			Changed = null;
			this.xpThemeSupport = XPThemeSupport.Default;
			this.foreColor = SystemColors.WindowText; 
			this.backColor = SystemColors.Window;
			this.borderStyle = new Borders(BorderStyles.Default);
			this.buttonBorderStyle = new Borders(BorderStyles.Default);
			this.popupBorderStyle = PopupBorderStyles.Single;
			this.disabledBackColor = SystemColors.Control;
			this.disabledForeColor = SystemColors.ControlDark;
			this.layerColor = SystemColors.Control;

			try {
				font = Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont("Microsoft Sans Serif", 8);
			} catch {
				font = SystemInformation.MenuFont;
			}
		}

		/// <summary>
		/// A temporary default font is built, compared with Equals and disposed at once. If the
		/// constructor fell back to the menu font and that font differs, this returns true, so the
		/// font gets serialized.
		/// </summary>
		internal bool ShouldSerializeFont() { using(Font defaultFont = FontGenerator.GenerateFont("Microsoft Sans Serif", 8)) { return !this.Font.Equals(defaultFont); } }

		public Font Font {
			get { return font; }
			set {
				// Font compares by reference here, so a different Font instance with equal
				// attributes still raises Changed.
				if (font != value) {
					font = value; 
					changed(this, "Font");
				}
			}
		}

		/// <summary>
		/// The colour ShouldSerialize methods follow the WinForms designer convention: a value is
		/// written only when it differs from the system colour set in InitializeComponent.
		/// </summary>
		internal bool ShouldSerializeForeColor() { return ForeColor != SystemColors.WindowText; }
		/// <summary>
		/// The Default foreground color
		/// </summary>
		public Color ForeColor 
		{
			get { return foreColor; }
			set {
				if(foreColor != value) {
					foreColor = value; 
					changed(this, "ForeColor");
				}
			}
		}
		
		internal bool ShouldSerializeBackColor() { return BackColor != SystemColors.Window; }
		/// <summary>
		/// The Default Background color
		/// </summary>
		public Color BackColor 
		{
			get { return backColor; }
			set {
				if(backColor != value) {
					backColor = value; 
					changed(this, "BackColor");
				}
			}
		}
		
		internal bool ShouldSerializeDisabledBackColor() { return DisabledBackColor != SystemColors.Control; }
		/// <summary>
		/// The Disabled Background color
		/// </summary>
		public Color DisabledBackColor {
			get { return disabledBackColor; }
			set {
				if (disabledBackColor != value) {
					disabledBackColor = value; 
					changed(this, "DisabledBackColor");
				}
			}
		}
		
		internal bool ShouldSerializeDisabledForeColor() { return DisabledForeColor != SystemColors.ControlDark; }
		/// <summary>
		/// The Disabled foreground color
		/// </summary>
		public Color DisabledForeColor {
			get { return disabledForeColor; }
			set {
				if (disabledForeColor != value) {
					disabledForeColor = value; 
					changed(this, "DisabledForeColor");
				}
			}
		}
		
		internal bool ShouldSerializeLayerColor() { return LayerColor != SystemColors.Control; }
		public Color LayerColor {
			get { return layerColor; }
			set {
				if (layerColor != value) {
					layerColor = value; 
					changed(this, "LayerColor");
				}
			}
		}
		[ DefaultValue(XPThemeSupport.Default)]
		public XPThemeSupport XPThemeSupport {
			get { return xpThemeSupport; }
			set {
				if(xpThemeSupport == value) return;
				xpThemeSupport = value;
				changed(this, "XPThemeSupport");
			}
		}
		[ DefaultValue(BorderStyles.Default) ]
		public BorderStyles BorderStyle { 
			// The Borders objects are created once in InitializeComponent and are never replaced;
			// the setter only changes their Value.
			get { return borderStyle.Value;  }
			set { 
				if(this.borderStyle.Value != value) {
					this.borderStyle.Value = value;
					this.changed(this, "BorderStyle");
				}
			}
		}
		
		[ DefaultValue(BorderStyles.Default) ]
		public BorderStyles ButtonBorderStyle { 
			get { return buttonBorderStyle.Value;  }
			set { 
				if(this.buttonBorderStyle.Value != value) {
					this.buttonBorderStyle.Value = value;
					this.changed(this, "ButtonBorderStyle");
				}
			}
		}
		
		[ DefaultValue(PopupBorderStyles.Single) ]
		public PopupBorderStyles PopupBorderStyle { 
			get { return popupBorderStyle;  }
			set { 
				if(popupBorderStyle != value) {
					popupBorderStyle = value;
					this.changed(this, "PopupBorderStyle");
				}
			}
		}
		#endregion
	}

	public class ChangeMessages : XtraArrayList {
		/// <summary>
		/// Names are matched with string equality, and the first match wins, with -1 meaning none.
		/// A non-string argument becomes null through the as cast, so it matches any message whose
		/// Name is null.
		/// </summary>
		public override int IndexOf(object Value){
			string Name = Value as string;
			for(int i = 0; i <  this.Count; i++){
				if(this[i].Name == Name) return i;
			}
			return -1;
		}

		/// <summary>
		/// Items are cast with as, so an element that is not a ChangeMessage reads back as null.
		/// </summary>
		public new ChangeMessage this[int index] {
			get { return base[index] as ChangeMessage; }
			set { base[index] = value; }
		}

		/// <summary>
		/// Both constructors pass true to the base constructor.
		/// </summary>
		public ChangeMessages() : this(true) {}
		internal ChangeMessages(bool noMC) : base(true) {}
	}

	public class ChangeMessage {
		public string Name;
		public object Sender;
		public ChangeMessage(object sender, string name)
		{
			Name = name;
			Sender = sender;
		}
	}

	/// <summary>
	/// PropertiesChanged Event Data
	/// </summary>
	public class PropertiesChangedEventArgs : EventArgs
	{
		public ChangeMessages Messages;
		public PropertiesChangedEventArgs(ChangeMessages messages)
		{
			Messages = messages;
		}

		/// <summary>
		/// Wraps a single sender and name into a new one-item message list; this is the form
		/// StyleController.changed uses.
		/// </summary>
		public PropertiesChangedEventArgs(object sender, string name){
			ChangeMessages messages = new ChangeMessages();
			messages.Add(new ChangeMessage(sender, name));
			this.Messages = messages;
		}

		/// <summary>
		/// Does a linear scan by exact name, using the same matching rule as
		/// ChangeMessages.IndexOf.
		/// </summary>
		public bool IsExists(string name){
			for(int i = 0; i < Messages.Count; i++){
				if(Messages[i].Name == name) return true;
			}
			return false;
		}


	}	

	public class PersistentManagerItems :XtraArrayList {
		public new DevExpress.XtraEditors.Manager.PersistentManagerItem this[int index]
		{
			get{ return base[index] as DevExpress.XtraEditors.Manager.PersistentManagerItem; }
			set{ base[index] = value;}
		}
	}

	/// <summary>
	/// Summary description for BrushNColor.
	/// </summary>
	public class BrushNColor {
		Color color;
		Brush brush;

		public Color Color { 
			get { return color; } 
			set { 
				// A new SolidBrush is made when the colour really changes or no brush exists yet;
				// the old brush is not disposed here.
				if(!color.Equals(value) || brush == null) {
					color = value; 
					brush = new SolidBrush(color);
				}
			}
		}

		public Brush Brush { get { return brush; } }

		/// <summary>
		/// An empty colour still builds a brush, because the setter also builds one while no
		/// brush exists yet.
		/// </summary>
		public BrushNColor () : this(Color.Empty){}
		public BrushNColor (Color color) {
			Color = color;
		}
		
	}

	/// <summary>
	/// Summary description for BrushSet.
	/// </summary>
	public class BrushSet {
		BrushNColor inverted;
		BrushNColor normal;
		BrushNColor dark;
		BrushNColor light;
		BrushNColor darkDark;
		BrushNColor lightLight;
		public BrushNColor Inverted { get {return inverted;} }
		public BrushNColor Normal { get {return normal;} }
		public BrushNColor Dark { get {return dark;} }
		public BrushNColor Light { get {return light;} }
		public BrushNColor DarkDark { get {return darkDark;} }
		public BrushNColor LightLight { get {return lightLight;} }

		static BrushSet DefaultCore;
		public static BrushSet Default { get { return DefaultCore; } }
		static BrushSet()
		{
			// The default set is built once from SystemColors.Control, so it uses the system shade
			// colours.
			if(DefaultCore == null) DefaultCore = new BrushSet(SystemColors.Control);
		}
		/// <summary>
		/// For SystemColors.Control the system shade colours are used; any other colour,
		/// Color.Empty included, gets shades computed by ControlPaint.
		/// </summary>
		public BrushSet(Color color) {
			normal = new BrushNColor(color);
			inverted = new BrushNColor(Invert(color));
			if(color != SystemColors.Control)
			{
				dark = new BrushNColor(ControlPaint.Dark(color));
				darkDark = new BrushNColor(ControlPaint.DarkDark(color));
				light = new BrushNColor(ControlPaint.Light(color));
				lightLight = new BrushNColor(ControlPaint.LightLight(color));
			}
			else {
				dark = new BrushNColor(SystemColors.ControlDark);
				darkDark = new BrushNColor(SystemColors.ControlDarkDark);
				light = new BrushNColor(SystemColors.ControlLight);
				lightLight = new BrushNColor(SystemColors.ControlLightLight);
			}
		}

		/// <summary>
		/// For a component in 0..255 the result is already in range, so the clamps matter only for
		/// out-of-range input. For example, 200 becomes 55.
		/// </summary>
		protected static int Invert255(int comp) {
			comp = 255 - comp;
			if(comp > 255) comp = 255;
			if(comp < 0) comp = 0;
			return comp;
		}

		/// <summary>
		/// Alpha is kept unchanged. For example, (255, 10, 200, 30) becomes (255, 245, 55, 225).
		/// </summary>
		protected static Color Invert(Color color) {
			return Color.FromArgb(color.A, Invert255(color.R), Invert255(color.G), Invert255(color.B));
		}

		public BrushSet () : this(Color.Empty) {}
	}

	/// <summary>
	/// Summary description for BrushSetCollection.
	/// </summary>
	public class BrushSetCollection {
		/// <summary>
		/// A single table is shared by every caller in the process and is keyed by Color equality,
		/// which also compares colour names. A named colour and an unnamed colour with the same
		/// ARGB value are therefore cached separately.
		/// </summary>
		static Hashtable Colors;
		static BrushSetCollection(){
			Colors = new Hashtable();
		}
		/// <summary>
		/// On a miss, a new BrushSet is built and stored for later calls. SystemColors.Control and
		/// empty colours are never stored; they return the shared BrushSet.Default.
		/// </summary>
		public static BrushSet GetItem(Color color){
			BrushSet res = null;
			if(Colors != null) res = Colors[color] as BrushSet;
			if(res == null){
				if(color != SystemColors.Control && !color.IsEmpty){
					res = new BrushSet(color);
					Colors.Add(color, res);
				}
				else res = BrushSet.Default;
			}
			return res;
		}
	}
}
