/*
 * Declares an empty public interface that implementers need not fill.
 */
namespace Siemens.Welrator.HwConfiguration.FHwcn.CoreServices.ApplicationAXML
{
    public interface IApplicationAXMLParameters
    {
    }
}
