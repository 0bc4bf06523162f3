/*
 * Defines an assembly-internal exception for control flow graph errors, with the usual three
 * constructors.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
    using System;

    [Serializable]
    internal class ControlFlowGraphException : Exception
    {
        internal ControlFlowGraphException(string msg) : base(msg)
        {
        }

        internal ControlFlowGraphException()
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException so the original failure stays visible.
        /// </summary>
        internal ControlFlowGraphException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
