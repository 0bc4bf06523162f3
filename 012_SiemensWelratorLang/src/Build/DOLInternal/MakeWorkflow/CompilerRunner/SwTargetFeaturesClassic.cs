using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget;

namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The build's own copy of the features of a classic software target that the compile needs, so the compile
    /// phases do not hold the target repository's object.
    /// </summary>
    public class SwTargetFeaturesClassic : ISwTargetFeaturesClassic
    {
        public SwTargetFeaturesClassic(bool littleEndian, bool byteBool, OMSVersion omsVersion, bool isOnlineTagTableSupported)
        {
            LittleEndian = littleEndian;
            ByteBool = byteBool;
            OmsVersion = omsVersion;
            IsOnlineTagTableSupported = isOnlineTagTableSupported;
        }

        public bool LittleEndian { get; }

        public bool ByteBool { get; }

        public OMSVersion OmsVersion { get; }

        public bool IsOnlineTagTableSupported { get; }
    }
}
