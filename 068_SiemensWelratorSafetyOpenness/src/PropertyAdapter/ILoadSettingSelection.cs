namespace Siemens.Welrator.Safety.Openness.PropertyAdapter
{
    public interface ILoadSettingSelection
    {
    }
}
