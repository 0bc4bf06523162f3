/*
 * Single-call form of that query shape: one method takes a filter and sort orders together and
 * returns the IDataCollection directly.
 */
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    internal interface IDataSource<TData>
    {
        IDataCollection<TData> ExecuteFilter(AutoCompletionFilter constraint, SortOrder[] orders);
    }
}
