namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Undefined comes first, so an unset field reads as Undefined.
    /// </summary>
    internal enum CodedType
    {
        Undefined,
        Normal
    }
}
