using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization
{
    /// <summary>
    /// Checks of the arguments the net serialization is handed.
    /// </summary>
    internal static class CheckArgument
    {
        /// <summary>Throws <see cref="ArgumentNullException"/> when the argument is null.</summary>
        public static void NotNull(object argument, string argumentName)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }
    }
}
