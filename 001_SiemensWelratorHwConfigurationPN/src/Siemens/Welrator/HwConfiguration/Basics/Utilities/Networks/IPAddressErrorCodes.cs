namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks
{
    /// <summary>What is wrong with the text of an IPv4 address.</summary>
    public enum IPAddressErrorCodes
    {
        Valid,
        Empty,
        WrongFormat,
        OutOfRange
    }
}
