/*
 * Exposes the three SecureTextBox fields of a change-password view: old, new and confirmation.
 */
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IChangePasswordView
	{
		SecureTextBox TextBoxOldPassword { get; }

		SecureTextBox TextBoxNewPassword { get; }

		SecureTextBox TextBoxConfirmPassword { get; }
	}
}
