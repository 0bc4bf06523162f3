/*
 * Answers whether online persistence access is allowed in a working context.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public interface IOnlinePersistenceAccess
    {
        bool IsAllowed(IWorkingContext workingContext);
    }
}
