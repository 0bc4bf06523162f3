using System.Collections.Generic;

namespace Siemens.Welrator.AlarmServices.Interfaces.Alarms
{
    /// <summary>
    /// A service of an alarm: the block interface member the alarm belongs to.
    /// </summary>
    public interface IAlarmMemberInfo
    {
        /// <summary>The member id of that member, as text; text starting with '&lt;' is no usable id.</summary>
        string MemberId { get; }

        /// <summary>Whether the alarm belongs to the member with this path (outermost multi-instance first).</summary>
        bool IsMemberPath(IList<string> memberPath);
    }
}
