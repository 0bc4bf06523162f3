namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// The masks of the PLC's protected memory areas, by access level.
    /// </summary>
    internal static class MemoryAreaMasks
    {
        /// <summary>
        /// The access levels that have a password of their own; each number is the number of its
        /// password (Level1: password 1 ...).
        /// </summary>
        internal enum ProtectionLevel
        {
            Level1 = 1,
            Level2 = 2,
            Level3 = 3
        }
    }
}
