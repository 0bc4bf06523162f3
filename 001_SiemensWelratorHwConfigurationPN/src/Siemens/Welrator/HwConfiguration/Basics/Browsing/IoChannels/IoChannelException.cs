namespace Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels
{
    using System;

    /// <summary>A fault in the IO channels of a device item or in how the tag window shows them.</summary>
    [Serializable]
    public class IoChannelException : Exception
    {
        public IoChannelException(string message)
            : base(message)
        {
        }
    }
}
