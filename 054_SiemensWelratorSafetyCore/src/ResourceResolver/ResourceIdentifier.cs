namespace Siemens.Welrator.Safety.Core.ResourceResolver
{
    public class ResourceIdentifier
    {
    }
}
