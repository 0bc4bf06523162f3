using System;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Monitoring
{
    /// <summary>
    /// Each value names one monitored detail and the type of its result; callers must read the
    /// result as that type.
    /// </summary>
    public enum MonitorValueDetail
    {
        Cause_ActiveTime,               // Time since cause became active. Result: TimeSpan.
        Cause_FunctionActiveState,      // State of instruction parent of cause. Result: bool.
        Cause_TimerFunctionActiveState, // State of timer instruction attached to cause ("additional connections"). Result: bool.
        Cause_TimerElapsedTime,         // Time value of timer instruction attached with cause("additional connections"). Result: TimeSpan.
        Effect_ActiveTime,              // Time since effect became activated. Result: TimeSpan.
        Operand_State                   // Operand state of a constraint/intersection (Plug#Operand)
    }

    public enum MonitoringMode
    {
        ResultState,
        ProgramState
    }

    /// <summary>
    /// Flags field: the values are distinct bits, so states combine, for example Partial | Error
    /// gives 18. The bit of value 1 is never used, and None (0) means nothing is forced.
    /// </summary>
    [Flags]
    public enum OperandForceState
    {
        None    = 0,
        Partial = 2,
        Full    = 4,
        Self    = 8,
        Error   = 16
    }

    public interface IOperandForceStateService
    {
        OperandForceState GetOperandForceState(IOperandUsage operandUsage);
    }

    /// <summary>
    /// IsValid and IsValueOutOfDate are separate flags, so a value can be valid yet stale.
    /// </summary>
    public interface IOnlineValueBase
    {
        bool IsValid { get; }
        bool IsValueOutOfDate { get; }
    }

    /// <summary>Represents a value of a monitored cause or effect</summary>
    public interface IOnlineValue : IOnlineValueBase
    {
        /// <summary>
        /// Nullable, so a missing state can be told apart from an inactive one.
        /// </summary>
        bool? IsActive { get; }
        string DisplayString { get; }
    }

    /// <summary>
    /// Represents monitoring state which can only exist in the matrix context:
    /// Intersection states depend on state of other causes/effects/intersections in the same row/column)
    /// </summary>
    public enum IntersectionState
    {
        /// <summary>
        /// Undef is the default value of the enum and is used when no state applies.
        /// </summary>
        Undef,

        // Set-Intersections
        S_Inactive_History,
        S_Inactive,
        S_Partial_History,
        S_Partial,
        S_Partial_OtherPositive,
        S_Active,

        // Reset Operation
        R_Inactive,
        R_Partial,
        R_Partial_OtherPositive,
        R_Partial_OtherActiveR,
        R_Active,
        R_Active_OtherPositive,                     // Must not exist in robust implementation. Shouldn't be used in PLC.

        // Negation Operation
        N_Negative,
        N_Negative_OtherPositive,                   // Must not exist in robust implementation. Shouldn't be used in PLC.
        N_Negative_OtherActiveR,
        N_Partial,
        N_Partial_OtherPositive,
        N_Partial_OtherActiveR,
        N_Positive,
        N_Positive_OtherPositiveS                   // Must not exist in robust implementation. Shouldn't be used in PLC.
    }

}
