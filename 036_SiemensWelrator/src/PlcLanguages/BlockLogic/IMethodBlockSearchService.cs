namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// I interface for searching for a method block.
    /// </summary>
    public interface IMethodBlockSearchService
    {
        /// <summary>
        /// Tries to find method block by name.
        /// </summary>
        /// <param name="name">The name of the method block searched.</param>
        /// <param name="methodBlock">The found method block if search was successful.</param>
        /// <returns>True, if method block was found. False otherwise.</returns>
        bool TryFindMethodBlockByName(string name, out IMethodBlock methodBlock);
    }
}
