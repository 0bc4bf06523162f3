using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{   
    /// <summary>
    /// Determines the associated alarm object of a block interface member.
    /// </summary>
    public interface IAlarmAccess
    {
        /// <summary>
        /// Returns the alarm object for the <paramref name="member"/>.
        /// </summary>
        /// <param name="member"></param>
        /// <returns>NULL if no alarm exists for the member</returns>
        ICoreObject GetAlarmObject(IMember member);

        /// <summary>
        /// Returns the alarm number for the <paramref name="member"/>.
        /// </summary>
        /// <param name="member"></param>
        /// <returns>alarm number or 0 if no alarm exists for the member</returns>
        uint GetAlarmNumber(IMember member);
    }
}
