namespace Siemens.Welrator.Safety.Facade.Workarounds
{
    public interface ICoreObjectDictionary
    {
    }
}
