// Stand-in for the host framework: makes the empty rows of a browsable grid.
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.EmptyRow
{
    public static class StandardEmptyRowBrowsableFactory
    {
        /// <summary>An empty row for the row browsable that shows the text in the column and runs the command when used.</summary>
        public static IBrowsable CreateExecuteCommandBrowsable(IBrowsable rowBrowsable, string propertyName, string text, string commandId, NameObjectCollection commandArguments)
        {
            return new ExecuteCommandBrowsable(rowBrowsable, propertyName, text, commandId, commandArguments);
        }
    }
}
