using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget;

namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner
{
    /// <summary>
    /// The build's own copy of the features of a plus software target that the compile needs (besides those of a
    /// classic one: the language level, the LID-sorted configured types and the compact type info).
    /// </summary>
    public class SwTargetFeaturesPlus : ISwTargetFeaturesPlus
    {
        public SwTargetFeaturesPlus(bool littleEndian, bool byteBool, OMSVersion omsVersion, PlcLanguageLevel targetLanguageLevel,
            bool lidSortedConfiguredTypes, bool compactTypeInfo, bool isOnlineTagTableSupported)
        {
            LittleEndian = littleEndian;
            ByteBool = byteBool;
            OmsVersion = omsVersion;
            TargetLanguageLevel = targetLanguageLevel;
            LIDSortedConfiguredTypes = lidSortedConfiguredTypes;
            CompactTypeInfo = compactTypeInfo;
            IsOnlineTagTableSupported = isOnlineTagTableSupported;
        }

        public bool LittleEndian { get; }

        public bool ByteBool { get; }

        public OMSVersion OmsVersion { get; }

        public PlcLanguageLevel TargetLanguageLevel { get; }

        public bool LIDSortedConfiguredTypes { get; }

        public bool CompactTypeInfo { get; }

        public bool IsOnlineTagTableSupported { get; }
    }
}
