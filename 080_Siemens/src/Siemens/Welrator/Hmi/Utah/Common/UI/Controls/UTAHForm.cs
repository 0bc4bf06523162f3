using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// The base form of the HMI's windows and dialogs: a form that carries autotest identifiers,
	/// as the HMI controls do.
	/// </summary>
	public class UTAHForm : Form, IAutotestSupport
	{
		private TestInfoHolder testInfoHolder = new TestInfoHolder();

		/// <summary>The kind of window whose border style the form has.</summary>
		public ThemeBorderStyle FormType { get; set; }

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
