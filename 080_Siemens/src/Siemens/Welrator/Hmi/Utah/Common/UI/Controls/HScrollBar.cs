using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// UTAH wrapper class for HScrollBar.
	/// </summary>
	[System.ComponentModel.DesignerCategory("None")]
	[System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.HScrollBar))]
	public class HScrollBar : System.Windows.Forms.HScrollBar, IAutotestSupport
	{
		#region IAutotestSupport Members

		/// <summary>
		/// Each control keeps its own holder; test info set before the handle exists is kept here
		/// and survives handle recreation.
		/// </summary>
		private TestInfoHolder testInfoHolder = new TestInfoHolder();

		/// <summary>
		/// Constructs a new HScrollBar.
		/// </summary>
		public HScrollBar() : base()
		{
		}

		/// <summary>
		/// Implements the IAutotestSupport interface.
		/// </summary>
		/// <param name="info"></param>
		public void SetAutotestInfo(string info)
		{
			this.testInfoHolder.TestInfoText = info;
		}

		/// <summary>
		/// Implements the IAutotestSupport interface.
		/// </summary>
		/// <param name="id"></param>
		public void SetAutotestId(string id)
		{
			this.testInfoHolder.AutotestId = id;
		}

		/// <summary>
		/// Handles the HandleCreated event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			// Read the handle only after base creation so the holder always receives the live
			// window handle.
			testInfoHolder.Handle = this.Handle;
		}

		/// <summary>
		/// Handles the HandleDestroyed event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Clear the holder before the base tears the window down, so it never keeps a handle
			// that is about to become invalid.
			testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed (e);
		}

		#endregion
	}
}
