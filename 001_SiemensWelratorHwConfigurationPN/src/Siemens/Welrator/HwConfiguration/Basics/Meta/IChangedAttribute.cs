namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>One attribute of an object that changed in a write, known by its name.</summary>
    public interface IChangedAttribute
    {
        string Name { get; }
    }
}
