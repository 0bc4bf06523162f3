/*
 * Mutable holder for a command's UI state: display text, icon, and the visible, enabled, checked
 * and radio-checked flags, all plain auto-properties with no logic.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Defines the UI update for a command.
    /// </summary>
    public sealed class CommandUIUpdate : ICommandUIUpdate
    {
        public MultiLanguageString Text { get; set; }
        public Icon Icon { get; set; }

        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public bool Checked { get; set; }
        public bool RadioChecked { get; set; }
    }
}
