/*
 * Declares a leveled logging contract with format arguments and method start and end markers.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug {
    
    public interface ITracer
    {
        void Log(TraceLevel level, string message, params object[] args);
        void LogMethodStart();
        void LogMethodEnd();
    }
    
    public enum TraceLevel
    {
        /// <summary>
        /// No member has the value 2.
        /// </summary>
        Debug = 0, Info = 1, Warning = 3, Error = 4
    }

}
