namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The compiler settings of one block (<see cref="Block.GetCompilerSettings"/>). Export reads them as one
    /// text (<see cref="Read"/>), import stores that text back (<see cref="Store"/>); the block drops the
    /// container when it is disposed.
    /// </summary>
    internal sealed class CompilerSettingsContainer : ICompilerSettings
    {
        private readonly Block m_Block;
        private string m_Settings;

        public CompilerSettingsContainer(Block block)
        {
            m_Block = block;
        }

        /// <summary>The block whose settings these are.</summary>
        public Block Block => m_Block;

        /// <summary>The settings as one text, or null when none were stored.</summary>
        public string Read()
        {
            return m_Settings;
        }

        /// <summary>Stores the settings text (as an import reads it).</summary>
        public void Store(string settings)
        {
            m_Settings = settings;
        }

        /// <summary>
        /// Called when the block's source changed. The stored text is the container's only state, so
        /// there is no derived data to rebuild.
        /// </summary>
        public void RefreshCache()
        {
        }
    }
}
