/*
 * Defines the exception type for errors of the configuration object model, with message-only and
 * message-plus-inner-exception constructors, marked serializable.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>An error of the hardware configuration's object model.</summary>
    [Serializable]
    public class ConfigException : Exception
    {
        public ConfigException(string message)
            : base(message)
        {
        }

        public ConfigException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
