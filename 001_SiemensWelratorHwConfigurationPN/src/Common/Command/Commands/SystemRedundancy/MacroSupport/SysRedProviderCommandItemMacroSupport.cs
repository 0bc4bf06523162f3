/*
 * Writes the macro-script line that recreates one system-redundancy property adapter command item
 * from its property name. The name is validated and fixed in the constructor, so MacroText is the
 * same on every call.
 */
using System;
using System.IO;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SystemRedundancy.MacroSupport
{
    internal class SysRedProviderCommandItemMacroSupport : ICommandMacroItemSupport
    {
        public string PropertyName { get; }

        public SysRedProviderCommandItemMacroSupport(string propertyName)
        {
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentException("Property name cannot be null or empty", nameof(propertyName));
            }

            PropertyName = propertyName;
        }

        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (streamWriter == null)
            {
                throw new ArgumentNullException("streamWriter");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "index must greater than 0");
            }
            // With index 0 and property name PnIoMaximumTakeoverTime, the line is: var
            // getPropertyAdapterCommandItem0  =
            // sysRedGetPropertyAdapterCommand.GetSysRedPropertyAdapterCommandItem(PnIoMaximumTakeoverTime);
            // the name goes in without quotes.
            streamWriter.WriteLine(string.Format("var getPropertyAdapterCommandItem{0} {1}", index, MacroText));
        }

        protected internal string MacroText { get { return " = sysRedGetPropertyAdapterCommand.GetSysRedPropertyAdapterCommandItem(" + PropertyName + ");"; } }
    }
}
