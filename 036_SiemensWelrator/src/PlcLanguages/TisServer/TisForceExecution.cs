namespace Siemens.Welrator.PlcLanguages.TisServer
{
    using System;

    /// <summary>
    /// How a PLUS watch job goes on at violations: Stop is the base, Ignore and Force are added to it.
    /// </summary>
    [Flags]
    public enum TisForceExecution
    {
        Stop = 0,
        Ignore = 1,
        Force = 2,
        ForceIgnore = Force | Ignore,
    }
}
