/*
 * Takes upgrade messages, each paired with a Severity and a multilingual text.
 */
namespace Siemens.Welrator.Lang.Upgrade.DOL
{
    public interface IUpgradeLog
    {
        void LogMessage(Severity severity, Siemens.Automation.Basics.MultilingualText message);
    }
}
