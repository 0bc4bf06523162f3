namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A value of 0 reads as Correction.
    /// </summary>
    internal enum SectionType
    {
        Correction,
        Jump,
        Initialisation,
        Finalisation,
        PlainRelated,
    }
}
