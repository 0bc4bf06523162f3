namespace Siemens.Welrator.Safety.FPlugin.Library.Supplement
{
    public interface IClientExtensionDataService
    {
    }
}
