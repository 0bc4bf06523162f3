using System;

namespace Siemens.Welrator.AlarmServices.Exceptions
{
    /// <summary>The alarm services could not do what was asked of them (e.g. create an alarm whose number is taken).</summary>
    [Serializable]
    public class AlarmServicesException : Exception
    {
        public AlarmServicesException()
        {
        }

        public AlarmServicesException(string message)
            : base(message)
        {
        }

        public AlarmServicesException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
