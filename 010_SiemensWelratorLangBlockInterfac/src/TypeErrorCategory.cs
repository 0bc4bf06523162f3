namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Ordered by severity; SetToInvalid uses Major by default.
    /// </summary>
    internal enum TypeErrorCategory
    {
        Minor,
        Medium,
        Major,
    }
}
