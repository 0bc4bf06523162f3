namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    /// <summary>
    /// Members carry implicit values 0 to 5 in declaration order; inserting one shifts the number
    /// of every member after it.
    /// </summary>
    internal enum Cardinality
    {
        ExactZero,      // 0          (nichts angeschlossen)
        ExactOne,       // 1          (ein Anschluss zwingend)
        ZeroOrOne,      // 0..1       (Anschluss optional)
        ZeroOrMany,     // 0..n       (kein Anschluss oder mehrere)
        OneOrMany,      // 1..n       (mindestens ein Anschluss)
        TwoOrMany,      // 2..*
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AddressInfo = 6,
        None = 7,
        One = 8,
        Optional = 9,
        XOneOrMany = 10,
        Zero = 11,
    }
}
