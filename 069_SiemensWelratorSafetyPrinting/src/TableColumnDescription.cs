/*
 * Holds one table column's title resource id, set once in the constructor, which rejects null with
 * ArgumentNullException.
 */
using System;

namespace Siemens.Welrator.Safety.Printing
{
    internal class TableColumnDescription
    {
        public string TitleResourceId { get; private set; }

        public TableColumnDescription(string titleResourceId)
        {
            this.TitleResourceId = titleResourceId ?? throw new ArgumentNullException(nameof(titleResourceId));
        }
    }
}
