/*
 * Works like IActiveViewFrameDetourFactory, except that Create takes the IViewFrame to use; it
 * also returns an IDisposable.
 */
using Siemens.Automation.FrameApplication;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IDynamicActiveViewFrameDetourFactory
    {
        IDisposable Create(IViewFrame viewFrame);
    }
}
