using Siemens.Automation.Basics.DataBinding;
using System;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Describes a change of an attribute value.
    /// </summary>
    public class AttributeChangedArgs : EventArgs
    {
        /// <summary>
        /// Gets the name of the changed attribute.
        /// </summary>
        public string AttributeName { get; set; }

        /// <summary>
        /// Gets the new value of the attribute.
        /// </summary>
        public object AttributeNewValue { get; set; }

        /// <summary>
        /// Gets the old value of the attribute.
        /// </summary>
        public object AttributeOldValue { get; set; }

        /// <summary>
        /// Indiciates if the value was restored by an undo operation.
        /// </summary>
        public bool IsUndo { get; set; }
    }
}
