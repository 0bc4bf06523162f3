namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// set the strictly required view properties for the presenter
	/// to make the presenter testable. 
	/// </summary>
	internal interface ILoginPasswordView
	{
		/// <summary>
		/// The only member the presenter needs, so a test double can stand in for the view.
		/// </summary>
		Siemens.Automation.UI.Controls.SecureTextBox TextBoxNewPassword { get; }
	}
}
