using System;
using Siemens.Welrator.Lang.Build.DACPrivate.Data;

namespace Siemens.Welrator.Lang.Build.DACPrivate
{
    /// <summary>
    /// Reads the make model stored for a target; one reader for one Read.
    /// </summary>
    public interface IMakeModelReader : IDisposable
    {
        /// <summary>An empty model when none was stored.</summary>
        MakeModel Read();

        Guid MakeModelVersion();

        bool IsInitialized { get; }
    }
}
