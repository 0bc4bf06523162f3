/*
 * Lists signal types; implicit values are Analog 0, SignedIntNoChannelType 1, None 2.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    public enum SignalType
    {
        Analog,
        SignedIntNoChannelType,
        None
    }
}
