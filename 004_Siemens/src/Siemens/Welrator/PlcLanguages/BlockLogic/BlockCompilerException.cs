using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Raised when the code of a block cannot be generated; the STL code generation logs it as an internal
    /// compiler error and stops.
    /// </summary>
    [Serializable]
    internal class BlockCompilerException : Exception
    {
        public BlockCompilerException(string message) : base(message) { }
    }
}
