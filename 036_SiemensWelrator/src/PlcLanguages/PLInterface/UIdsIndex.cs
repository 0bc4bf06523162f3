#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Identifies the indexer values defined in the accumulator UIds
    /// </summary>
    public enum UIdsIndex
    {
        /// <summary>
        /// Operand and InstanceDB are used as indexes into the UIds accumulator, so their values
        /// must stay 0 and 1.
        /// </summary>
        Operand = 0,
        InstanceDB = 1
    }
}
