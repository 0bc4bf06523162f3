using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.Make.DOL.CheckAndRepair
{
    /// <summary>
    /// Interface to use MakeCheckAndRepair
    /// </summary>
    internal interface IMakeCheckAndRepair
    {
        /// <param name="blockCoreObject">Block you want to check</param>
        /// <param name="isRepairRequired">The given object will be repaired if necessary.</param>
        /// <param name="makeCheckAndRepairLogger">Logger to get informed of what is going on.</param>
        /// <returns>true if the was no error</returns>
        bool CheckAndRepair(ICoreObject blockCoreObject, bool isRepairRequired, IMakeCheckAndRepairLogger makeCheckAndRepairLogger);
    }

    /// <summary>
    /// This Interface is used by the logger
    /// </summary>
    internal interface IMakeCheckAndRepairLogger
    {
        /// <summary>
        /// An object was repaired successfully
        /// </summary>
        void LogSuccessForMakeLevelPropagationRepair(string coreObjectName);

        /// <summary>
        /// An object is broken, this Method logs an error
        /// </summary>
        void LogErrorForMakeLevelPropagationCheck(string coreObjectName);

        /// <summary>
        /// Logs an error.
        /// </summary>
        void LogWrongMakeSequence(ICoreObject checkObject, ICoreObject external);
    }


}
