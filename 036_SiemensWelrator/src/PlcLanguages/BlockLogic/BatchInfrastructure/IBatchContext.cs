using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BatchInfrastructure
{
    /// <summary>
    /// Provides Compile stuff
    /// </summary>
    public interface IBatchContext
    {
        /// <summary>
        /// Returns if block is changed since last compilation
        /// </summary>
        /// <param name="block">Block in question</param>
        /// <returns>True if block needs to be compiled</returns>
        bool IsCompileRequired(IBlock block);
    }
}
