namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    #region Using directive
    using System.IO;
    using System.Text;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Utilities.CommonUtil.Files;
    using Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource;
    #endregion  Using directive

    #region IFileHandler
    /// <summary>
    /// Interface which encapsulate write file operation
    /// </summary>
    internal interface IFileHandler
    {
        /// <summary>
        /// Creates the stream writer.
        /// </summary>
        /// <param name="filepath">The filepath.</param>
        /// <param name="encoding">The encoding.</param>
        /// <returns>Stream Writer</returns>
        StreamWriter CreateStreamWriter(string filepath, Encoding encoding);

        /// <summary>
        /// Gets a value indicating whether this instance is temporary file stream.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is temporary file stream; otherwise, <c>false</c>.
        /// </value>       
        bool IsTemporaryFileStream { get; }

        /// <summary>
        /// Copies the back and delete temp file it self.
        /// </summary>
        /// <param name="filepath">The filepath.</param>
        void CopyBackAndDeleteTempFile(string filepath);
    }
    #endregion
}
