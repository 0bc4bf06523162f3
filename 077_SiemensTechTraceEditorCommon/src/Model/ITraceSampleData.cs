namespace Siemens.TechTrace.Editor.Model
{
    public interface ITraceSampleData
    {
    }
}
