// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content interface IImageObject: an
// image content item of a printed document (a part of a split image is one).
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public interface IImageObject
    {
    }
}
