using System;

namespace Siemens.Welrator.Lang.Online.Scheduling
{
    /// <summary>
    /// Represents a scheduling error.
    /// </summary>
    [Serializable]
    public class SchedulingException : Exception
    {
        /// <summary>
        /// Creates an instance of <see cref="Siemens.Welrator.Lang.Online.Scheduling.SchedulingException"/>.
        /// </summary>
        public SchedulingException(string message)
            : base(message)
        {
        }
    }
}
