/*
 * The internal side of a watch-table line, implemented by VarLine: its stored data, its view and
 * property container, the read-only state of each cell, and the steps that keep its values in step
 * with its address. It also makes the line an operand owner, so listeners learn when the line's
 * operand object is exchanged.
 */
using Siemens.Welrator.Lang.VatService.Businesslogic.OperandMarks;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line;
using INamedValueType = Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects.INamedValueType;
using Siemens.Welrator.PlcLanguages.VatService.Converter;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The var line internal of the PLC languages (implemented by VarLine).
    /// </summary>
    internal interface IVarLineInternal : IVarLine, Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.TagComments.IOperandOwner
    {
        VarLine.OldVarLineData OldData { get; set; }

        IVarLineViewInternal VarLineView { get; }

        bool IsDeleting { get; set; }

        IVarLinePropertyContainer Properties { get; }

        bool IsDeleted { get; }

        void TryToLinkToForceStatusTable();

        bool IsCommentLine { get; set; }

        bool CheckValuesImplicitelyForJob { get; set; }

        string DisplayTagString { get; set; }

        void UpdateSymbolicTypeInfo(INamedValueType newNamedValueType = null);

        bool IsLastEmptyRow();

        void ForceCreationOfUnderlayingObjects();

        void EnsureLastEmptyRow();

        bool CanMonitorAddress();

        string OperandAddress { get; }

        string DisplayAddressString { get; set; }

        void RemoveVarLineReferences();

        void RememberOldVarLineData();

        void FireLineChange();

        bool IsReadOnly { get; }

        bool LockedAgainstDeletion { get; }

        bool WasModifiedOnce();

        IOperandMarkNotification OperandMarkNotification { get; }

        bool KeepUserCheckedIntention { get; set; }

        bool CanModifyAddress();

        bool CanForceAddress();

        bool IsEmpty { get; }
        void CleanMonitorValue();
        void FireOperandObjectExchanged();
        /// <summary>
        /// DelayedVarLineUpdateAfterModify calls this after modify or force jobs to bring the
        /// monitor, modify and force values in line with the address. It first skips null lines and
        /// lines that are deleted or disposed, and only calls it on a VarLine.
        /// </summary>
        void UpdateVarValuesOnAddressChange();
        /// <summary>
        /// The persisted line behind this one. Its UId is the key that
        /// IVarLineCollectionStorage.IndexOf(int) looks up.
        /// </summary>
        Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling.IVarLineStorage Storage { get; }
        bool IsReadOnlyAddress { get; }
        bool IsReadOnlyForceValueCheckBox { get; }
        bool IsReadOnlyDisplayFormat { get; }
        VatFormatTypeConverter FormatTypeConverter { get; }
        bool IsReadOnlyModifyTrigger { get; }
        bool IsReadOnlyModifyValueCheckBox { get; }
        bool IsReadOnlyMonitorTrigger { get; }
        bool IsReadOnlyForceValue { get; }
        bool IsReadOnlyModifyValue { get; }
        void ApplyUnderlayingObjects();
        bool IsDisposed { get; set; }
    }
}
