namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A value of 0 reads as WithValueType, so an unset comparison mode includes the value type.
    /// </summary>
    internal enum ValueEqualityCompareType
    {
        WithValueType,
        WithoutValueType,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        IgnoreSteering = 2,
        SameCompiled = 3,
    }
}
