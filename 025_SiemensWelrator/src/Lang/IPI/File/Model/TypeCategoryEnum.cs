namespace Siemens.Welrator.Lang.IPI.File.Model
{
    /// <summary>
    /// The category of an IPI type as the object frame stores it (TypeCategoryEnumFactory creates it
    /// from the stored number).
    /// </summary>
    public enum TypeCategoryEnum
    {
        None,
        Standard,
        System,
        Custom,
    }
}
