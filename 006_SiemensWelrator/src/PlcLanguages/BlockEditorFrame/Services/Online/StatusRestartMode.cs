/*
 * Names three ways a status restart can happen: delayed, immediate, or an immediate stop and
 * start.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    public enum StatusRestartMode
    {
        RestartDelay, RestartImmediate, StartStopImmediate
    }
}
