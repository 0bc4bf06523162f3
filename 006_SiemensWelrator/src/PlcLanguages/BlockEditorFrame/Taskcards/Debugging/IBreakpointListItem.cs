/*
 * One entry in the breakpoint list of the debugging task card. It wraps an IBreakPoint together
 * with display state such as location text, line color and selection. It offers comparisons by
 * halt address and by breakpoint, navigation to its location, and layout of its controls within a
 * given rectangle.
 */
using System;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    public interface IBreakpointListItem : IDisposable
    {
        bool Actual { get; } 
        IBreakPoint Breakpoint { get; }
        bool HasTriggerCondition { get; }
        Color LineColor { get; set; }
        MultiLanguageString LocationText { get; }
        bool Selected { get; }
        bool HasTheSameAddress(IHaltAddress haltAddress);
        bool IsTextualItem();
        bool HasTheBreakpoint(IBreakPoint breakpoint);
        void CallGotoLocation();
        Rectangle PerformControlsLayout(Rectangle originalRectangle);
    }
}
