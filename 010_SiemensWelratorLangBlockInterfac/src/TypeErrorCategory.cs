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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Critical = 3,
        External = 4,
        None = 5,
        Normal = 6,
    }
}
