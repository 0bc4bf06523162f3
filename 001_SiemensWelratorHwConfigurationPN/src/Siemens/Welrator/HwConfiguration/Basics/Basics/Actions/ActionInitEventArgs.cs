using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>Tells an object's ACFs that the object takes part in an action.</summary>
    public class ActionInitEventArgs : EventArgs
    {
        public ActionInitEventArgs(IActionManager actionManager, IActionData actionData)
        {
            ActionManager = actionManager;
            ActionData = actionData;
        }

        public IActionManager ActionManager { get; }

        public IActionData ActionData { get; }
    }
}
