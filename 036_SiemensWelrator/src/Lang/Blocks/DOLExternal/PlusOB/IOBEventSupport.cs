/*
 * Looks up the event handlers of one event instance and returns them as an ICoreObjectCollection,
 * so one event can map to several handler objects.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Identification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal.PlusOB
{
    public interface IOBEventSupport
    {
        ICoreObjectCollection GetEventHandler(ICoreObject eventInstance);
    }
}
