namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Interface for internal use of block header.
    /// </summary>
    public interface IBlockHeaderInternal : IBlockHeader
    {
        /// <summary>
        /// Returns all defined title or comment languages which are different from "neutral".
        /// </summary>
        IDictionary<CultureInfo, string> GetAllDefinedLanguagesOfTitle();

        /// <summary>
        /// Returns all defined comment languages which are different from "neutral".
        /// </summary>
        IDictionary<CultureInfo, string> GetAllDefinedLanguagesOfComment();
    }
}
