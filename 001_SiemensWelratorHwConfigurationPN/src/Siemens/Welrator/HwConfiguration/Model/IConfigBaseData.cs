namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>The attribute set every configuration object has: the name of its configuration type ("Folder\Type_Version").</summary>
    public interface IConfigBaseData
    {
        string ConfigObjectTypeName { get; }
    }
}
