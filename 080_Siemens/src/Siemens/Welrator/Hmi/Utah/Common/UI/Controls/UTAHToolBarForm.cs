using DevExpress.XtraBars.ToolbarForm;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// The base form of the HMI's main window: a form with bar items in its title bar that
	/// carries autotest identifiers, as the HMI's other forms do.
	/// </summary>
	public class UTAHToolBarForm : ToolbarForm, IAutotestSupport
	{
		private TestInfoHolder testInfoHolder = new TestInfoHolder();

		/// <summary>The kind of window whose border style the form has.</summary>
		public ThemeBorderStyle FormType { get; set; }

		/// <summary>Whether the title bar shows the form's text.</summary>
		public bool ShowText { get; set; } = true;

		public void SetAutotestInfo(string info)
		{
			this.testInfoHolder.TestInfoText = info;
		}

		public void SetAutotestId(string id)
		{
			this.testInfoHolder.AutotestId = id;
		}
	}
}
