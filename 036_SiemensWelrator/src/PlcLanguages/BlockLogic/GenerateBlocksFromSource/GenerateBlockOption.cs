namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateBlocksFromSource
{
    /// <summary>
    /// Options for generating blocks from source.
    /// </summary>
    public enum GenerateBlockOption
    {
        /// <summary>No option active.</summary>
        None = 0,
        /// <summary>Source generation should return blocks for correct sources, and syntax errors in the rest of the blocks should be listed.</summary>
        KeepOnError = 1,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        GenerateBlockOption_AddAndReplaceFileAsServer = 2,
    }
}
