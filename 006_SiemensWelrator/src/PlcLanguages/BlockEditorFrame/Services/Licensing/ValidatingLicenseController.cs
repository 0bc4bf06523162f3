namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Licensing
{
	using Siemens.Automation.Basics;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.BlockLogic;

	/// <summary>
	/// This class implements a simple light-weighted controller which checks,
	/// whether a editor (core) object owns a valid license.
	/// </summary>
	public sealed class ValidatingLicenseController : ILicenseController
	{
		/// <summary>
		/// Delegates the check to InternalUtilities.CheckLicense; note the argument order there is
		/// working context first, then core object.
		/// </summary>
		bool ILicenseController.HasValidLicense( ICoreObject coreObject, IWorkingContext workingContext )
		{
			return InternalUtilities.CheckLicense( workingContext, coreObject );
		}
	}
}
