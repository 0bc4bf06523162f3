namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface IHwcnIOSystemConnectionManager
    {
        IIOSystemConnectionCreator ConnectionCreator { get; }
    }
}
