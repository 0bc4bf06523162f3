using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Model;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.KnowHow.Structs
{
    /// <summary>
    /// Data structure for knowhow protection
    /// </summary>
    public class CurrentDebugStatus
    {
        #region Properties
        ///<summary>
        /// Get safety mode state
        ///</summary>
        ///<returns>SafeMode state of the CPU</returns>
        public SafetyModeState SafetyModeState { get; }

        ///<summary>
        ///Get trigger mode.
        ///</summary>
        ///<returns>run time triger mode</returns>
        public TriggerMode TriggerMode { get; }

        ///<summary>
        ///Get needed profection level
        ///</summary>
        ///<returns>needed profection level</returns>
        public NeededProtectionLevel ProtectionLevel { get; }

        /// <summary>
        /// Gets the currently online CPU, i.e. the one debugging is taking place on
        /// </summary>
        public ICoreObject OnlineCpu { get; }
        #endregion

        #region constructors
        ///<summary>
        ///Initialize a new instance of CurrentDebugStatus class using the provided 
        ///runtime of trigger mode
        ///</summary>
        ///<param name="state">SafeMode state of the CPU</param>
        ///<param name="mode">run time triger mode</param>
        ///<param name="level">needed profection level</param>
        ///<param name="onlineCpu">online cpu</param>
        public CurrentDebugStatus(SafetyModeState state, TriggerMode mode, NeededProtectionLevel level, ICoreObject onlineCpu)
        {
            // All four values are stored as given, with no null or range check, and none can
            // change after construction, so a new debug state needs a new instance.
            SafetyModeState = state;
            TriggerMode = mode;
            ProtectionLevel = level;
            // The CPU object is kept by reference; this instance does not own or dispose it.
            OnlineCpu = onlineCpu;
        }
        #endregion
    }
}
