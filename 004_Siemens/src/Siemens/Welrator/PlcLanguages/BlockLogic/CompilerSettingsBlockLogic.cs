using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Controls the settings of the compiler
    /// </summary>
    internal class CompilerSettingsBlockLogic : ICompilerSettingsBlockLogic
    {
        /// <summary>
        /// The parent block of this ICompilerSettingsBlockLogic
        /// </summary>
        private IBlock m_Block;

        private SettingsTypeBlockLogic m_SettingsType;

        /// <summary>
        /// Specifies the settings to be used when compiling.
        /// </summary>
        public SettingsTypeBlockLogic Settings
        {
            get { return m_SettingsType; }
            set
            {
                m_SettingsType = value;
            }
        }

        /// <summary>
        /// Creates the compiler settings object.
        /// </summary>
        /// <param name="block">the block in order to pass its object graph</param>
        public CompilerSettingsBlockLogic(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            m_Block = block;
            // Default settings are the only kind UpdateSettings supports; any other value makes it
            // throw.
            m_SettingsType = SettingsTypeBlockLogic.DefaultSettings;
        }

        /// <summary>
        /// Checks if compiler settings are valid.
        /// </summary>
        /// <returns>True, if settings are valid, false if not valid or not existent.</returns>
        public bool CheckSettings()
        {
            // The settings are read from the block each time, so the check sees their current
            // state.
            bool hasValidSettings = CompilerSettingsFLD.CheckFLDCompilerSettings(m_Block.GetCompilerSettings());
            return hasValidSettings;
        }

        /// <summary>
        /// Makes Compiler settings valid by filling them up with default settings.
        /// </summary>
        public void UpdateSettings()
        {
            switch (m_SettingsType)
            {
                case SettingsTypeBlockLogic.DefaultSettings:
                    // Fills the block's compiler settings with the FLD defaults.
                    CompilerSettingsFLD.SetupFLDCompilerSettings(m_Block.GetCompilerSettings());
                    break;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
