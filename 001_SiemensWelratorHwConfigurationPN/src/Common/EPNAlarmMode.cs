namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>The alarm modes of an IO device's data record (the word after the address area length): warnings and process alarms reported.</summary>
    internal enum EPNAlarmMode
    {
        WarningProcessAlarmSp = 1
    }
}
