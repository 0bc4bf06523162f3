// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IOamJob: a cyclic
// or continuous control-and-monitor job on a connected device; Start and Stop give the online error code (0: no
// error).
using System;

namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamJob : IDisposable
    {
        int Start();

        /// <summary>The items the job runs.</summary>
        IOamJobItems Items { get; }

        int Stop();
    }
}
