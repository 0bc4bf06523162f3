namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    #region Using Directive
    using System.Collections.Generic;
    using Automation.ObjectFrame;
    #endregion Using Directive

    #region IGenerateSourceParameterProvider
    /// <summary>
    /// provides the parameter for the generate source
    /// </summary>
    internal interface IGenerateSourceParameterProvider
    {
        /// <summary>
        /// Gets the filepath and validate - it should be valid for read/write.
        /// </summary>
        /// <param name="expectedFileType">The extension.</param>
        /// <returns>path of the file</returns>
        string GetAndValidateFilePath(SourceFileType expectedFileType);

        /// <summary>
        /// Gets and validates the block list.
        /// </summary>
        /// <returns>The validated block list.</returns>
        IList<ICoreObject> GetAndValidateBlockList();

        /// <summary>
        /// Gets the generate option.
        /// </summary>
        /// <returns>Generate Option for a block</returns>
        GenerateOption GetGenerateOption();
    }
    #endregion IGenerateSourceParameterProvider
}
