using System.Collections.Generic;
using System.Diagnostics;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>The text snap-in's shared parts: its time measurement of long steps (language creation ...).</summary>
    internal sealed class SnapInMain
    {
        private SnapInMain()
        {
        }

        public static SnapInMain Instance { get; } = new SnapInMain();

        public TimeDebugManager DebugManager { get; } = new TimeDebugManager();
    }

    /// <summary>Measures how long named steps take and traces the time when a step ends.</summary>
    internal sealed class TimeDebugManager
    {
        private readonly Dictionary<string, Stopwatch> running = new Dictionary<string, Stopwatch>();

        public void TimeDebugStart(string key)
        {
            this.running[key] = Stopwatch.StartNew();
        }

        public void TimeDebugEnd(string key, string text)
        {
            if (this.running.TryGetValue(key, out Stopwatch stopwatch))
            {
                this.running.Remove(key);
                Trace.WriteLine(text + ": " + stopwatch.ElapsedMilliseconds + " ms", "TimeDebug");
            }
        }
    }
}
