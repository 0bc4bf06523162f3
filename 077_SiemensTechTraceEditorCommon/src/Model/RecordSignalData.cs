namespace Siemens.TechTrace.Editor.Model
{
    public class RecordSignalData : ConfigurationSignalData
    {
    }
}
