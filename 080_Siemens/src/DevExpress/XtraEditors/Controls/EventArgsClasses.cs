using System;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls {
	/// <summary>
	/// Event data for closing a drop-down: the value chosen and whether the editor should take it.
	/// </summary>
	public class CloseUpEventArgs: EventArgs {
		internal bool AcceptValue {
			get { return acceptValue; }
		}

		private bool acceptValue = true;
		private object value;

		/// <summary>
		/// Returns selected value from combobox
		/// </summary>
		public object Value { get { return value; } }
		/// <summary>
		/// A one-argument close always accepts the value.
		/// </summary>
		public CloseUpEventArgs(object val) : this(val, true) { }
		/// <summary>
		/// Closes dropped window with value 'val'
		/// </summary>
		/// <param name="val">value to close</param>
		/// <param name="accept">False if we want to cancel change to this value</param>
		public CloseUpEventArgs(object val, bool accept) {
			value = val;
			acceptValue = accept;
		}
	}

	/// <summary>
	/// The button and click coordinates stay -1 unless set through the constructor; nothing changes
	/// them afterwards.
	/// </summary>
	public class ButtonPressedEventArgs: EventArgs {
		private int button = -1;
		private int x = -1;
		private int y = -1;
		public ButtonPressedEventArgs(int b, int xx, int yy) {
			button = b;
			x = xx;
			y = yy;
		}
		/// <summary>
		/// Mouse button
		/// </summary>
		public int Button { get { return button; } }
		/// <summary>
		/// Mouse click X
		/// </summary>
		public int X { get { return x; } }
		/// <summary>
		/// Mouse click Y
		/// </summary>
		public int Y { get { return y; } }
	}
	/// <summary>
	/// Carries the same data as a press and adds nothing, so handlers can tell a click from a press
	/// by type alone.
	/// </summary>
	public class ButtonClickEventArgs: ButtonPressedEventArgs {
		public ButtonClickEventArgs(int b, int xx, int yy) : base(b, xx, yy) { }
	}
}
