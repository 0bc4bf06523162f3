namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks
{
    /// <summary>What is wrong with the text of an IPv4 address.</summary>
    public enum IPAddressErrorCodes
    {
        Valid,
        Empty,
        WrongFormat,
        // An address no node may have: the broadcast address, a multicast address, a loopback address.
        HasBroadcastBits,
        HasIpMulticastBits,
        IsLoopback,
        // The names the dialogs give: a text that is no address, a loopback address, an empty text.
        HOSTPART_INVALID = WrongFormat,
        LOOPBACK = IsLoopback,
        ADDRESS_EMPTY = Empty
    }
}
