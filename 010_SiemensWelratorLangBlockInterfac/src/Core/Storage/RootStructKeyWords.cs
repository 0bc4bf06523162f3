namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Internal ids of the special lines of a root structure (only compared with a line's id). They take the
    /// next free ids after the sections (2 to 8) and the block end (MemberID.BlockEnd, 9), below the ids the
    /// counter hands to members (51 on).
    /// </summary>
    internal static class RootStructKeyWords
    {
        /// <summary>The lock properties line, whose retain and volatile offsets are not shifted by the root start.</summary>
        public const uint LockProperties = 10;
    }
}
