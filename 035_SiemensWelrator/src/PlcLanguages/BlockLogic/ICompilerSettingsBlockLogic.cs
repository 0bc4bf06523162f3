namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The compiler settings of a block (implemented by CompilerSettingsBlockLogic).
    /// </summary>
    public interface ICompilerSettingsBlockLogic
    {
        bool CheckSettings();

        void UpdateSettings();
    }
}
