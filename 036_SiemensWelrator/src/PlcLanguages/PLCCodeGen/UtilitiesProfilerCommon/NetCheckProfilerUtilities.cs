namespace Siemens.Welrator.PlcLanguages.PLCCodeGen.UtilitiesProfilerCommon
{
    /// <summary>
    /// The net check profiler utilities of the PLC languages (named by FlgNetCheck.6).
    /// </summary>
    public class NetCheckProfilerUtilities
    {
    }
}
