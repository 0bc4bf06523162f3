/*
 * Declares setters for a time-of-day event's start time, split into year, month, day, hour and
 * minute, and for its execution, local-time, state and weekday settings, on top of the inherited
 * event-definition setters.
 */
namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// Writes a time-of-day event of the AS object model (version 1).
    /// </summary>
    public interface ITimeOfDayEventWriter : IEventDefinitionWriter
    {
        IDataAccessResult SetExecution(int execution);

        IDataAccessResult SetLocalTime(bool localTime);

        IDataAccessResult SetStartYear(ushort year);

        IDataAccessResult SetStartMonth(byte month);

        IDataAccessResult SetStartDay(byte day);

        IDataAccessResult SetStartHour(byte hour);

        IDataAccessResult SetStartMinute(byte minute);

        IDataAccessResult SetState(int state);

        IDataAccessResult SetWeekday(int weekday);
    }
}
