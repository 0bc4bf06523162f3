// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface ICanCopyHook, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
using System;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface ICanCopyHook
    {
        bool OnCanCopy(Action action, ICoreObject sourceObject, ICoreObject targetParent, ICopyContext copyContext);
    }
}
