/*
 * Event data that carries one created object, unchanged, as Value.
 */
using System;

namespace Siemens.TechTrace.Editor.Common.EventArg
{
    internal class ObjectCreatedEventArg : EventArgs
    {
        public object Value { get; }

        public ObjectCreatedEventArg(object instance)
        {
            Value = instance;
        }
    }
}
