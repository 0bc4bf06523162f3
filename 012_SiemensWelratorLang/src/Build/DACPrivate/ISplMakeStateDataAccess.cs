/*
 * Declares read-write access to a make state's SplMakeLevel and its offsets-valid flag, plus two
 * further methods that each take a make level.
 */
using Siemens.Automation.ObjectFrame.Compatibility;
using Siemens.Welrator.Lang.Build.DOLInternal;

namespace Siemens.Welrator.Lang.Build.DACPrivate
{
    internal interface ISplMakeStateDataAccess
    {
        SplMakeLevel SplMakeLevel { get; set; }
        bool OffsetsValid { get; set; }
        void ForceSetMakeLevel(SplMakeLevel makeLevel);
        void ReSetMakeLevel(SplMakeLevel makeLevel);
    }
}
