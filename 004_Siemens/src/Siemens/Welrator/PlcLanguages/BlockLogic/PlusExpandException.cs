using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Thrown when expanding the statements of a plus block into machine statements meets an operand, type or statement
    /// it cannot expand (the block compilers catch it and report the compile as failed).
    /// </summary>
    [Serializable]
    public class PlusExpandException : Exception
    {
        public PlusExpandException(string message)
            : base(message)
        {
        }
    }
}
