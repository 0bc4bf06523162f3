/*
 * Reports whether an environment variable holds a value that bool.TryParse reads as true, such as
 * "true" or " TRUE "; an unset or empty variable, "1" or "yes" give false.
 */
using System;

namespace Siemens.Welrator.Safety.Utilities.Common
{
    public static class EnvironmentVariableUtility
    {
        public static bool IsEnvironmentVariableActive(string variableName)
        {
            bool resultBinary;
            var resultString = Environment.GetEnvironmentVariable(variableName);
            return !string.IsNullOrEmpty(resultString) && bool.TryParse(resultString, out resultBinary) && resultBinary;
        }
    }
}
