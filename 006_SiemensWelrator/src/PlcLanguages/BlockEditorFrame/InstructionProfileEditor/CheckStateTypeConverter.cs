using System;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Converts the check state of the "Selected" property to and from its text and offers the check states as the
    /// property's values.
    /// </summary>
    internal class CheckStateTypeConverter : EnumConverter
    {
        public CheckStateTypeConverter(Type type) : base(type)
        {
        }
    }
}
