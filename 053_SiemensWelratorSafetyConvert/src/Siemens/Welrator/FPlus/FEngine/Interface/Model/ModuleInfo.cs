namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The F-engine model's module info (older model): the module convert task relocates attributes of it by type.
    /// </summary>
    public class ModuleInfo
    {
    }
}
