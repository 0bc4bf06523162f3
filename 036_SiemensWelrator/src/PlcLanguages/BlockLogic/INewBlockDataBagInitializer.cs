namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Initializes the supported features of a new block (DB, FB, FC)
    /// </summary>
    public interface INewBlockDataBagInitializer
    {
        /// <summary>
        /// Initializes the supported features of a new block (DB, FB, FC)
        /// </summary>
        void Initialize(ICodeBlock codeBlock, bool setDefaultTemplate);
    }
}
