using System;

namespace Siemens.TechTrace.Device.Plc.S71500.NamedValue.EventArg
{
    /// <summary>Tells which named value type (a user enumeration) the user changed.</summary>
    internal class ChangeNamedValuesEventArgs : EventArgs
    {
        public ChangeNamedValuesEventArgs(string changedNamedValueTypeName)
        {
            ChangedNamedValueTypeName = changedNamedValueTypeName;
        }

        public string ChangedNamedValueTypeName { get; }
    }
}
