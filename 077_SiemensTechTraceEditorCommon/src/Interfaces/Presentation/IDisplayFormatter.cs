namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    public interface IDisplayFormatter
    {
    }
}
