using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Model
{
    /// <summary>
    /// Grid attributes for a channel section. Rows, ChildRows and Columns are bytes, so each is
    /// limited to 0 to 255.
    /// </summary>
    internal class ChannelsGridDetails : IChannelsGridDetails
    {
        /// <summary>
        /// Gets or sets value indicating whether grid attribute has channel grouping or not
        /// </summary>
        public bool HasGrouping { get; set; }

        /// <summary>
        /// Gets or sets grid attribute row count
        /// </summary>
        public byte Rows { get; set; }

        /// <summary>
        /// Gets or sets grid attribute child row count
        /// </summary>
        public byte ChildRows { get; set; }

        /// <summary>
        /// Gets or sets grid column count
        /// </summary>
        public byte Columns { get; set; }

        /// <summary>
        /// Gets or Sets ChannelsColumnSeparator
        /// </summary>
        public IList<byte> ColumnSeparator { get; set; }

        /// <summary>
        /// Get or Sets list of multilanguage strings of columnheaders.
        /// </summary>
        public IList<MultiLanguageString> MultiColumnHeaders { get; set; }
    }
}
