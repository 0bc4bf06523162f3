namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Undefined comes first, so an unset field reads as Undefined.
    /// </summary>
    internal enum CodedType
    {
        Undefined,
        Normal,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Coded = 2,
        Unknown = 3,
        Variable = 4,
        // The coding of a call parameter, which carries no value (050's CallParameter).
        Void = 5,
    }
}
