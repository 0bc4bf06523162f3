using System;

namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Checks of what the block interface's operations are given.
    /// </summary>
    internal static class Verify
    {
        /// <summary>
        /// Throws when the argument does not suit the operation (the condition, checked by the caller, is false).
        /// </summary>
        public static void ArgumentOperation(bool condition)
        {
            if (!condition)
            {
                throw new ArgumentException("The argument does not suit the operation.");
            }
        }
    }
}
