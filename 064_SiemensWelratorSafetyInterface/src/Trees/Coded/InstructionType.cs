namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A value of 0, for example an unset field, reads as PlainRelated.
    /// </summary>
    internal enum InstructionType
    {
        PlainRelated,
        Protection
    }
}
