/*
 * Names of RSE settings as integer codes; two naming schemes sit side by side, each with its own
 * numbers.
 */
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
        cSettingKnowHowProtect = 12,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        AlarmBufferSize = 13,
        /// <summary>
        /// cSetingAlarmDelay is 11 but AlarmDelay is 14, and cSettingAlarmBufferSize is 6 against
        /// AlarmBufferSize at 13, so the two names of each pair are different values.
        /// </summary>
        AlarmDelay = 14,
        AlarmProCycle1 = 15,
        AlarmProCycle2 = 16,
        AlarmProCycle3 = 17,
        DDTFileName = 18,
        GlobalDBSourceNumber = 19,
        HistoryTextListName = 20,
        MessagesLongTextName = 21,
        PgAddrResFileName = 22,
        SFB52WaitCycles = 23,
    }
}
