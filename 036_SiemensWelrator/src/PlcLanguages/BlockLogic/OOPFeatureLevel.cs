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
        // Members the PLC languages name that this copy lacked: the feature set's levels under the names it and the
        // block logic give them (disabled OOP is None, as the class block check compares with it; inheritance for
        // sub classes and base class editing; basic OOP the remaining level).
        Extended = InheritanceEnabled,
        NoOOP = None,
        V3 = InheritanceEnabled,
        Disabled = None,
        SubClasses = InheritanceEnabled,
        BasicOOP = PLC1500,
    }
}
