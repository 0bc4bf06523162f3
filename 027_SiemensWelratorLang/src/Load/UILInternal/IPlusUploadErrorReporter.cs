/*
 * Declares a reporter that shows an upload error and is told whether it is the last one.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.UILInternal
{
    internal interface IPlusUploadErrorReporter
    {
        void ShowError(bool isLastError);
    }
}
