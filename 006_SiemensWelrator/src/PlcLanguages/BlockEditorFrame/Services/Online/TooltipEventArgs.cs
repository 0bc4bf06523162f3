/*
 * Carries the complete tooltip text, online value included, for a tooltip update request.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    public class TooltipEventArgs : EventArgs
    {
        public string TooltipText { get; private set; }

        public TooltipEventArgs(string tooltipText)
        {
            TooltipText = tooltipText;
        }
    }
 }
