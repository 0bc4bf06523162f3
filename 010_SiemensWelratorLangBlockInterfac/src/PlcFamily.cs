namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Undef is 0, the default for an unset family.
    /// </summary>
    internal enum PlcFamily : byte
    {
        Undef,
        Classic,
        Plc1200,
        Plc1500,
        Plc1200G2,
        // Members the callers name that this copy lacked.
        Unknown = 5,
    }

    /// <summary>
    /// NonPersistent is removed after accessibility is calculated, so it must not be stored as a
    /// lasting reference.
    /// </summary>
    internal enum ReferenceKind : byte
    {
        None,
        /// <summary>
        /// The reference injected into all types, which are not adressable inside an instance DB and are, therefore deleted
        /// after accessibility calculation.
        /// </summary>
        NonPersistent,
        RefToOne,
        RefToOneArray,
        RefToTwo,
        RefToTwoArray,
        RefToThree,
        RefToThreeArray,
        // Members the PLC languages name that this copy lacked: ordered bounds of the kinds that keep
        // their own children (no reference SDT); as in XmlStructuralPartBase, only kinds past
        // NonPersistent take a reference SDT.
        Direct = NonPersistent,
        STNested = NonPersistent,
    }
}
