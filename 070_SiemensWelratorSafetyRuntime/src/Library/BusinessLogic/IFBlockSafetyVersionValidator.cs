/*
 * Validates block safety versions. CanValidate checks whether a validator applies, Validate
 * returns a status, and a parameterless event signals changes. The file also declares a consumer
 * that is notified of system version changes.
 */
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	internal interface IFBlockSafetyVersionValidator
	{
		BlockSafetyVersionStatus Validate();
		bool CanValidate(Siemens.Welrator.Safety.Interface.FOM.IFBlock blockToValidate);
		event FBlockSafetyVersionValidationChanged SafetyVersionChanged;
	}

	internal delegate void FBlockSafetyVersionValidationChanged();

	internal interface IBlockValidationConsumer
	{
		void NotifyOnSafetySystemVersionChanged();
	}
}
