namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    public enum SettingName
    {
        cSettingEmpty = 0,
        cSettingVariableError = 1,
        cSettingVariablenXML = 2,
        cSettingAWLReader = 3,
        cSettingAWLLog = 4,
        cSettingDBParam = 5,
        cSettingAlarmBufferSize = 6,
        cSettingAlarmProCycle1 = 7,
        cSettingAlarmProCycle2 = 8,
        cSettingAlarmProCycle3 = 9,
        cSetingSFB52WaitCycles = 10,
        cSetingAlarmDelay = 11,
        cSettingKnowHowProtect = 12
    }
}
