/*
 * Holds a keyboard shortcut of up to two key chords, each a Keys value with modifier flags. Every
 * constructor ends in the two-key form, which passes each key through CheckKey. CheckKey turns a
 * chord made only of a modifier key into Keys.None, and drops the second chord when the first is
 * empty. ToString renders the chords through GetKeyDisplayText, and equality and hashing compare
 * both stored keys by value.
 */
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	
	[TypeConverter("DevExpress.XtraBars.TypeConverters.BarShortcutTypeConverter, DevExpress.XtraBars.Design")]
	[DesignerSerializer("DevExpress.XtraBars.Design.Serialization.BarShortcutCodeDomSerializer, DevExpress.XtraBars.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public class BarShortcut  {
		private Keys key;
		private Keys secondKey;
		public BarShortcut(BarShortcut shortcut) : this(shortcut.Key, shortcut.SecondKey) { }
		public BarShortcut(Shortcut shortcut) : this((Keys)shortcut) { }
		public BarShortcut() : this(Keys.None) { }
		public BarShortcut(Keys key) : this(key, Keys.None) { }
		public BarShortcut(Keys key, Keys secondKey) {
			// key must be set first because CheckKey reads Key for the second chord. For example,
			// new BarShortcut(Keys.ShiftKey, Keys.A) stores None, None.
			this.key = CheckKey(key, false);
			this.secondKey = CheckKey(secondKey, true);
		}
		public Keys Key { get { return key; } }
		public Keys SecondKey { get { return secondKey; } }
		public override string ToString() {
			// == compares values, so any shortcut whose two keys are both None prints "(none)",
			// not only the Empty instance.
			if(this == BarShortcut.Empty) return "(none)";
			if(!IsExist) return "";
			string val = GetKeyDisplayText(Key);
			string secondVal = GetKeyDisplayText(SecondKey);
			if(IsValidShortcut(SecondKey) && secondVal != "")
				val += ", " + secondVal;
			return val;
		}
		public virtual bool IsExist {
			get {
				if(Key == Keys.None || !IsValidShortcut(Key)) return false;
				return true;
			}
		}
		protected virtual Keys CheckKey(Keys key, bool isSecond) {
			Keys res = IsValidShortcut(key) ? key : Keys.None;
			if(isSecond && Key == Keys.None) res = Keys.None;
			return res;
		}
		protected virtual bool IsValidShortcut(Keys key) {
			if(key == Keys.None) return false;
			// Modifier flags are masked off here, so Ctrl+S tests S and is valid, while
			// Ctrl+ControlKey tests ControlKey and is not.
			key = key & Keys.KeyCode;
			switch(key) {
				case Keys.None:
				case Keys.ControlKey:
				case Keys.ShiftKey:
				case Keys.Alt: return false;
			}
			return true;
		}
		protected virtual string GetKeyDisplayText( Keys key ) {
			string res = "";
			if(key == Keys.None) return res;
			// Keys.Control|Keys.Shift|Keys.S becomes "Ctrl+Shift+S": the modifier names come
			// first, joined by plus signs, then the key code's name.
			if((key & Keys.Control) != 0 || key == Keys.ControlKey) res = "Ctrl";
			if((key & Keys.Shift) != 0  || key == Keys.ShiftKey) res += (res.Length > 0 ? "+" : "") + "Shift";
			if((key & Keys.Alt) != 0 || key == Keys.Alt) res += (res.Length > 0 ? "+" : "") + "Alt";
			key = key & Keys.KeyCode;
			if(key != Keys.None) res += (res.Length > 0 ? "+" : "") + key;
			return res;
		}
		public static BarShortcut Empty = new BarShortcut();
		public static bool operator ==(BarShortcut left, BarShortcut right) {
			if((object)left == (object)right) return true;
			if((object)left == null) return false;
			if((object)right == null) return false;
			return (left.Key == right.Key) && (left.SecondKey == right.SecondKey);
		}
		public static bool operator !=(BarShortcut left, BarShortcut right) {
			if((object)left == (object)right) return false;
			if((object)left == null || (object)right == null) return true;
			return (left.Key != right.Key) || !(left.SecondKey == right.SecondKey);
		}
		public override bool Equals(object value) {
			BarShortcut barValue = value as BarShortcut;
			if(barValue == null) return false;
			return key == barValue.Key && SecondKey == barValue.SecondKey;
		}
		public override int GetHashCode() {
			// The halves of the second key are swapped before the XOR, so (A, B) and (B, A)
			// usually hash differently.
			return ((int)key) ^ (((int)secondKey << 16) | ((int)secondKey >> 16));
		}
	}
}
