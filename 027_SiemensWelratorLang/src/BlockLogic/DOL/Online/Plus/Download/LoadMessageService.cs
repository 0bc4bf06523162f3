/*
 * Manages one named category line in the preview dialog's message headline that offers a choice
 * between a PLC and a PLC simulation target. AddPlcSimulationAdvancedMessage looks the line up by
 * name and creates it only if it is absent, so repeated calls add no duplicates.
 * IsPlcSimulationAdvancedDownloadSelected later reads that line's combo selection, which means it
 * returns false until the line has been added. Without a headline, both methods return false.
 */
using System;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class LoadMessageService : ILoadMessageService
    {
        #region Construction

        public LoadMessageService(Automation.DomainServices.ILoadMessageHeadline previewDialogMessageHeadline)
        {
            // A null headline is stored as given, which turns both public methods into no-ops that
            // return false.
            m_MessageHeadline = previewDialogMessageHeadline;
        }

        #endregion

        #region ILoadMessageService

        public bool AddPlcSimulationAdvancedMessage()
        {
            if (m_MessageHeadline == null)
            {
                return false;
            }

            // add new message category line
            ILoadMessageCategoryLine categoryLine = m_MessageHeadline.LookForCategoryLine(c_CategoryLineName);
            if (categoryLine == null)
            {
                // The same constant serves as the lookup key and as the third argument, and the
                // evaluation delegate is attached to the new line.
                categoryLine = m_MessageHeadline.AddCategoryLine(c_CategoryLineName, c_FeedbackBlocklogic, c_CategoryLineName, EvaluateLoadConditionComboBoxForPlcSimAdvanced);
                
            }

            // False means AddCategoryLine returned null; an existing line counts as success.
            return categoryLine != null;  // success
        }

        public bool IsPlcSimulationAdvancedDownloadSelected()
        {
            if (m_MessageHeadline == null)
            {
                return false;
            }

            ILoadMessageCategoryLine categoryLine = m_MessageHeadline.LookForCategoryLine(c_CategoryLineName);
            if (categoryLine == null)
            {
                return false;
            }

            // Selection index 1 means simulation; index 0 and any other value give false.
            return (((ILoadMessage)categoryLine).SelectedComboBoxItem == (int)ComboBoxItem.PlcSimulationAdvanced);
        }

        private static bool EvaluateLoadConditionComboBoxForPlcSimAdvanced(ILoadMessage loadMessage)
        {
            if (loadMessage == null)
            {
                throw new ArgumentNullException(nameof(loadMessage));
            }

            // Both known items mark the message ready, so neither choice triggers a further
            // dialog. An unknown index returns false without changing ReadyForLoad.
            if (loadMessage.SelectedComboBoxItem == (int)ComboBoxItem.PLC)
            {
                loadMessage.ReadyForLoad = LoadMessageStatus.ReadyForLoad;
                return true;
            }

            if (loadMessage.SelectedComboBoxItem == (int)ComboBoxItem.PlcSimulationAdvanced)
            {
                loadMessage.ReadyForLoad = LoadMessageStatus.ReadyForLoad;
                return true;
            }

            return false;
        }

        #endregion

        #region Implementation

        private enum ComboBoxItem : int
        {
            PLC = 0,
            PlcSimulationAdvanced = 1,
        }

        /// <summary>
        /// This name is both the key for LookForCategoryLine and the identity of the line, so
        /// changing it breaks the lookup of lines added earlier in the same headline.
        /// </summary>
        private const string c_CategoryLineName = "CategoryLineLoadConditionPLCSimulationAdvancedForMemCard";
        private const string c_FeedbackBlocklogic = "FeedbackBlocklogic";
        private readonly ILoadMessageHeadline m_MessageHeadline;

        #endregion
    }
}
