// Stands in for the host framework's tool tip manager of a grid part: asks its handlers for a cell's tip,
// and passes on the links clicked in a tip.
using System;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class GridToolTipManager : IToolTipNotifications<GridToolTipInfoEventArgs>
    {
        public event EventHandler<GridToolTipInfoEventArgs> ToolTipInfoRequest;
        public event EventHandler<LinkClickedEventArgs> LinkClicked;

        /// <summary>The tip text of a cell, as the handlers leave it.</summary>
        public string RequestToolTip(object sender, CellIdentifier cell, string originalText)
        {
            var args = new GridToolTipInfoEventArgs(cell, originalText);
            ToolTipInfoRequest?.Invoke(sender, args);
            return args.ToolTipText;
        }

        public void OnLinkClicked(object sender, LinkClickedEventArgs e) => LinkClicked?.Invoke(sender, e);
    }
}
