using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Automation.ObjectFrame.Events;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Event handler after deleting block(s).
    /// </summary>
    [PublicUse]
    public delegate void BlockDeletedEventHandler(object sender, CoreObjectCollectionEventArgs args);
}
