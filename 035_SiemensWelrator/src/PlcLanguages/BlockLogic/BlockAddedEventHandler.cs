using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Automation.ObjectFrame.Events;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The event handler, which is fired when a block is added.
    /// </summary>
    [PublicUse]
    public delegate void BlockAddedEventHandler(object sender, CoreObjectCollectionEventArgs args);
}
