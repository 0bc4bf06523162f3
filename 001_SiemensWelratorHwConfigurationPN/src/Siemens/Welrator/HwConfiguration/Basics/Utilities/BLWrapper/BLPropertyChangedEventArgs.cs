using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>The value a business-logic property had before a change and the one it has now.</summary>
    public class BLPropertyChangedEventArgs<T> : EventArgs
    {
        public BLPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }

        public T NewValue { get; }
    }
}
