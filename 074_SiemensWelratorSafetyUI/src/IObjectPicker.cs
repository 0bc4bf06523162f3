namespace Siemens.Welrator.Safety.UI
{
    public interface IObjectPicker
    {
    }
}
