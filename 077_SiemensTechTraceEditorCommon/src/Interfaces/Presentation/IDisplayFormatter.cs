namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    /// <summary>Shows a signal value as text.</summary>
    public interface IDisplayFormatter
    {
        string Format(double value);
    }
}
