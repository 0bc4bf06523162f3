namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    /// <summary>The names of a date or time signal's property adapters.</summary>
    public static class DateTimePropertyAdapterNames
    {
        public const string DateTimeTypeCode = "DateTimeTypeCode";
    }
}
