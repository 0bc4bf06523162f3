namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A block of a PLC program: its number, type, language, interface and compile units.
    /// </summary>
    public interface IBlock : IBlockBase
    {
        event BlockDownloaded BlockDownloaded;

        ICompileUnitCollection CompileUnits { get; }

        void Flush();

        bool FlushFlag { get; }

        ICompilerSettings GetCompilerSettings();

        ICompilerSettingsBlockLogic GetCompilerSettingsBlockLogic();

        bool HasCompileUnits { get; }

        bool IsBasicTOBlock { get; }

        void ResetFlushFlag();

        void SetAbsoluteName(string absoluteName);

        void SetFlushFlag(TimestampRelevance timestampRelevance);

        /// <summary>The know-how protection state of the block.</summary>
        Siemens.Welrator.PlcLanguages.KnowHowProtection.IProtectionState CurrentProtectionState { get; }

        /// <summary>The write protection state of the block.</summary>
        IIecplObjectWriteProtection CurrentWriteProtectionState { get; }
    }
}
