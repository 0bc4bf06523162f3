using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    ///     Provides access to the attributes of control I DBs via OMS System Interface.
    /// </summary>
    public interface IFOnlineCtrl1Idb : IFOnlineBlock
    {
        /// <summary>
        /// Gets the maximum monitored cyclic time.
        /// </summary>
        long MaximumCyclicTime { get; }

        /// <summary>
        /// Gets the timer value for the <code>SFC_IntervalTimeOut</code> of the last <code>SFC_IntervalStart</code> call.
        /// </summary>
        long MaxTimSfc { get; }
        
        /// <summary>
        /// Gets the offset time for asynchronous processing (output module result write &amp; input module data read).
        /// </summary>
        long FDiff { get; }

        /// <summary>
        ///     Gets a value indicating whether [test mode].
        /// </summary>
        bool TestMode { get; }

        /// <summary>
        ///     Reads the operands for <code>F_Prg_Banning</code> of <strong>Program validation</strong>. The list has the
        ///     following form:
        ///     <list type="bullet">
        ///         <item>
        ///             The address of DB.
        ///         </item>
        ///         <item>
        ///             The number of the DB.
        ///         </item>
        ///         <item>
        ///             The address of the F_Prg_Banning tag(for S7-300/400 the address of Call-Request).
        ///         </item>
        ///         <item>
        ///             The counter value at which to test the <code>F_Prg_Banning</code>.
        ///         </item>
        ///         <item>
        ///             Flag indicating whether this is used for PNIO or normal configuration.<see langword="true" /> 
        ///             if used for configuration over PNIO, otherwise <see langword="false" />  .
        ///         </item>
        ///         <item>
        ///             The CpuId of the PNIO system.
        ///         </item>
        ///         <item>
        ///             The NetId of the PNIO system.
        ///         </item>
        ///         <item>
        ///             The AreaId of the PNIO system.
        ///         </item>
        ///         <item>
        ///             Flag indicating the the flag state.
        ///         </item>
        ///         <item>
        ///             The address of the DB.
        ///         </item>
        ///         <item>
        ///             Offset in DB.
        ///         </item>
        ///         <item>
        ///             Number of the F_MSG.
        ///         </item>
        ///         <item>
        ///             The text parameters of the F_MSG.
        ///         </item>
        ///         <item>
        ///             The float parameters of the F_MSG.
        ///         </item>
        ///         <item>
        ///             The detail parameters of the F_MSG.
        ///         </item>
        ///         <item>
        ///             The open interface channel value of F_MSG.
        ///         </item>
        ///         <item>
        ///             The acknowledge call value of F_MSG.
        ///         </item>
        ///         <item>
        ///             The state values of F_MSG.
        ///         </item>
        ///         <item>
        ///             The text updated flag of F_MSG.
        ///         </item>
        ///         <item>
        ///             The acknowledge flag of F_MSG.
        ///         </item>
        ///         <item>
        ///             The size of all state word.
        ///         </item>
        ///         <item>
        ///             All states.
        ///         </item>
        ///     </list>
        /// </summary>
        IList<object> ReadOperands4ProgramValidation();

        /// <summary>
        /// The returned IList has the following form:
        ///       <list type="bullet">
        ///         <item>
        ///             The RID of the F-Cycle-Check Ctrl1Idb.
        ///         </item>
        ///         <item>
        ///             The address of the Ctrl1Idb.
        ///         </item>
        ///         <item>
        ///             The address of the Startup_Call_Request flag.
        ///         </item>
        ///         <item>
        ///             The IDB.
        ///         </item>
        ///         <item>
        ///             The InitialValues.
        ///         </item>
        ///         <item>
        ///             The address of the failsafe engine DB.
        ///         </item>
        ///     </list>
        /// </summary>
        /// <returns></returns>
        IList<object> ReadOperands4TestMode();

    }
}
