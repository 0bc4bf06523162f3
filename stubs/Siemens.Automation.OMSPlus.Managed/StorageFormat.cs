// Stand-in for the host framework: the forms an OMS+ object is stored in.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum StorageFormat
    {
        XML,
        StorageXma = XML
    }
}
