namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A value of 0 reads as WithValueType, so an unset comparison mode includes the value type.
    /// </summary>
    internal enum ValueEqualityCompareType
    {
        WithValueType,
        WithoutValueType
    }
}
