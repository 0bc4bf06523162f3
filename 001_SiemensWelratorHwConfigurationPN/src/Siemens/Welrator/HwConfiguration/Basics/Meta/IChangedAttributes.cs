namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    public interface IChangedAttributes
    {
    }
}
