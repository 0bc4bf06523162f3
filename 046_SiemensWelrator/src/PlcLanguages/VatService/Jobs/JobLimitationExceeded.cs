/*
 * Handler signature taking a sender and JobLimitationResultArgs;
 * IVarTableInternal.OnJobLimitationExceeded fits it.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
	internal delegate void JobLimitationExceeded(object sender, JobLimitationResultArgs args);
}
