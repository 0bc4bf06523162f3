/*
 * Creates a timer that fires once after the given interval.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Timers
{
    internal interface ITimerFactory
    {
        ITimer CreateOneShotTimer(TimeSpan interval);
    }
}
