/*
 * Enters and leaves debug mode and requests values for a debug job, returning a bool.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    public interface IDebuggable
    {
        void EnterDebugMode();
        void LeaveDebugMode();
        bool RequestDebugValues(IDebugJob debugJob);
    }
}
