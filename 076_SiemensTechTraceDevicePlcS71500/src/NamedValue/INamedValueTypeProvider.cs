using System;
using System.Collections.Generic;
using Siemens.TechTrace.Device.Plc.S71500.NamedValue.EventArg;
using Siemens.TechTrace.Editor.Interfaces.Sampling;

namespace Siemens.TechTrace.Device.Plc.S71500.NamedValue 
{
    /// <summary>
    /// Provides functionality to obtain information about local defined enumeraions to provide a kind of pseudo value check.
    /// </summary>
    internal interface INamedValueTypeProvider : IDisposable
    {
        /// <summary>
        /// Fired when the value of a named value type has changed by the user (using structure editor).
        /// </summary>
        event EventHandler<ChangeNamedValuesEventArgs> NamedValueTypeChanged;

        /// <summary>
        /// Returns true, if a named value type is used or is potentially used (initialization are the only places this method is used)  by configuration.
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns>True, if the data type is a named value type</returns>
        bool IsNamedValueType(string dataType);
     
        /// <summary>
        /// Returns the enum values.
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        IDictionary<string, ValueUnion> GetNamedValues(string dataType);
    }
}
