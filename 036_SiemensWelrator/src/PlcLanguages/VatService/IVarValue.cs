using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using System;

namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// One cell of a table line: the value typed by the user, the value read back by a job, and its
    /// checked and validity state.
    /// </summary>
    public interface IVarValue
    {
        IVarLine Line { get; }

        VatJob Job { get; }
        bool IsFit { get; }

        /// <summary>
        /// determines the output encoding of the user value
        /// </summary>
        Format Format { get; set; }

        string Trigger { get; set; }

        /// <summary>
        /// "Force all" checkbox
        /// </summary>
        bool Checked { get; set; }

        /// <summary>
        /// CheckBox value for the current Job
        /// </summary>
        bool CheckedForJob { get; set; }

        /// <summary>
        /// true, when this cell represents a line, that is in a force-job. When false, CheckedForJob is always false and the checkbox of this cell is read-only
        /// for users. This might be a temporarily state depending on the cell, it is possible that a checkbox value is changed during execution of a job.
        /// </summary>
        bool IsInJob { get; set; }

        /// <summary>
        /// UserValue as typed by the user (including format-prefix)
        /// </summary>
        string UserValue { get; set; }

        /// <summary>
        /// current value read from the PLC
        /// </summary>
        string JobValue { get; }

        /// <summary>
        /// Single-shot counterpart of JobValue, to be read only when IsSingleShotResultAvailable is
        /// true.
        /// </summary>
        string JobValueSingleShot { get; }

        bool IsSingleShotResultAvailable { get; }

        /// <summary>
        /// UserValue is a legal representation for the operand
        /// </summary>
        bool IsValid { get; set; }
        /// <summary>
        /// Like IsValid, but also requires the value to be representable in the chosen output
        /// Format.
        /// </summary>
        bool IsValidIncludingOutputFormat { get; }

        bool IsValidSingleShot { get; }

        bool IsValidSingleShotIncludingOutputFormat { get; }

        /// <summary>
        /// The last executed force job could not adopt the value requested, because the address is write protected (and the plc is in run)
        /// </summary>
        bool IsManipulated { get; }

        /// <summary>
        /// Allowed range for the user value, given as strings in the value's own notation.
        /// </summary>
        string AllowedMin { get; }
        string AllowedMax { get; }

        IMessageCell ErrorMessageCellFitForAddress { get; }
        /// <summary>
        /// Holds one message cell per reason why the value is not part of the job.
        /// </summary>
        IMessageCell[] ErrorMessageCellIsNotInJob { get; }

        /// <summary>
        /// The flag selects between the value read by the job and the value entered by the user.
        /// </summary>
        IDebugValue GetDebugValue(bool job);
        DebugValueJobFlags Flags { get; }
        /// <summary>
        /// Returns other lines whose addresses collide with this one.
        /// </summary>
        IVarLine[] GetCollisionPartners();

        IVarTrigger GetTrigger();
        void SetTrigger(IVarTrigger trigger);

        bool IsEmpty();

        int RefId { get; }

        /// <summary>
        /// Gets/sets the DebugValue using UserValue as the Text and Format as the type hint.
        /// </summary>
        IDebugValue DebugUserValue { set; get; }

        /// <summary>
        /// Gets/sets the DebugValue using UserValueSingleShot as the Text and Format as the type hint.
        /// </summary>
        IDebugValue DebugUserValueSingleShot { set; get; }

        IConstant CurrentConstant { get; set; }
        /// <summary>
        /// Gets a value indicating whether the underlying object is Disposed
        /// </summary>
        bool IsDisposed { get; }

        void ClearAffectedLinesOld();
        /// <summary>
        /// By default the checked state is taken into account; passing true removes the value even
        /// when it is checked.
        /// </summary>
        bool RemoveValueFromList(bool ignoreCheckedState = false);
        /// <summary>
        /// Passing true defers collision handling rather than resolving it right away.
        /// </summary>
        void ApplyCheckedState(bool delayCollisions);
        void CleanIsFitStatus();

        /// <summary>The IVarTable associated to this IVarValue.</summary> 
        IVarTable Table { get; }

        void AssignConstantToDebugUserValues();
        /// <summary>
        /// Controls whether updating affected lines may also clear the checked intention.
        /// </summary>
        bool UpdateAffectedLinesAutomaticallyRemoveCheckedIntention { get; set; }
    }
}
