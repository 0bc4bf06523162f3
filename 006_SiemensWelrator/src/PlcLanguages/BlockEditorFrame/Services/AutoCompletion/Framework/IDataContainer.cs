/*
 * Query-style contract: Where and OrderBy each return another IDataContainer, so calls chain, and
 * Select ends the chain by yielding an IDataCollection of TData.
 */
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    internal interface IDataContainer<TData>
    {
        IDataContainer<TData> Where(AutoCompletionFilter filter);
        IDataContainer<TData> OrderBy(params SortOrder[] orders);
        IDataCollection<TData> Select();
    }
}
