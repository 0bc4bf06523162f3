/*
 * Settings shared by all channels: a grouping flag, parameter separator positions, column headers
 * and a child-row count, with Clear to reset them.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces
{
    internal interface ICommonChannelsInfo
    {
        bool HasChannelGrouping { get; set; }

        IList<byte> ParameterSeparator { get; set; }

        IList<MultiLanguageString> ColumnHeaders { get; set; }

        /// <summary>
        /// This is an int, unlike the byte ChildRows of IChannelsGridDetails, so assigning it there
        /// needs an explicit cast, which truncates values above 255.
        /// </summary>
        int ChildRows { get; set; }

        void Clear();
    }
}
