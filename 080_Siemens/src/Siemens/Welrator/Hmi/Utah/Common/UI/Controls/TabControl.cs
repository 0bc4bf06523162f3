namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	/// <summary>
	/// Represents a container control which extends the TabControl of the .Net framework
	/// with autotest support.
	/// </summary>
	[DesignerCategory("None")]
	public class TabControl : System.Windows.Forms.TabControl, IAutotestSupport {
		private TestInfoHolder testInfoHolder = new TestInfoHolder();

		#region Constructors

		/// <summary>
		/// Instantiates a new instance of the class with an empty collection of 
		/// tabPages.
		/// </summary>
		public TabControl() : base() {}
		#endregion Constructors
		
		
		#region Methods
		
		/// <summary>
		/// Adds nothing to the base disposal.
		/// </summary>
		protected override void Dispose (bool fDisposing) {
			base.Dispose (fDisposing);
		}

		/// <summary>
		/// Autotest data is forwarded to TestInfoHolder, whose setters keep nothing.
		/// </summary>
		public void SetAutotestInfo(string info){
			testInfoHolder.TestInfoText = info;
		}

		public void SetAutotestId(string id) {			
			testInfoHolder.AutotestId = id;
		}

		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			testInfoHolder.Handle = Handle;
		}

		protected override void OnHandleDestroyed(EventArgs e) {
			testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed (e);
		}

		#endregion Methods


	}
}
