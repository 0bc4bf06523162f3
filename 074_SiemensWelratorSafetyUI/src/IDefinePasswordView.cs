/*
 * Exposes the new-password and confirmation SecureTextBox fields of a password view.
 */
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IDefinePasswordView
	{
		SecureTextBox TextBoxNewPassword { get; }

		SecureTextBox TextBoxConfirmPassword { get; }
	}
}
