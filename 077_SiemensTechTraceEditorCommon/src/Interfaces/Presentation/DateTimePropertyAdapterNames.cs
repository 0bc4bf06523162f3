namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    public static class DateTimePropertyAdapterNames
    {
    }
}
