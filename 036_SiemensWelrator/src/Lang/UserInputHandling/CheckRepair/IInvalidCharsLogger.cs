using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    /// <summary>
    /// ixChar is the position of the offending character in s.
    /// </summary>
    public interface IInvalidCharsLogger
    {
        void LogError(string s, int ixChar, string checkContext, string locationInfo);
        void LogWarning(string s, int ixChar, string checkContext, string locationInfo);
        void LogRepair(string s, int ixChar, string checkContext, string locationInfo, string blockName);
        void LogXmlError(string msg);
    }
}
