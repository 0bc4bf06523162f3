namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// OOP specific feature levels of block (bitwise OR required as flags enum not used)
    /// </summary>
    public enum OOPFeatureLevel
    {
        /// <summary>No features.</summary>
        None = 0,
        /// <summary>Valid for instance DB.</summary>
        PLC1500 = 0x0002,
        /// <summary>Valid for FB and UDT. Must not be used for instance DB, as an instance DB has no inheritance.</summary>
        InheritanceEnabled = 0x0004,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Extended = 5,
        NoOOP = 6,
        V3 = 7,
        Disabled = 8,
        SubClasses = 9,
        BasicOOP = 10,
    }
}
