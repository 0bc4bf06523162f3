/*
 * Declares the status type with no named members, so its values come only from casts or from the
 * default value 0.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    public enum DnsNameConvertStatus
    {
    }
}
