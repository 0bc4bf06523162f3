/*
 * Public provider that resolves an IWorkingContext for a given ICoreObject.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    public interface IViewWorkingContextProvider
    {
        IWorkingContext GetViewWorkingContext(ICoreObject coreObject);
    }
}
