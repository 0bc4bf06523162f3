/*
 * Saves a dialog's width and height to a settings service and restores them later, under two keys
 * built from a node name passed in. Restore applies a stored value only when it differs from that
 * setting's default, so a size that was never saved leaves the dialog at its own size. Save writes
 * the dialog's current size back.
 */
using System;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    /// <summary>
    /// Helper class for encapsulating save/restore of
    /// dialog layout size.  
    /// </summary>
    internal sealed class DialogLayout
    {
        #region Constants

        private const string c_WidthSettingAppendix = "/Width";
        private const string c_HeightSettingAppendix = "/Height";

        #endregion Constants

        #region Fields

        private readonly DialogWindow m_Dialog;
        private readonly ISettingsService m_SettingsService;
        private readonly string m_WidthSetting;
        private readonly string m_HeightSetting;

        #endregion Fields

        public DialogLayout(DialogWindow dialog, ISettingsService settingsService, string settingNode)
        {
            if (dialog == null)
                throw new ArgumentNullException("dialog");

            if (settingsService == null)
                throw new ArgumentNullException("settingsService");

            m_Dialog = dialog;
            m_SettingsService = settingsService;

            // The keys are the node followed by a fixed suffix, so a node "Debug/Trace" gives
            // "Debug/Trace/Width" and "Debug/Trace/Height"; settingNode is not checked, and a null
            // node gives just "/Width" and "/Height".
            m_WidthSetting = settingNode + c_WidthSettingAppendix;
            m_HeightSetting = settingNode + c_HeightSettingAppendix;
        }

        /// <summary>
        /// Restores the windows size (0/0 not set -> default size will be taken)
        /// </summary>
        public void Restore()
        {
            var width = m_SettingsService.GetValue<int>(m_WidthSetting);
            // A stored value equal to the default is treated as not set, so the dialog keeps
            // whatever width it already has.
            if (width != m_SettingsService.GetDefaultValue<int>(m_WidthSetting))
                m_Dialog.Width = width;

            var height = m_SettingsService.GetValue<int>(m_HeightSetting);
            if (height != m_SettingsService.GetDefaultValue<int>(m_HeightSetting))
                m_Dialog.Height = height;
        }

        public void Save()
        {
            // Writes the live Width and Height so that the next Restore with the same node can
            // reapply them.
            m_SettingsService.SetValue(m_WidthSetting, m_Dialog.Width);
            m_SettingsService.SetValue(m_HeightSetting, m_Dialog.Height);
        }
    }
}
