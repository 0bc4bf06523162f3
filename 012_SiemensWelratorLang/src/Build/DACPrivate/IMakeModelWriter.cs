using System;
using Siemens.Welrator.Lang.Build.DACPrivate.Data;

namespace Siemens.Welrator.Lang.Build.DACPrivate
{
    /// <summary>
    /// Writes the make model of a target and returns the version it was stored under.
    /// </summary>
    public interface IMakeModelWriter : IDisposable
    {
        Guid Write(MakeModel data);
    }
}
