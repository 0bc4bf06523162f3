using System.ComponentModel;

namespace DevExpress.XtraEditors.Controls
{
	/// <summary>
	/// Summary description for ChangingEventArgs.
	/// </summary>
	public class ChangingEventArgs : CancelEventArgs
	{
		protected object newValue;
		public object NewValue { get { return newValue; } set { newValue = value; } }
		/// <summary>
		/// Initializes a new instance of the <see cref="ChangingEventArgs"/> class.
		/// </summary>
		public ChangingEventArgs() : this(null){ }
		public ChangingEventArgs(object newValue): this(newValue, false){}
		/// <summary>
		/// Cancel starts as the given flag; a handler sets Cancel to true to reject NewValue, and
		/// the other constructors start with it false.
		/// </summary>
		public ChangingEventArgs(object newValue, bool cancel) : base(cancel)
		{
			this.NewValue = newValue;
		}
	}
}
