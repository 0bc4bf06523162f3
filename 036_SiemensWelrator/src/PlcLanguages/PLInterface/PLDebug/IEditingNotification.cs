/*
 * Asks whether a code block or core object may be changed within a given view working context.
 */
namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    public interface IEditingNotification
    {
        bool CanChanging(IWorkingContext viewWorkingContext, ICodeBlock codeBlock);

        bool CanChanging(IWorkingContext viewWorkingContext, ICoreObject coreObject);
    }
}
