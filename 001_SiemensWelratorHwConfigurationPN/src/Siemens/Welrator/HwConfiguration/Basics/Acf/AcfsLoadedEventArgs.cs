using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>The ACFs of an object are loaded: its ACF manager, and the action (and its manager) that loaded them.</summary>
    public class AcfsLoadedEventArgs : EventArgs
    {
        public AcfsLoadedEventArgs(IAcfManager acfManager, IActionManager actionManager, IActionData actionData)
        {
            AcfManager = acfManager;
            ActionManager = actionManager;
            ActionData = actionData;
        }

        public IAcfManager AcfManager { get; }

        public IActionManager ActionManager { get; }

        public IActionData ActionData { get; }
    }
}
