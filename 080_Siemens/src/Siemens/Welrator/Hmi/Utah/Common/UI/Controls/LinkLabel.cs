using System;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// UTAH wrapper class for LinkLabel.
	/// </summary>
	[System.ComponentModel.DesignerCategory("None")]
	public class LinkLabel : System.Windows.Forms.LinkLabel, IAutotestSupport
	{
		#region IAutotestSupport Members

		private TestInfoHolder testInfoHolder = new TestInfoHolder();

		/// <summary>
		/// Constructs a new LinkLabel using the default theme font.
		/// </summary>
		public LinkLabel()
		{
			// Set the theme font in the constructor so designer-assigned values made later still
			// take precedence.
			this.Font						= FontMetrics.DefaultFont ;
			// Text is drawn with GDI (TextRenderer) rather than GDI+.
			this.UseCompatibleTextRendering = false;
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
			// Pass the handle on only after base creation has produced it.
			testInfoHolder.Handle = this.Handle;
		}

		/// <summary>
		/// Handles the HandleDestroyed event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Clear the stored handle before base teardown so test tools never reach a destroyed
			// window.
			testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed (e);
		}

		#endregion
	}
}
