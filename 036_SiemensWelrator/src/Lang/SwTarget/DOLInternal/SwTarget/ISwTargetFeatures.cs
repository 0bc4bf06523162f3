using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget
{
    /// <summary>
    /// The features of a software target that every controller family has: byte order, the size of a bool, the OMS
    /// version and whether online tag tables are supported.
    /// </summary>
    public interface ISwTargetFeatures
    {
        bool LittleEndian { get; }

        bool ByteBool { get; }

        OMSVersion OmsVersion { get; }

        bool IsOnlineTagTableSupported { get; }
    }
}
