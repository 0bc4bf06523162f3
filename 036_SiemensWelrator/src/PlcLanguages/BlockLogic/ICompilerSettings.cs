namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The compiler settings of the PLC languages: named values ("FBD.V11_0.TargetType", "Target.LanguageLevel" …)
    /// of one block, kept as XML in the block.
    /// </summary>
    public interface ICompilerSettings
    {
        /// <summary>The block whose settings these are.</summary>
        IBlock Block { get; }

        /// <summary>The value of a setting, or null when it is not set.</summary>
        string Get(string key);

        void Set(string key, string value);

        /// <summary>Removes the setting and all settings below it ("FBD" removes "FBD.V11_0.TargetType").</summary>
        void Delete(string key);

        /// <summary>Reads the settings back from the block, dropping changes not written.</summary>
        void ReadXml();

        /// <summary>Writes the settings into the block.</summary>
        void WriteXml();

        /// <summary>Whether the settings were made for the target the block has now.</summary>
        bool CheckTarget();

        /// <summary>Makes the settings the ones of the block's target now.</summary>
        void UpdateTarget();
    }
}
