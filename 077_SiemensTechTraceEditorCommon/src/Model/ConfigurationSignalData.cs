namespace Siemens.TechTrace.Editor.Model
{
    public class ConfigurationSignalData
    {
    }
}
