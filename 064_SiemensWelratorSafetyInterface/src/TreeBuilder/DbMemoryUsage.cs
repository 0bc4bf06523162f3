namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    /// <summary>
    /// The memory usage masks the semantic check tests a block usage's <see cref="UsageType"/> with. The global
    /// accesses of a plain tree are collected from the blocks of the safety program only, so every usage kind they
    /// record is a usage by F-code: <see cref="DB_F"/> holds them all, and only a usage of no kind
    /// (<see cref="NONE"/>) is none.
    /// </summary>
    internal static class DbMemoryUsage
    {
        public const UsageType NONE = UsageType.Unknown;

        public const UsageType DB_F = UsageType.Read | UsageType.Write | UsageType.Direct | UsageType.Indirect |
                                      UsageType.None | UsageType.ReadWrite | UsageType.WriteDeclaredOutput |
                                      UsageType.WriteInput | UsageType.WriteOutput;
    }
}
