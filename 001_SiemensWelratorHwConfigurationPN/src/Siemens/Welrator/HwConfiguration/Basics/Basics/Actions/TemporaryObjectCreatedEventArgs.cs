using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>An exchange built the temporary object of an item (<see cref="IActionDataExchangeItem.TemporaryObject"/>).</summary>
    public class TemporaryObjectCreatedEventArgs : EventArgs
    {
        public TemporaryObjectCreatedEventArgs(IActionDataExchangeItem item)
        {
            Item = item;
        }

        public IActionDataExchangeItem Item { get; }
    }
}
