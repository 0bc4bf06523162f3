/*
 * Public check that returns, as a bool, whether an ICoreObject has a valid license in a given
 * IWorkingContext.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Licensing
{
    public interface ILicenseController
    {
        bool HasValidLicense(ICoreObject coreObject, IWorkingContext workingContext);       
    }
}
