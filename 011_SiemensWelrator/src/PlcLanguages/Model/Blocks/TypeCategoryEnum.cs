namespace Siemens.Welrator.PlcLanguages.Model.Blocks
{
    /// <summary>
    /// The category of a block or data type of the project model: none, a standard type, a
    /// system type or a custom type (read by the interchange export, IpiTypeTransition).
    /// </summary>
    public enum TypeCategoryEnum
    {
        None,
        Standard,
        System,
        Custom
    }
}
