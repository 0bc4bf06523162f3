/*
 * Enumerable of tag tables narrowed by default-table flag or by name; both return the same
 * interface type, so calls chain.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Tags.DOLExternal.TagTable;

    public interface IFilterableTagTableCollection : IEnumerable<ITagTable>
    {
        IFilterableTagTableCollection FilterByIsDefaultTagTable(bool isDefaultTagTable);

        IFilterableTagTableCollection FilterByName(string tagTableName);
    }
}
