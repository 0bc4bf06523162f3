using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    /// <summary>
    /// ixChar (charPos) is the position of the offending character in s (invalidText).
    /// </summary>
    public interface IInvalidCharsLogger
    {
        void LogError(string s, int ixChar, string checkContext, string locationInfo);
        void LogWarning(string invalidText, int charPos, string path, string subPath);
        void LogRepair(string invalidText, int charPos, string path, string subPath, string blockName);
        void LogXmlError(string msg);
    }
}
