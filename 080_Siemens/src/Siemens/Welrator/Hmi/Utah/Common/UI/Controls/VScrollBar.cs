namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
#region Using directives
using System;
using System.ComponentModel;
using System.Windows.Forms;
#endregion

	/// <summary>
	/// Summary description for VScrollBar.
	/// </summary>
	[ DesignerCategory("None") ]
	public class VScrollBar : System.Windows.Forms.VScrollBar, IAutotestSupport
	{
		private TestInfoHolder	testInfoHolder = new TestInfoHolder();

		/// <summary>
		/// Constructor
		/// </summary>
		public VScrollBar()
		{
		}

		/// <summary>
		/// Dispose function.
		/// </summary>
		protected override void Dispose( bool fDisposing )
		{
			base.Dispose(fDisposing);
		}	
	
		/// <summary>
		/// Setter for auto test info member variable
		/// </summary>
		/// <param name="info">text of the autotest info tooltip</param>
		public void SetAutotestInfo( string info )
		{
			// Unlike the UserControl, there is no null check; the holder is set when the field is
			// initialized and is never cleared.
			testInfoHolder.TestInfoText = info;
		}
		/// <summary>
		/// Setter for auto test id member variable
		/// </summary>
		/// <param name="id">autotest id</param>
		public void SetAutotestId( string id )
		{
			testInfoHolder.AutotestId = id;
		}

		/// <summary>
		/// Sets the testInfoHolders handle
		/// </summary>
		protected override void OnHandleCreated( EventArgs e )
		{
			base.OnHandleCreated( e );

			testInfoHolder.Handle = Handle;
		}
		/// <summary>
		/// Releases the testInfoHolders handle
		/// </summary>
		protected override void OnHandleDestroyed( EventArgs e )
		{
			// The handle is cleared before the base destroys the window, so the holder never
			// refers to a released handle.
			testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed( e );
		}

	}
}
