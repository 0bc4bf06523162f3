/*
 * Supplies tooltips for the FCommunication grid's column headers and body cells. Both overrides
 * fall back to StandardToolTipSupport when they lack the inputs they need. Otherwise they pass the
 * cell's column identifier to CurrenToolTipInfo, which pairs a multi-language text with an online
 * help entry for each of the seven known columns. Row header tips are left to the base class,
 * since only the column header and body handlers are overridden.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Support
{
    internal class FCommunicationToolTipSupport : StandardToolTipSupport
    {
        /// <see cref="StandardToolTipSupport.OnRequiredForGridParts"/>.
        protected override GridParts OnRequiredForGridParts { get { return GridParts.Body | GridParts.RowHeader | GridParts.ColumnHeader; } }

        /// <see cref="StandardToolTipSupport.OnCreateColumnHeaderToolTipInfo"/>.
        protected override ToolTipInfo OnCreateColumnHeaderToolTipInfo(IGridColumnHeader columnHeader, GridToolTipInfoEventArgs eventArgs)
        {
            // A missing header or missing event arguments go to the base implementation before
            // eventArgs.Cell is read.
            if (columnHeader == null || eventArgs == null)
            {
                return base.OnCreateColumnHeaderToolTipInfo(columnHeader, eventArgs);
            }

            // The identifier comes from eventArgs.Cell, not from columnHeader, so headers and body
            // cells share one lookup.
            return CurrenToolTipInfo(eventArgs.Cell.ColumnIdentifier);
        }

        /// <see cref="StandardToolTipSupport.OnCreateBodyToolTipInfo"/>.
        protected override ToolTipInfo OnCreateBodyToolTipInfo(IGrid body, GridToolTipInfoEventArgs eventArgs)
        {
            // Besides null inputs, a request whose Reason is None also goes to the base, so only a
            // real tooltip reason triggers the column lookup.
            if (body == null || eventArgs == null || eventArgs.Reason == ToolTipReason.None)
            {
                return base.OnCreateBodyToolTipInfo(body, eventArgs);
            }
            return CurrenToolTipInfo(eventArgs.Cell.ColumnIdentifier);
        }

        /// <summary>
        /// Compares with string.Equals, which is ordinal and case-sensitive, in a fixed chain, and
        /// each match builds a new ToolTipInfo with that column's text key and help entry. A null
        /// identifier throws NullReferenceException at the first comparison. An identifier matching
        /// none of the seven columns throws ArgumentOutOfRangeException, with the identifier as the
        /// parameter name.
        /// </summary>
        private ToolTipInfo CurrenToolTipInfo(string columnIdentifier)
        {
            if (columnIdentifier.Equals(CommunicationAdapterNames.CommunicationNamePropertyAdapter))
            {
                return new ToolTipInfo(
                    new MultiLanguageString("CommunicationNameBasicToolTip", typeof(FailsafeCommunicationsLeaf)),
                    Constant.OnlineHelp.FCommunications.Name);
            }
            if (columnIdentifier.Equals(CommunicationAdapterNames.CommunicationSendStringPropertyAdapter))
            {
                return new ToolTipInfo(
                    new MultiLanguageString("CommunicationSendBasicToolTip", typeof(FailsafeCommunicationsLeaf)),
                    Constant.OnlineHelp.FCommunications.VariableSend);
            }
            if (columnIdentifier.Equals(CommunicationAdapterNames.CommunicationRcvStringPropertyAdapter))
            {
                return new ToolTipInfo(
                    new MultiLanguageString("CommunicationRcvBasicToolTip", typeof(FailsafeCommunicationsLeaf)),
                    Constant.OnlineHelp.FCommunications.VariableReceive);
            }
            if (columnIdentifier.Equals(CommunicationAdapterNames.CommunicationTimeoutPropertyAdapter))
            {
                return new ToolTipInfo(
                    new MultiLanguageString("CommunicationTimeoutBasicToolTip", typeof(FailsafeCommunicationsLeaf)),
                    Constant.OnlineHelp.FCommunications.Timeout);
            }
            // Uses the same "CommunicationGuid" literal as FCommunicationColumnSupport, so the two
            // must stay in step for the GUID column to get its tip.
            if (columnIdentifier.Equals("CommunicationGuid"))
            {
                return new ToolTipInfo(
                    new MultiLanguageString("CommunicationUuidBasicToolTip", typeof(FailsafeCommunicationsLeaf)),
                    Constant.OnlineHelp.FCommunications.Uuid);
            }
            if (columnIdentifier.Equals(CommunicationAdapterNames.CommunicationDirectionPropertyAdapter))
            {
                return new ToolTipInfo(
                    new MultiLanguageString("CommunicationDirectionBasicToolTip", typeof(FailsafeCommunicationsLeaf)),
                    Constant.OnlineHelp.FCommunications.Direction);
            }
            if (columnIdentifier.Equals(CommunicationAdapterNames.CommunicationUdtSelectionPropertyAdapter))
            {
                return new ToolTipInfo(
                    new MultiLanguageString("CommunicationUdtSelectionBasicToolTip", typeof(FailsafeCommunicationsLeaf)),
                    Constant.OnlineHelp.FCommunications.FUdt);
            }
            throw new ArgumentOutOfRangeException(columnIdentifier);
        }
    }
}
