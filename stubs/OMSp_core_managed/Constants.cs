// Stands in for the constants of the managed core wrapper of the framework's online object model
// (OMSp_core_managed; a native wrapper no registry serves): the job states the PLC debugging reads.
namespace OMSp_core_managed
{
    public static class Constants
    {
        public static class PLDebug
        {
            /// <summary>The state bits of a debugging job in the PLC; several can be set at once.</summary>
            [System.Flags]
            public enum JobState
            {
                ResultAvailable = 1,
                Stopped = 2,
                Done = 4
            }
        }
    }
}
