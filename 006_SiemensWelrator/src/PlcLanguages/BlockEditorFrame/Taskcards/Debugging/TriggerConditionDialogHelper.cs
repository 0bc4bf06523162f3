/*
 * Lets the user pick a debug trigger condition in a dialog and applies the choice to a breakpoint.
 * Both show methods go through ShowDialog, which builds the dialog from the device, block and
 * cross-reference data, hands on any allowed-condition settings stored by
 * SetAvailableTriggerConditions, and restores and saves the dialog layout under one settings node.
 * ApplyResult then turns the dialog result into a new trigger from the device and passes it to the
 * breakpoint service. SetAvailableTriggerConditions must be called before a show method to affect
 * that dialog.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Location;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    public class TriggerConditionDialogHelper : ITriggerConditionDialogSupport
    {
        /// <summary>
        /// Settings path under which the dialog's layout is restored before showing and saved after
        /// closing, shared by every dialog this helper opens.
        /// </summary>
        private const string c_LayoutSettingsNode = "Welrator/Lang/Frame/TriggerConditionDialog";

        private readonly IDebugDevice m_Device;
        private readonly ICodeBlock m_Block;
        private readonly IXRefInformation m_XRefInformation;
        private readonly ISettingsService m_SettingsService;
        private readonly IBreakpointService m_BreakpointService;

        /// <summary>
        /// Allowed-condition settings kept until the next dialog is shown; they are passed through
        /// unchanged, so null here reaches the dialog as null.
        /// </summary>
        private bool? m_EnableTriggerConditionNone;
        private bool? m_EnableTriggerConditionInstanceDb;
        private bool? m_EnableTriggerConditionCallPath;
        private bool? m_EnableTriggerConditionManual;
        
        public TriggerConditionDialogHelper(IDebugDevice device, ICodeBlock block, 
            IXRefInformation xRefInformation, ISettingsService settingsService, 
            IBreakpointService breakpointService)
        {
            m_Device = device;
            m_Block = block;
            m_XRefInformation = xRefInformation;
            m_SettingsService = settingsService;
            m_BreakpointService = breakpointService;
        }

        public bool ShowBreakpointDialog(IDebugTrigger defaultTrigger, out TriggerConditionDialogResult result)
        {
            // Only the breakpoint variant sets a caption; the block variant keeps the dialog's own
            // text.
            var title = new MultiLanguageString("DialogCaption_Breakpoints", typeof(TriggerConditionDialog));
            return ShowDialog(defaultTrigger, out result, title);
        }

        public bool ShowBlockDialog(IDebugTrigger defaultTrigger, out TriggerConditionDialogResult result)
        {
            return ShowDialog(defaultTrigger, out result);
        }

        public IBreakpointResult ApplyResult(IBreakPoint breakpoint, TriggerConditionDialogResult result)
        {
            // A new trigger is sent when a real condition was chosen, or when None was chosen but
            // the breakpoint already has one, which sends an empty trigger that clears it.
            // Choosing None on a breakpoint without a condition sends nothing and returns null.
            if (result.TriggerType != StatusTriggerConditionType.None || HasTriggerCondition(breakpoint))
            {
                var triggerCondition = CreateTriggerCondition(result);
                return m_BreakpointService.SetTriggerCondition(breakpoint, triggerCondition);
            }

            return null;
        }

        /// <summary>
        /// Stores the four flags and overwrites any earlier call, so omitted arguments become null
        /// again rather than keeping their previous values.
        /// </summary>
        public void SetAvailableTriggerConditions(bool? none = null, bool? instanceDb = null, bool? callPath = null, bool? manual = null)
        {
            m_EnableTriggerConditionNone = none;
            m_EnableTriggerConditionInstanceDb = instanceDb;
            m_EnableTriggerConditionCallPath = callPath;
            m_EnableTriggerConditionManual = manual;
        }

        private bool HasTriggerCondition(IBreakPoint breakpoint)
        {
            var existingTriggerCondition = breakpoint.TriggerCondition;
            // A trigger counts as set when it has a call path or a positive instance or global DB
            // number; a trigger object with all three empty counts as none.
            return existingTriggerCondition != null &&
                   (existingTriggerCondition.CallPath != null ||
                    existingTriggerCondition.InstanceDB > 0 ||
                    existingTriggerCondition.BlockDB > 0);
        }

        private IDisposable RestoreAndSaveLayout(TriggerConditionDialog dialog)
        {
            var layout = new DialogLayout(dialog, m_SettingsService, c_LayoutSettingsNode);
            layout.Restore();

            // The returned object saves the layout when disposed, so a using block around the
            // modal call saves the size and position after the dialog closes, whatever button
            // closed it.
            return OnDispose.Invoke(() => { layout.Save(); });
        }

        private bool ShowDialog(IDebugTrigger defaultTrigger, out TriggerConditionDialogResult result, MultiLanguageString dialogTitle = null)
        {
            if (defaultTrigger == null)
                throw new ArgumentNullException("defaultTrigger");

            using (var dialog = new TriggerConditionDialog(m_Device, m_Block, defaultTrigger, m_XRefInformation))
            {
                if (dialogTitle != null)
                {
                    dialog.MultiLanguageText = dialogTitle;
                }
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.SetAvailableTriggerConditions(m_EnableTriggerConditionNone,
                    m_EnableTriggerConditionInstanceDb,
                    m_EnableTriggerConditionCallPath,
                    m_EnableTriggerConditionManual);
                
                // The layout scope sits inside the dialog's using, so the layout is saved before
                // the dialog itself is disposed.
                using (RestoreAndSaveLayout(dialog))
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        result = dialog.GetResult();
                        return true;
                    }
                }
            }

            // Reached on Cancel or any other non-OK result; the caller gets a default result and
            // false.
            result = new TriggerConditionDialogResult();
            return false;
        }

        private IDebugTrigger CreateTriggerCondition(TriggerConditionDialogResult result)
        {
            // These defaults make the trigger empty unless the chosen type fills them, so a None
            // result produces a trigger with no path, instance DB 0 and global DB 0.
            CallPathEntry[] callPath = null;
            var instanceDb = 0;
            var globalDb = 0;
            var pathQuality = false;

            if (result.TriggerType == StatusTriggerConditionType.CallPath)
            {
                // A call-path choice with a null or empty path leaves the path null and the
                // quality partial.
                if (result.CallPath?.Count > 0)
                {
                    callPath = result.CallPath.Select(element => element.ToCallPathEntry()).ToArray();
                    pathQuality = result.CallPath.IsFullyQualified;
                }
            }
            else if (result.TriggerType == StatusTriggerConditionType.InstanceDb)
            {
                instanceDb = result.InstanceDB.Number;
            }

            var triggerCondition = m_Device.CreateTrigger();
            triggerCondition.CallPath = callPath;
            triggerCondition.InstanceDB = instanceDb;
            triggerCondition.BlockDB = globalDb;

            // Quality is full only for a non-empty call path marked fully qualified; every other
            // case, including instance-DB triggers, is marked partial.
            triggerCondition.PathQuality = pathQuality ? CallPathQuality.Full : CallPathQuality.Partial;

            return triggerCondition;
        }
    }
}
