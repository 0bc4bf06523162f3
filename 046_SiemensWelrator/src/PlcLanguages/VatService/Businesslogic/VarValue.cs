using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockLogic.SplTypeInfo;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Online;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// <para>All operations, that are only valid for Identifiers are defined here.</para>
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "necessary for vat service")]
    internal sealed class VarValue : IVarValueInternal
    {
        /// <summary>Maps a format to the formats it can be converted into without re-creating the constant.</summary>
        private static readonly Dictionary<Format, List<Format>> s_FormatToFormatMap;

        private static readonly bool s_CheckValuesImplicitelyForJob;

        /// <summary>Bit of the job flags that always shows the job value.</summary>
        private const int AlwaysShowValueFlag = 0x200;

        /// <summary>Bit of the job flags that must be set to show the job value.</summary>
        private const int ValueAvailableFlag = 0x100;

        /// <summary>Bits of the job flags that hide the job value.</summary>
        private const int HideValueFlags = 0x800 | 0x1000 | 0x4000 | 0x8000 | 0x20000;

        private CrossRefLocation? m_XRefLocation;

        private Format m_Format;

        private OperandWidth m_ValueWidth = OperandWidth.None;

        static VarValue()
        {
            s_CheckValuesImplicitelyForJob = true;
            s_FormatToFormatMap = new Dictionary<Format, List<Format>>();
            // Every binary, decimal, hex, time and byte format maps to this same shared list, so
            // any two of them count as convertible into each other in both directions.
            List<Format> binDecHex = new() { Format.BinWOLZ, Format.BinWLZ, Format.BinByte, Format.Bin, Format.BytesDblEsc, Format.DblSigned, Format.WordSigned, Format.KCPoints, Format.TCTime, Format.DblTime, Format.ByteSigned, Format.S5Time, Format.DecWOLZ, Format.DecResOff, Format.DecWLZ, Format.Dec, Format.Hex2, Format.BytesHexInv, Format.BytesS5Time, Format.Hex };
            foreach (Format f in binDecHex)
            {
                s_FormatToFormatMap.Add(f, binDecHex);
            }
            // Float can be converted into the binary, decimal and hex group, but Float is not in
            // that list itself. So a change from a group format to Float re-creates the user
            // value, while a change from Float into the group does not.
            s_FormatToFormatMap.Add(Format.Float, binDecHex);
            // Format.None maps to an empty list, so a change out of None never counts as
            // convertible. The Format setter also treats a change to or from None as needing a
            // rebuild.
            s_FormatToFormatMap.Add(Format.None, []);
            // These formats convert only to themselves. Switching between them, or to any other
            // format, re-creates the constant.
            s_FormatToFormatMap.Add(Format.BinOctet, [Format.BinOctet]);
            s_FormatToFormatMap.Add(Format.OctDOct, [Format.OctDOct]);
            s_FormatToFormatMap.Add(Format.OctOct, [Format.OctOct]);
            s_FormatToFormatMap.Add(Format.Ascii, [Format.Ascii]);
        }

        /// <summary>
        /// <para>Constructor.</para>
        /// </summary>
        /// <param name="varLine">The TableLine that owns this TableValue.</param>
        /// <param name="varValueStorage">A parameter value storage object.</param>
        public VarValue(IVarLineInternal varLine, IVarValueStorage varValueStorage)
        {
            Line = varLine;
            Storage = varValueStorage ?? throw new ArgumentNullException(nameof(varValueStorage));
            m_Format = varLine.DefaultFormat;
            // Monitor values are valid from the start, and their job checked state mirrors the
            // stored intention.
            if (Storage.Job == VatJob.Monitor)
            {
                m_CheckedForJob = Storage.CheckedIntention;
                IsValid = true;
            }
            CreateXRefLocation();
            // Force values get no trigger here.
            if (VatJob.Force != varValueStorage.Job)
            {
                CreateVarTrigger();
            }
            //If the VarUserValue has an Ident, cache all its data (properties) in the VarValue object:
            if (VatJob.Modify == varValueStorage.Job ||
                VatJob.Force == varValueStorage.Job)
            {
                //If we had an Ident in the table, then find it in the Ident table and remember it:
                if (varValueStorage.RefId > 0)
                {
                    if (LoadUnderlayingConstantFromIdentManager())
                    {
                        // The lookup returning true implies a constant was set. The null branch
                        // only guards against an unexpected result.
                        if (Constant != null)
                        {
                            AssignConstantToDebugUserValues();
                        }
                        else
                        {
                            CurrentConstant = null;
                            IsValid = false;
                        }
                    }
                }
                else
                {
                    CurrentConstant = null;
                    IsValid = true;
                }
            }
        }

        /// <summary>Gets the storage object of this value.</summary>
        public IVarValueStorage Storage { get; }

        /// <summary>Gets the cross reference location of this value.</summary>
        public CrossRefLocation? XRefLocation
        {
            get
            {
                return m_XRefLocation;
            }
        }

        /// <summary>Gets a reference back to the owning line.</summary>
        /// <value>The IVarLine reference or NULL if the TableValue was not added to a IVarLine.</value>
        internal IVarLineInternal Line { get; private set; }

        /// <summary>
        /// <para>Gets the table containing this variable value if any.</para>
        /// </summary>
        /// <value>The table or null.</value>
        public IVarTableInternal? Table
        {
            get
            {
                return (IVarTableInternal?)Line?.Table;
            }
        }

        /// <summary>
        /// <para>Access to the running VatService. Returns NULL if no Table is assigned.</para>
        /// </summary>
        private IVatService? Service
        {
            get
            {
                return Table?.Service;
            }
        }

        /// <summary>DebugValue used in jobs.</summary>
        private IDebugValue? m_DebugJobValue;

        /// <summary>DebugValue used in single shot jobs.</summary>
        private IDebugValue? m_DebugUserValueSingleShot;

        /// <summary>DebugValue used in single shot jobs.</summary>
        private IDebugValue? m_DebugJobValueSingleShot;

        private bool m_IsValidSingleShot;

        private bool m_CheckedForJob;

        private bool m_CheckedInitialState;

        /// <summary>
        /// <para>Flag indicating that the single shot job that was created is running</para>
        /// </summary>
        private bool m_IsInSingleShotJob;

        /// <summary>Cache the error message for the not fit information in red below the input field.</summary>
        private IMessageCell? m_MCellFitForAddress;

        // ReSharper disable once InconsistentNaming
        private IVarTrigger? m_VarTrigger;

        private VarJobBase? m_VarJob;

        bool m_IsFitBool;

        /// <summary>
        /// Cache the old change counter of the monitor value job to detect new monitor results.
        /// </summary>
        int m_OldChangeCounter;

        /// <summary>Offline/online status of the named value type document of the job value.</summary>
        private ISplDocumentOfflineOnlineStatus? m_OfflineOnlineStatus;

        /// <summary>Gets or sets the width of the value.</summary>
        public OperandWidth ValueWith
        {
            get
            {
                return m_ValueWidth;
            }
            set
            {
                if (m_ValueWidth != value)
                {
                    m_ValueWidth = value;
                }
            }
        }

        /// <summary>
        /// <para>Gets a value indicating whether this instance has change counter changed from last time since checked from caller.</para>
        /// </summary>
        public bool HasChangeCounterChanged
        {
            get
            {
                // Reading this property also stores the new counter. A second read with no new
                // monitor result returns false, so only one caller sees each change.
                if (m_DebugJobValue != null && m_OldChangeCounter != m_DebugJobValue.ChangeCounter)
                {
                    m_OldChangeCounter = m_DebugJobValue.ChangeCounter;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets the debug user value.</para>
        /// </summary>
        /// <value>The debug user value.</value>
        // ReSharper disable once InconsistentNaming
        public IDebugValue? DebugUserValue { get; set; }

        /// <summary>
        /// <para>Gets or sets the debug user value single shot.</para>
        /// </summary>
        /// <value>The debug user value.</value>
        // ReSharper disable once InconsistentNaming
        public IDebugValue? DebugUserValueSingleShot
        {
            get
            {
                // The single-shot user value is visible only for modify values. The field can hold
                // a value for other jobs, but it is not returned.
                return Job == VatJob.Modify ? m_DebugUserValueSingleShot : null;
            }

            set
            {
                m_DebugUserValueSingleShot = value;
            }
        }

        /// <summary>Gets or sets a value indicating whether this instance is disposed.</summary>
        public bool IsDisposed { get; set; }

        /// <summary>Gets or sets a value indicating whether affected lines get their checked intention removed automatically.</summary>
        public bool UpdateAffectedLinesAutomaticallyRemoveCheckedIntention { get; set; } = true;

        /// <summary>Gets the job type of this value.</summary>
        internal VatJob Job
        {
            get
            {
                return Storage.Job;
            }
        }

        /// <summary>Gets the unique id of this value.</summary>
        public int UId
        {
            get
            {
                return Storage.UId;
            }
        }

        /// <summary>
        /// <para>Gets or sets the display format. A format change that cannot be converted re-creates the user value.</para>
        /// </summary>
        internal Format Format
        {
            get
            {
                return m_Format;
            }
            set
            {
                Format oldFormat = m_Format;
                m_Format = value;
                // The new format is stored before this check, so a line that is being deleted
                // still records the format but builds nothing.
                if (Line.IsDeleting || Line.IsDeleted)
                {
                    return;
                }

                // The user value is rebuilt when the value does not fit, when either format is
                // None, when the formats are not in the same convertible group, or when invalid
                // input text is present. Otherwise only the output format of the existing debug
                // values is changed.
                if (Job != VatJob.Monitor &&
                    (!IsFit || oldFormat == Format.None || m_Format == Format.None ||
                     !AreFormatsConvertableIntoEachOther(oldFormat, m_Format) ||
                     (!IsValid && !string.IsNullOrEmpty(Storage.InputString))))
                {
                    // Automatic re-checking is switched off during the rebuild so that
                    // InitializeVarUserValue does not check the value for the job as a side
                    // effect. It is switched back on afterwards.
                    Line.CheckValuesImplicitelyForJob = false;
                    InitializeVarUserValue();
                    Line.CheckValuesImplicitelyForJob = true;
                }
                else
                {
                    SetDebugValueFormat();
                    UpdateIsFitStatus();
                }

                if (Job == VatJob.Monitor && m_DebugJobValue != null)
                {
                    UpdateNamedValueTypeState();
                }
            }
        }

        internal bool IsInJob { get; set; }

        public bool IsInSingleShotJob
        {
            get
            {
                return m_IsInSingleShotJob;
            }
        }

        /// <summary>Gets the job flags of the job value.</summary>
        internal DebugValueJobFlags Flags
        {
            get
            {
                if (m_DebugJobValue != null)
                {
                    return m_DebugJobValue.JobFlags;
                }
                return default;
            }
        }

        /// <summary>Gets the job flags of the single shot job value.</summary>
        public DebugValueJobFlags FlagsSingleShot
        {
            get
            {
                if (m_DebugJobValueSingleShot != null)
                {
                    return m_DebugJobValueSingleShot.JobFlags;
                }
                return default;
            }
        }

        internal VarJobBase? VarJob
        {
            get
            {
                return m_VarJob;
            }
        }

        /// <summary>
        /// <para>Gets or sets the checked intention of the value.</para>
        /// </summary>
        internal bool Checked
        {
            get
            {
                return Storage.CheckedIntention;
            }
            set
            {
                if (Line.IsDeleting || Line.IsDeleted)
                {
                    return;
                }
                if (Storage == null)
                {
                    return;
                }
                // Unchecking a value that is not checked does nothing. It also leaves
                // AppendJobResult as it was.
                if (!Storage.CheckedIntention && !value)
                {
                    return;
                }

                AppendJobResult = AppendJobResult.None;
                // Monitor values have no collisions or job lists here. The intention and the job
                // checked state are simply kept equal.
                if (Job == VatJob.Monitor)
                {
                    Storage.CheckedIntention = value;
                    m_CheckedForJob = Storage.CheckedIntention;
                    return;
                }

                bool wasChecked = Storage.CheckedIntention;
                // Setting Checked to true on a value that is already checked turns it off. For
                // modify and force values, true acts as a toggle rather than a plain set.
                if (Storage.CheckedIntention && value)
                {
                    Storage.CheckedIntention = false;
                }
                else
                {
                    Storage.CheckedIntention = value;
                }

                // A value that was just checked is unchecked again when the address cannot be
                // modified or forced, unless the line keeps the user's checked intention.
                if (Storage.CheckedIntention && !Line.KeepUserCheckedIntention)
                {
                    if (Job == VatJob.Modify)
                    {
                        if (!Line.CanModifyAddress())
                        {
                            Storage.CheckedIntention = false;
                        }
                    }
                    else if (Job == VatJob.Force && !Line.CanForceAddress())
                    {
                        Storage.CheckedIntention = false;
                    }
                }

                // The collision, list and force-status updates below run only when the stored
                // intention really changed. A toggle that was rejected by the address checks
                // causes no side effects.
                if (wasChecked != Storage.CheckedIntention)
                {
                    ClearAffectedLinesOld();
                    ApplyCheckedState(false);
                    StoreCollision();
                    Line.TryToLinkToForceStatusTable();
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets the checked state that is really used for the job.</para>
        /// </summary>
        internal bool CheckedForJob
        {
            get
            {
                return m_CheckedForJob;
            }
            set
            {
                m_CheckedForJob = value;
                if (Job == VatJob.Modify)
                {
                    UpdateModifyCollisions();
                    UpdateValueCheckBox();
                }
                else if (Job == VatJob.Force)
                {
                    UpdateForceCollisions();
                    UpdateValueCheckBox();
                }
            }
        }

        public AppendJobResult AppendJobResult { get; set; }

        internal static string AllowedMin => "CurrentlyNotImplemented";

        internal static string AllowedMax => "CurrentlyNotImplemented";

        internal bool IsFit
        {
            get
            {
                if (Job == VatJob.Monitor)
                {
                    return true;
                }
                return m_IsFitBool;
            }
        }

        internal bool IsValid { get; set; }

        public IConstant? CurrentConstant
        {
            get
            {
                return Constant;
            }
            set
            {
                Constant = value;
            }
        }

        internal bool IsValidSingleShot
        {
            get
            {
                return m_IsValidSingleShot;
            }
        }

        internal bool IsValidIncludingOutputFormat
        {
            get
            {
                if (DebugUserValue != null)
                {
                    return IsValid && DebugUserValue.OutputFormatValid;
                }
                return IsValid;
            }
        }

        internal bool IsValidSingleShotIncludingOutputFormat
        {
            get
            {
                if (m_DebugUserValueSingleShot != null)
                {
                    // Single-shot validity uses the main IsValid once a single-shot user value
                    // exists. Before that, it uses the single-shot flag.
                    return IsValid && m_DebugUserValueSingleShot.OutputFormatValid;
                }
                return m_IsValidSingleShot;
            }
        }

        /// <summary>
        /// <para>Gets a value indicating whether a single shot result is available.</para>
        /// </summary>
        /// <value><c>true</c> if a single shot result is available; otherwise, <c>false</c>.</value>
        internal bool IsSingleShotResultAvailable { get; private set; }

        /// <summary>
        /// <para>Gets a value indicating whether the job value differs from the user value.</para>
        /// </summary>
        internal bool IsManipulated
        {
            get
            {
                // A job value without a user value counts as manipulated. Otherwise the raw bytes
                // of both values are compared, and a missing buffer counts as not manipulated.
                if (DebugUserValue == null && m_DebugJobValue != null)
                {
                    return true;
                }
                if (DebugUserValue == null || DebugUserValue.RawValueByteBuffer == null)
                {
                    return false;
                }
                if (m_DebugJobValue == null || m_DebugJobValue.RawValueByteBuffer == null)
                {
                    return false;
                }
                return !VatUtilities.ArrayEquals(DebugUserValue.RawValueByteBuffer, m_DebugJobValue.RawValueByteBuffer);
            }
        }

        internal IMessageCell? ErrorMessageCellFitForAddress
        {
            get
            {
                if (Job == VatJob.Monitor)
                {
                    return null;
                }
                return m_MCellFitForAddress;
            }
        }

        internal IMessageCell[]? ErrorMessageCellIsNotInJob { get; private set; }

        /// <summary>Gets the display string of the job value.</summary>
        internal string JobValue
        {
            get
            {
                // Muted monitor lines show no value.
                if ((Line.Mute && Job == VatJob.Monitor) || m_DebugJobValue == null)
                {
                    return string.Empty;
                }
                // The output string is built lazily by setting the output format. Null or empty
                // text is shown as empty.
                if (m_DebugJobValue.OutputString == null)
                {
                    m_DebugJobValue.OutputFormat = Format;
                    if (string.IsNullOrEmpty(m_DebugJobValue.OutputString))
                    {
                        return string.Empty;
                    }
                }
                return m_DebugJobValue.OutputString;
            }
        }

        /// <summary>Gets the display string of the single shot job value.</summary>
        internal string JobValueSingleShot
        {
            get
            {
                // Modify single-shot results are shown even when the single-shot flag is not set.
                if (m_DebugJobValueSingleShot != null && m_DebugJobValueSingleShot.OutputString != null &&
                    (m_IsValidSingleShot || Job == VatJob.Modify))
                {
                    return m_DebugJobValueSingleShot.OutputString;
                }
                return string.Empty;
            }
        }

        public int RefId
        {
            get
            {
                return Storage.RefId;
            }
            set
            {
                if (Line.IsDeleting || Line.IsDeleted || Storage == null)
                {
                    return;
                }
                if (Storage.RefId != value)
                {
                    Storage.RefId = value;
                }
            }
        }

        public IConstant? Constant { get; private set; }

        /// <summary>Gets or sets the value the user entered.</summary>
        internal string UserValue
        {
            get
            {
                // The entered text is shown until a valid, fitting user value has produced output.
                // After that, the formatted output is shown.
                if (!IsValid || DebugUserValue == null || string.IsNullOrEmpty(DebugUserValue.OutputString) || !IsFit)
                {
                    return string.IsNullOrEmpty(Storage.InputString) ? string.Empty : Storage.InputString;
                }
                return DebugUserValue.OutputString;
            }
            set
            {
                if (Line.IsDeleting || Line.IsDeleted || Storage == null || value == null)
                {
                    return;
                }
                if (Storage.InputString != value)
                {
                    Storage.InputString = value;
                }
                // The value is rebuilt even when the text did not change. The line then keeps an
                // empty last row for new input.
                InitializeVarUserValue();
                Line.EnsureLastEmptyRow();
            }
        }

        /// <summary>Gets or sets the trigger name.</summary>
        internal string Trigger
        {
            get
            {
                return Storage.TriggerName;
            }
            set
            {
                switch (Job)
                {
                    case VatJob.Monitor:
                        ApplyTriggerForMonitor(value);
                        break;

                    case VatJob.Modify:
                        ApplyTriggerForModify(value);
                        break;
                }
            }
        }

        #region IVarValue

        IVarLine IVarValue.Line => Line;

        VatJob IVarValue.Job => Job;

        string IVarValue.AllowedMin => AllowedMin;

        string IVarValue.AllowedMax => AllowedMax;

        bool IVarValue.IsFit => IsFit;

        Format IVarValue.Format
        {
            get => Format;
            set => Format = value;
        }

        string IVarValue.Trigger
        {
            get => Trigger;
            set => Trigger = value;
        }

        bool IVarValue.Checked
        {
            get => Checked;
            set => Checked = value;
        }

        bool IVarValue.CheckedForJob
        {
            get => CheckedForJob;
            set => CheckedForJob = value;
        }

        bool IVarValue.IsInJob
        {
            get => IsInJob;
            set => IsInJob = value;
        }

        string IVarValue.UserValue
        {
            get => UserValue;
            set => UserValue = value;
        }

        string IVarValue.JobValue => JobValue;

        string IVarValue.JobValueSingleShot => JobValueSingleShot;

        bool IVarValue.IsSingleShotResultAvailable => IsSingleShotResultAvailable;

        bool IVarValue.IsValid
        {
            get => IsValid;
            set => IsValid = value;
        }

        bool IVarValue.IsValidSingleShot => IsValidSingleShot;

        bool IVarValue.IsValidIncludingOutputFormat => IsValidIncludingOutputFormat;

        bool IVarValue.IsValidSingleShotIncludingOutputFormat => IsValidSingleShotIncludingOutputFormat;

        bool IVarValue.IsManipulated => IsManipulated;

        DebugValueJobFlags IVarValue.Flags => Flags;

        IMessageCell? IVarValue.ErrorMessageCellFitForAddress => ErrorMessageCellFitForAddress;

        IMessageCell[]? IVarValue.ErrorMessageCellIsNotInJob => ErrorMessageCellIsNotInJob;

        IVarTable? IVarValue.Table => Table;

        IDebugValue? IVarValue.GetDebugValue(bool job) => GetDebugValue(job);

        IVarLine[]? IVarValue.GetCollisionPartners() => GetCollisionPartners();

        IVarTrigger IVarValue.GetTrigger() => GetTrigger();

        void IVarValue.SetTrigger(IVarTrigger trigger) => SetTrigger(trigger);

        bool IVarValue.IsEmpty() => IsEmpty();

        #endregion

        /// <summary>
        /// <para>Assigns a new job debug value to a monitor or force value.</para>
        /// </summary>
        /// <param name="value">The new debug value or null to remove the current one.</param>
        /// <returns>Always <c>true</c>.</returns>
        public bool SetDebugValue(IDebugValue? value)
        {
            // Modify values get their job value only through UserValueToJobValue, so assigning one
            // directly is rejected.
            if (Job != VatJob.Monitor && Job != VatJob.Force)
            {
                throw new VatServiceInvalidOperationException("Assigning a new DebugValue to an VarValue is only allowed for MonitorValues and ForceValues if the ForceJob is recreated.");
            }

            if (m_DebugJobValue != null)
            {
                m_DebugJobValue.Dispose();
                m_DebugJobValue = null;
            }

            if (Job == VatJob.Monitor)
            {
                // The counter is reset so that the first result of the new debug value is reported
                // by HasChangeCounterChanged.
                m_OldChangeCounter = 0;
            }

            if (value == null)
            {
                IsValid = false;
                IsInJob = false;
                return true;
            }

            // Monitor values keep the format from the line's old data while that data exists.
            // Force values always use the current format.
            Format format = Line.OldData != null && Job == VatJob.Monitor ? Line.OldData.Format : Format;
            m_DebugJobValue = value;
            m_DebugJobValue.OutputFormat = format;
            // Throws when no service is reachable, that is, when the line is not in a table.
            m_DebugJobValue.Mnemonic = Service!.CurrentMnemonic;
            IsValid = true;
            IsInJob = true;
            return true;
        }

        /// <summary>
        /// <para>Assigns a new single shot job debug value to a monitor value.</para>
        /// </summary>
        /// <param name="value">The new debug value or null to remove the current one.</param>
        /// <returns>Always <c>true</c>.</returns>
        public bool SetDebugValueSingleShot(IDebugValue? value)
        {
            if (Job != VatJob.Monitor)
            {
                throw new VatServiceInvalidOperationException("Assigning a new DebugValue to an VarValue for a Single Shot is only allowed for MonitorValues.");
            }

            if (m_DebugJobValueSingleShot != null)
            {
                m_DebugJobValueSingleShot.Dispose();
                m_DebugJobValueSingleShot = null;
            }

            if (value == null)
            {
                m_IsValidSingleShot = false;
                m_IsInSingleShotJob = false;
                return true;
            }

            Format format = Line.OldData != null ? Line.OldData.Format : Format;
            m_DebugJobValueSingleShot = value;
            m_DebugJobValueSingleShot.OutputFormat = format;
            m_DebugJobValueSingleShot.Mnemonic = Service!.CurrentMnemonic;
            m_IsValidSingleShot = true;
            m_IsInSingleShotJob = true;
            return true;
        }

        /// <summary>
        /// <para>Removes the single shot job value.</para>
        /// </summary>
        public void RemoveDebugValueSingleShot()
        {
            switch (Job)
            {
                case VatJob.Monitor:
                    m_IsValidSingleShot = false;
                    IsSingleShotResultAvailable = false;
                    if (!IsInJob)
                    {
                        if (m_DebugJobValue != null)
                        {
                            m_DebugJobValue.Dispose();
                            m_DebugJobValue = null;
                        }
                        // When the monitor value is not in a continuous job, the single-shot
                        // result becomes the job value so that it stays visible after the single
                        // shot ends.
                        m_DebugJobValue = m_DebugJobValueSingleShot;
                        m_DebugJobValueSingleShot = null;
                    }
                    m_IsInSingleShotJob = false;
                    break;

                case VatJob.Modify:
                    m_IsValidSingleShot = false;
                    IsSingleShotResultAvailable = false;
                    if (m_DebugJobValueSingleShot != null)
                    {
                        m_DebugJobValueSingleShot.Dispose();
                        m_DebugJobValueSingleShot = null;
                    }
                    m_IsInSingleShotJob = false;
                    break;
            }
        }

        public void SetIsSingleShotResultAvailable(bool isAvailable)
        {
            // A result counts as available only while the single-shot value is valid.
            IsSingleShotResultAvailable = isAvailable && m_IsValidSingleShot;
        }

        public IDebugValue? GetDebugJobValueSingleShot()
        {
            return m_DebugJobValueSingleShot;
        }

        /// <summary>
        /// <para>Attaches a job of the same job type to this value, or detaches the job if null is passed.</para>
        /// </summary>
        /// <param name="value">The job.</param>
        public void AttachJob(IVarJobBase? value)
        {
            if (value == null)
            {
                m_VarJob = null;
                return;
            }

            VatJob jobType = value.VarJobType;
            // A job of a different type is ignored and the current job stays attached.
            if (jobType != Job)
            {
                return;
            }

            m_VarJob = (VarJobBase)value;
            // Only monitor values follow the online compare state of their named value type
            // document. The handler stays attached until the job is detached or the value is
            // disposed.
            if (jobType == VatJob.Monitor && TryGetSplDocumentOfflineOnlineStatusForNamedValueTypes(out var offlineOnlineStatus))
            {
                if (m_OfflineOnlineStatus is not null)
                {
                    m_OfflineOnlineStatus.StatusChanged -= OfflineOnlineStatus_StatusChanged;
                }
                m_OfflineOnlineStatus = offlineOnlineStatus;
                m_OfflineOnlineStatus!.StatusChanged += OfflineOnlineStatus_StatusChanged;
                UpdateNamedValueTypeState();
            }
        }

        /// <summary>
        /// <para>Detaches the job depending on the job type of this value.</para>
        /// </summary>
        public bool DetachVarJob(bool jobValue = false, bool singleShot = false, bool ignoreCheckedProperty = false)
        {
            bool ok = true;
            if (m_VarJob != null)
            {
                switch (Job)
                {
                    case VatJob.Monitor:
                        ok = DetachVarJobMonitor(jobValue, singleShot);
                        break;

                    case VatJob.Modify:
                        ok = DetachVarJobModify(jobValue, singleShot, ignoreCheckedProperty);
                        break;

                    case VatJob.Force:
                        ok = DetachVarJobForce(jobValue, ignoreCheckedProperty);
                        break;
                }
            }
            return ok;
        }

        public void SetCheckedForJobToFalseAndRemoveValueFromList()
        {
            switch (Job)
            {
                case VatJob.Modify:
                    if (CheckedForJob)
                    {
                        CheckedForJob = false;
                        Table!.RemoveValueFromModifyValueListImplicitely(this);
                    }
                    break;

                case VatJob.Force:
                    if (CheckedForJob)
                    {
                        CheckedForJob = false;
                        Table!.RemoveValueFromForceValueListImplicitely(this);
                    }
                    break;
            }
        }

        public void SetCheckedForJobToTrueAndAddValueToList()
        {
            switch (Job)
            {
                case VatJob.Modify:
                    if (!CheckedForJob)
                    {
                        CheckedForJob = true;
                        Table!.AddValueToModifyValueListImplicitely(this);
                    }
                    break;

                case VatJob.Force:
                    if (!CheckedForJob)
                    {
                        CheckedForJob = true;
                        Table!.AddValueToForceValueListImplicitely(this);
                    }
                    break;
            }
        }

        public bool DetachDebugJobValue()
        {
            bool ok = false;
            if (m_DebugJobValue != null)
            {
                ok = m_DebugJobValue.DetachJob();
            }
            return ok;
        }

        /// <summary>
        /// <para>Gets the string to show for the monitor value, taking the single shot result into account.</para>
        /// </summary>
        public string GetMonitorValueDisplayString()
        {
            // The string is empty when the address cannot be monitored. A single-shot result takes
            // priority over the continuous job value.
            if (!Line.CanMonitorAddress())
            {
                return string.Empty;
            }

            if (IsSingleShotResultAvailable && GetDebugJobValueSingleShot() != null)
            {
                return ShowsJobValue(GetDebugJobValueSingleShot()!.JobFlags) ? JobValueSingleShot : string.Empty;
            }

            return ShowsJobValue(Flags) ? JobValue : string.Empty;
        }

        private static bool ShowsJobValue(DebugValueJobFlags flags)
        {
            int value = (int)flags;
            // The always-show bit wins over everything else, so 0x200 | 0x800 still shows the
            // value even though a hiding bit is set.
            if ((value & AlwaysShowValueFlag) != 0)
            {
                return true;
            }
            // A value is shown only when the available bit is set and none of the hiding bits is.
            // For example, flags 0x100 give true, while 0x100 | 0x800 give false.
            return (value & HideValueFlags) == 0 && (value & ValueAvailableFlag) != 0;
        }

        /// <summary>
        /// <para>Disposes this object.</para>
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// <para>Apply the checked state of the VATEntry.</para>
        /// </summary>
        /// <param name="delayCollisions">If true delay the collision checking; This is important
        /// if the VAT is reading from the file.</param>
        public void ApplyCheckedState(bool delayCollisions)
        {
            var a = (IVarAddressInternal)Line.Address;
            // The value enters a job only when the address has an operand, is valid, and the value
            // fits. In every other case it is taken out of the list and unchecked for the job.
            if (a is not null && a.Operand is not null && a.IsValid && IsFit)
            {
                // During undo or redo of persisted data, values without a stored collision are
                // queued on the table and applied later instead of being applied now.
                if (!Storage.HasCheckedCollision && ((IVatServiceFunctions)Service!).UndoState.IsUndoRedoInPersistenceActive)
                {
                    Table!.ApplyCheckedStateDelayedUndoRedo.Add(this);
                }
                else if ((delayCollisions && Storage.HasCheckedCollision) || Table!.WasChangedByCheckAndAdapt(Line.UId))
                {
                    Table!.ApplyCheckedStateDelayedCollision.Add(this);
                }
                else
                {
                    if (UpdateCheckedList())
                    {
                        // CheckedForJob follows the intention only after the table accepted the
                        // value into its job list.
                        CheckedForJob = Checked;
                        // Old colliding lines are unchecked only outside undo/redo, so that
                        // replaying persisted state does not alter other rows.
                        if (!((VatService)Service!).UndoState.IsUndoRedoInPersistenceActive)
                        {
                            UpdateAffectedLinesOld();
                        }
                    }
                    else
                    {
                        // When the list update fails, the job checked state becomes false in both
                        // branches. A checked value is therefore never in the job without being in
                        // the list.
                        if (Checked)
                        {
                            CheckedForJob = !Checked;
                        }
                        else
                        {
                            CheckedForJob = false;
                        }
                    }
                }
            }
            else
            {
                RemoveValueFromList();
                CheckedForJob = false;
            }
        }

        /// <summary>
        /// <para>Updates a variable value based on an address change.</para>
        /// </summary>
        public void UpdateOnAddressChange()
        {
            if (DebugUserValue != null)
            {
                DebugUserValue.Dispose();
                DebugUserValue = null;
            }

            if (m_DebugUserValueSingleShot != null)
            {
                m_DebugUserValueSingleShot.Dispose();
                m_DebugUserValueSingleShot = null;
            }

            // After an address change, user values are rebuilt from the current constant for the
            // new address.
            AssignConstantToDebugUserValues();
        }

        /// <summary>
        /// <para>Updates a variable value based on a online/offline compare state change.</para>
        /// </summary>
        public void UpdateOnOnlineOfflineCompareStateChange()
        {
            var address = (IVarAddressInternal)Line.Address;
            if (address == null)
            {
                return;
            }

            // Only plus devices react to compare state changes. Values that are unchecked or
            // already in a job are left as they are.
            if (!address.VatDevice.IsPlusDevice)
            {
                return;
            }

            if (!Checked)
            {
                return;
            }

            if (IsInJob)
            {
                return;
            }

            // A monitor job value is dropped when the address can no longer be used in online
            // jobs, and the view is told to refresh.
            if (Job == VatJob.Monitor && !Line.Address.CanUseInOnlineJobs && m_DebugJobValue != null)
            {
                m_DebugJobValue.Dispose();
                m_DebugJobValue = null;
                Line.VarLineView?.DoUpdatedMonitorValueChange();
            }

            if (Checked)
            {
                if (Job == VatJob.Modify)
                {
                    // The checked value is removed from its list and re-applied right away,
                    // without delaying collisions.
                    Table!.RemoveModifyValue(this, true);
                }

                if (Job == VatJob.Force)
                {
                    Table!.RemoveForceValue(this, true);
                }

                ClearAffectedLinesOld();

                ApplyCheckedState(true); //Start with no delay
            }
        }

        /// <summary>
        /// <para>free managed and unmanaged resources (dispose)</para>
        /// </summary>
        /// <param name="cleanManagedResources">free managed.</param>
        private void Dispose(bool cleanManagedResources)
        {
            if (cleanManagedResources)
            {
                IsDisposed = true; // final state

                m_XRefLocation = null;

                // The value is removed from the lists even if it is not checked. This has to
                // happen while Line and Table are still set, because both are cleared further
                // down.
                RemoveValueFromList(ignoreCheckedState: true); // undo list update for checked diag-buffer entry

                m_VarJob = null;

                if (m_DebugJobValue != null)
                {
                    // A force status table may still be forcing this job value. In that case it is
                    // not disposed here, because the table still uses it.
                    if (Table is not VarTableForceStatus forceTable || !forceTable.IsForcingDebugValue(m_DebugJobValue))
                    {
                        m_DebugJobValue.Dispose();
                    }

                    m_DebugJobValue = null;
                }

                if (m_DebugUserValueSingleShot != null)
                {
                    m_DebugUserValueSingleShot.Dispose();
                    m_DebugUserValueSingleShot = null;
                }

                if (m_DebugJobValueSingleShot != null)
                {
                    m_DebugJobValueSingleShot.Dispose();
                    m_DebugJobValueSingleShot = null;
                }

                if (DebugUserValue != null)
                {
                    DebugUserValue.Dispose();
                    DebugUserValue = null;
                    CleanIsFitStatus();
                }

                m_IsFitBool = false;

                ErrorMessageCellIsNotInJob = null;
                m_MCellFitForAddress = null;

                // The field is written directly, because the Format setter would read Line and
                // Storage and could rebuild the user value.
                m_Format = Format.None; /*don't use property storage depends on object*/

                m_ValueWidth = OperandWidth.None;
                AppendJobResult = AppendJobResult.None;
                IsValid = false;

                m_IsValidSingleShot = false;
                IsSingleShotResultAvailable = false;

                m_CheckedForJob = false;

                UpdateAffectedLinesAutomaticallyRemoveCheckedIntention = true;
                IsInJob = false;
                m_IsInSingleShotJob = false;

                m_CheckedInitialState = false;

                m_OldChangeCounter = 0;

                // From here on, Line is null. Any member that reaches Table, Service or Line after
                // Dispose will fail.
                Line = null!;
                m_VarTrigger = null;
                Constant = null;

                // The handler is unsubscribed so that the status object does not keep this
                // disposed value alive or call it back.
                if (m_OfflineOnlineStatus is not null)
                {
                    m_OfflineOnlineStatus.StatusChanged -= OfflineOnlineStatus_StatusChanged;
                    m_OfflineOnlineStatus = null;
                }
            }
        }

        /// <summary>
        /// <para>Displays this object.</para>
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new();
            sb.Append(UId.ToString().PadLeft(5)).Append(' ');
            sb.Append(Format.ToString().PadLeft(10)).Append(' ');
            sb.Append(Trigger.PadLeft(15)).Append(' ');
            sb.Append(Checked.ToString().PadLeft(10)).Append(' ');
            sb.Append(JobValue.PadLeft(10)).Append(' ');
            if (Storage.Job != VatJob.Monitor && !string.IsNullOrEmpty(UserValue))
            {
                sb.Append(UserValue.PadLeft(15)).Append(' ');
                sb.Append(RefId.ToString().PadLeft(15)).Append(' ');
            }
            return sb.ToString();
        }

        /// <summary>
        /// <para>Loads the underlaying constant from the IIdentManager if it exists.</para>
        /// </summary>
        /// <returns><c>true</c> if the ident can be found in the ident table, <c>false</c> otherwise.</returns>
        internal bool LoadUnderlayingConstantFromIdentManager()
        {
            // A RefId of zero or below means that no constant was entered. An already loaded
            // constant is not reloaded. Without a table there is no ident table to look in.
            if (Storage.RefId <= 0 || Constant!= null || Table == null)
            {
                return false;
            }

            var constant = Table.IdentAccess.Get(Storage.RefId) as IConstant;

            // When the ident cannot be found, the value is marked invalid and the method returns
            // false, so the constructor leaves the state set here untouched.
            if (constant == null)
            {
                // this will also happen when deleting the constant resource after reloading VAT
                Constant = null;
                IsValid = false;
                return false;
            }

            Constant = constant;
            IsValid = IsConstantValid();
            return true;
        }

        private bool IsConstantValid()
        {
            // Constants in any format other than Symbol are accepted without further checks.
            if (Format != Format.Symbol)
            {
                return true;
            }

            if (!Constant!.IsValid())
            {
                return false;
            }

            if (!ConstantNvtMatchesAddressNvt())
            {
                return false;
            }

            if (!ConstantTypeMatchesDisplayFormat())
            {
                return false;
            }

            return true;
        }

        internal bool ConstantNvtMatchesAddressNvt()
        {
            if (Constant is not INamedValueIdent)
            {
                return true;
            }

            var addressNvt = (Line?.Address?.DebugDataAddress?.SplTypeInfo?.SymbolicTypeInfo as ISymbolicTypeInfoInternal)?.NamedValueType;
            var constantNvt = (Constant as INamedValueIdent)?.GetNamedValue()?.NamedValueType;
            if (Format == Format.Symbol)
            {
                // When only one side has a named value type, the names differ and the value counts
                // as a mismatch. When neither side has one, it matches.
                if (addressNvt != null || constantNvt != null)
                {
                    if (!string.Equals(addressNvt?.Name, constantNvt?.Name, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(addressNvt?.Namespace, constantNvt?.Namespace, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        internal bool ConstantTypeMatchesDisplayFormat()
        {
            if (Constant is not INamedValueIdent)
            {
                return true;
            }

            // A named-value constant is only acceptable while the display format is Symbol.
            return Format == Format.Symbol;
        }

        /// <summary>
        /// <para>Checks if a value in format <paramref name="a"/> can be shown in format <paramref name="b"/>
        /// without re-creating the user constant.</para>
        /// </summary>
        /// <param name="a">format that the VarValue is in.</param>
        /// <param name="b">format that the VatService wants to convert to.</param>
        /// <returns><c>true</c> if no conversion of the constant is necessary,
        /// <c>false</c> if the userconstant ident should be updated to reflect the new format.</returns>
        private static bool AreFormatsConvertableIntoEachOther(Format a, Format b)
        {
            // A format with no entry in the map, for example Symbol, is never convertible. Any
            // format change involving it re-creates the user value in non-monitor jobs.
            return s_FormatToFormatMap.TryGetValue(a, out List<Format>? convertibleFormats) && convertibleFormats.Contains(b);
        }

        /// <summary>
        /// <para>Re-creates the user constant from the input string and the format, creates the debug user values
        /// and checks the value for the job if needed.</para>
        /// </summary>
        internal void InitializeVarUserValue()
        {
            //If VAT was checked before then reset VAT-checked before removing the underlining
            // constant so that the VAT collision data will be reloaded with the new constant.
            m_CheckedInitialState = Checked;

            if (Checked)
            {
                Checked = false;
            }

            // The old constant reference and debug values must be removed before
            // InitializeDebugUserValue builds new ones. AssignConstantToDebugUserValues throws if
            // a user value still exists.
            DeleteConstIdent();
            InitializeDebugUserValue();

            CheckValueForJob();
            Line.TryToLinkToForceStatusTable();
        }

        /// <summary>
        /// The "clear" method for deleting everything inside a table cell, that is vat value
        /// </summary>
        public void ClearContent()
        {
            if (Checked)
            {
                Checked = false;
            }

            DeleteConstIdent();

            ClearInputString();
            // The trigger is reset through the job-specific setter. Force values ignore it.
            Trigger = null!;
        }

        /// <summary>
        /// Clears the user input string in the IVarValueStorage object.
        /// </summary>
        internal void ClearInputString()
        {
            if (Storage != null)
            {
                Storage.InputString = string.Empty;
            }
        }

        /// <summary>
        /// <para>Calls the delegates forwarded to the view to check or uncheck the modify value checkbox.</para>
        /// </summary>
        private void UpdateValueCheckBox()
        {
            switch (Job)
            {
                case VatJob.Modify:
                    Line.VarLineView!.DoUpdateModifyValueCheckBox();
                    break;

                case VatJob.Force:
                    Line.VarLineView!.DoUpdateForceValueCheckBox();
                    break;

                case VatJob.Monitor:
                    break;

                default:
                    throw new InvalidOperationException($"unknown VatJob '{Job}'");
            }
        }

        /// <summary>
        /// <para>Creates a new <see cref="m_DebugUserValueSingleShot">DebugUserValueSingleShot</see> and applies the
        /// output format. Also sets the <see cref="IDebugValue.Mnemonic">Mnemonic</see>.</para>
        /// </summary>
        /// <exception cref="VatServiceInvalidOperationException">If the creation fails.</exception>
        private void CreateNewDebugValueSingleShot()
        {
            // A device that returns no debug value causes an exception, so callers can rely on a
            // non-null single-shot user value afterwards.
            m_DebugUserValueSingleShot = Line.Address.GetDevice().Device.CreateDebugValue();
            if (m_DebugUserValueSingleShot == null)
            {
                throw new VatServiceInvalidOperationException("Cannot create DebugUserValue for Single Shot.");
            }
            m_DebugUserValueSingleShot.OutputFormat = m_Format;
            m_DebugUserValueSingleShot.Mnemonic = Service!.CurrentMnemonic;
        }

        private void InitializeDebugUserValue()
        {
            // Null input means that nothing was entered and no state is touched. Empty input
            // clears the reference but still counts as valid.
            if (Storage.InputString is null)
            {
                //nothing to do
                return;
            }

            if (string.IsNullOrEmpty(Storage.InputString))
            {
                RefId = 0;
                AssignConstantToDebugUserValues();
                IsValid = true;
                return;
            }

            bool hasSymbolicTypeinfo = false;
            string? shorthandValue = null;
            var address_typeinfo = Line.Address?.Operand?.TryGetSplTypeInfo()?.SymbolicTypeInfo as ISymbolicTypeInfoInternal;
            if (address_typeinfo is not null)
            {
                hasSymbolicTypeinfo = true;
                // A name that matches a named value, compared without regard to case, is replaced
                // by the qualified name of its numeric value before the constant is created.
                shorthandValue = ResolveShorthandValue(Storage.InputString, address_typeinfo);
            }

            //Construct a new "variable constant" and store this in the ident
            //table...
            string value = shorthandValue ?? Storage.InputString;  //if can resolve shorthand value means that we want to create a numeric constant (#xyz converted to its enum index)
            IConstant? new_constant = null;
            if (hasSymbolicTypeinfo)
            {
                new_constant = Table!.IdentAccess.CreateConstant(value, Format.Symbol, ((IVarAddressInternal)Line.Address).OperandType, m_XRefLocation);
                if (Format == Format.Symbol)
                {
                    // In Symbol format, a literal created for a symbolic address is replaced by
                    // the qualified name of its value. The reference of the first constant is
                    // deleted first so that no stale cross-reference remains.
                    if (new_constant is ILiteralConstant literalConstant && address_typeinfo is not null)
                    {
                        var lvalue = address_typeinfo.ToFullQualifiedName((long)literalConstant.ConstantValue.Value64);
                        if (lvalue is not null)
                        {
                            Table!.IdentAccess.DeleteReference(new_constant.RefId, m_XRefLocation);
                            new_constant = Table!.IdentAccess.CreateConstant(lvalue, Format.Symbol, ((IVarAddressInternal)Line.Address).OperandType, m_XRefLocation);
                        }
                    }
                }
                else if (new_constant is INamedValueIdent)
                {
                    //Create the constant again from its absolute display string.
                    value = new_constant.AbsDispString;
                    Table!.IdentAccess.DeleteReference(new_constant.RefId, m_XRefLocation);
                    new_constant = Table!.IdentAccess.CreateConstant(value, Format.Symbol, ((IVarAddressInternal)Line.Address).OperandType, m_XRefLocation);
                }
            }

            // When no constant was created symbolically, the constant is created from the text in
            // the current format.
            if (new_constant == null)
            {
                new_constant = Table!.IdentAccess.CreateConstant(value, Format, ((IVarAddressInternal)Line.Address).OperandType, m_XRefLocation);
            }
            // A constant that cannot be created leaves the value invalid with RefId 0. Without a
            // constant, AssignConstantToDebugUserValues does nothing.
            if (new_constant == null)
            {
                Constant = null;
                RefId = 0;
                AssignConstantToDebugUserValues();
                IsValid = false;
                return;
            }

            RefId = new_constant.RefId;
            // The ident table's own instance of the constant is preferred over the returned object
            // when the table already holds one.
            RememberCorrectConstant(new_constant);
            if (!hasSymbolicTypeinfo)
            {
                // The format prefix is added to the stored text only for addresses without
                // symbolic type info.
                Storage.InputString = Table!.IdentAccess.InputStringUtilities.SetFormatPrefix(Storage.InputString, Format, ((IVarAddressInternal)Line.Address).OperandType);
            }
            AssignConstantToDebugUserValues();

            if (hasSymbolicTypeinfo)
            {
                // For symbolic addresses, the stored text is replaced by the value's display
                // string, so the input is normalised to what was actually understood.
                Storage.InputString = UserValue; // verify valid input, e.g. #xyy
            }
        }

        private static string? ResolveShorthandValue(string inputString, ISymbolicTypeInfoInternal symbolicTypeInfo)
        {
            IConstantValueInfo? valueInfo = symbolicTypeInfo.NamedValueType.NamedValues.FirstOrDefault(x => string.Equals(x.Name, inputString, StringComparison.InvariantCultureIgnoreCase))?.Value;
            var constValue = GetConstantValue(valueInfo);
            return constValue.HasValue ? symbolicTypeInfo.ToFullQualifiedName(constValue.Value) : null;
        }

        private static long? GetConstantValue(IConstantValueInfo? valueInfo)
        {
            if (valueInfo is not INumericConstantValueInfo numericValue)
            {
                return null;
            }

            // Signed values are reinterpreted as 64-bit patterns. For example, -1 becomes
            // ulong.MaxValue and then -1 again as a long, so no overflow check applies.
            return unchecked((long)(numericValue.IsSignedValue ? (ulong)numericValue.SignedValue64 : numericValue.UnsignedValue64));
        }

        private void CheckValueForJob()
        {
            // Values are auto-checked only when both the static switch and the line's switch are
            // on, a constant exists, and the value fits.
            if (!s_CheckValuesImplicitelyForJob || Constant == null || !Line.CheckValuesImplicitelyForJob || !IsFit)
            {
                return;
            }

            // A value that was checked before it was rebuilt is checked again, and the table-based
            // rules below are skipped.
            if (m_CheckedInitialState)
            {
                Checked = true;
                return;
            }

            switch (Job)
            {
                case VatJob.Modify:
                    // Modify values are auto-checked only in a modify-extension table whose view
                    // shows the modify column and not the force column. In any other table they
                    // are unchecked.
                    if (Table is VarTableModifyExtension && Table.VarTableView != null &&
                        Table.VarTableView.ModifyCol && !Table.VarTableView.ForceCol)
                    {
                        // dont automatical on change value for job if ident get by symbolic address
                        if (Table.IsUpdatedOnIdentChange || Line.Address.IsForced
                            || (Line.ForceValue != null && Line.ForceValue.Checked)
                            || Line.Address.Operand == null || !Line.Address.IsValid)
                        {
                            break;
                        }
                        Checked = true;
                    }
                    else
                    {
                        Checked = false;
                    }
                    break;

                case VatJob.Force:
                    if (Table is VarTableForceStatus && Table.VarTableView != null &&
                        !Table.VarTableView.ModifyCol && Table.VarTableView.ForceCol)
                    {
                        // In the force status table, a force value is auto-checked unless the
                        // address is already forced or the modify value of the line is checked.
                        if (!Line.Address.IsForced && (Line.ModifyValue == null || !Line.ModifyValue.Checked))
                        {
                            Checked = true;
                        }
                    }
                    else if (Table is VarTableForceExtension && Table.VarTableView != null &&
                        !Table.VarTableView.ModifyCol && Table.VarTableView.ForceCol)
                    {
                        // dont automatical check force value if foreign by force
                        if (!Table.IsUpdatedOnIdentChange && !Line.Address.IsForced &&
                            (Line.ModifyValue == null || !Line.ModifyValue.Checked) &&
                            ((IVarAddressInternal)Line.Address).IsFitFor(VatJob.Force) == CounterArgument.NoCounterArgument)
                        {
                            Checked = true;
                        }
                    }
                    else
                    {
                        Checked = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// <para>Assigns the constant to the single or all debug user values.</para>
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public void AssignConstantToDebugUserValues()
        {
            if (Constant == null)
            {
                return;
            }

            // The caller has to dispose the previous user values first. Otherwise this call
            // throws.
            if (DebugUserValue != null)
            {
                throw new VatServiceInvalidOperationException("AssignConstantToDebugUserValues() - DebugUserValue already exists.");
            }

            // A literal constant switches off symbolic translation on the address type info, so
            // the value shows as a number.
            if (Constant is ILiteralConstant)
            {
                (Line.Address.DebugDataAddress?.SplTypeInfo?.SymbolicTypeInfo as ISymbolicTypeInfoInternal)?.DisableTranslation();
            }
            else if (Constant is INamedValueIdent nvtNamedValue)
            {
                if (Line?.Address?.DebugDataAddress?.SplTypeInfo?.SymbolicTypeInfo is ISymbolicTypeInfoInternal typeInfo)
                {
                    var idntSymbolicTypeInfo = nvtNamedValue.GetNamedValue()?.NamedValueType;
                    // The line's type info and input text are updated only when the constant's
                    // named value type matches the address type, compared without regard to case,
                    // or when the constant has no type.
                    if (idntSymbolicTypeInfo is null || string.Equals(typeInfo.NamedValueType.Name, idntSymbolicTypeInfo.Name, StringComparison.InvariantCultureIgnoreCase) &&
                                                        string.Equals(typeInfo.NamedValueType.Namespace, idntSymbolicTypeInfo.Namespace, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Line.UpdateSymbolicTypeInfo(idntSymbolicTypeInfo); //updated the typeinfo if needed
                        Storage.InputString = nvtNamedValue.Name;
                    }
                }
            }
            DebugUserValue = Line!.Address.GetDevice().Device.CreateDebugValue();

            if (DebugUserValue == null)
            {
                throw new VatServiceInvalidOperationException("Cannot create DebugUserValue.");
            }
            else
            {
                DebugUserValue.Mnemonic = Service!.CurrentMnemonic;
                DebugUserValue.InputValue = Constant;
                DebugUserValue.OutputFormat = m_Format;

                // Only modify values own a single-shot user value. It is built from the same
                // constant and format as the main user value.
                if (Storage.Job == VatJob.Modify)
                {
                    if (m_DebugUserValueSingleShot != null)
                    {
                        throw new VatServiceInvalidOperationException("AssignConstantToDebugUserValues() - DebugUserValue SingleShot already exists.");
                    }

                    CreateNewDebugValueSingleShot();
                    if (m_DebugUserValueSingleShot == null)
                    {
                        throw new VatServiceInvalidOperationException("Cannot create DebugUserValue for Single Shot.");
                    }

                    m_DebugUserValueSingleShot.InputValue = Constant;
                    m_DebugUserValueSingleShot.OutputFormat = m_Format;
                }

                // Validity and fit are recomputed each time, because the constant or the address
                // may have changed.
                IsValid = IsConstantValid();
                UpdateIsFitStatus();
            }
        }

        /// <summary>
        /// <para>Adapt the data type of the user constant (if not already the passed in format to string).</para>
        /// <para>Only execute this method if we hit OK or UpdateTable.</para>
        /// </summary>
        /// <param name="constant">The new constant.</param>
        public void SetConstantWithoutParsing(IConstant? constant)
        {
            //If VAT was checked before then reset VAT-checked before removing the underlining
            // constant so that the VAT collision data will be reloaded with the new constant.
            m_CheckedInitialState = Checked;

            if (Checked)
            {
                Checked = false;
            }

            DeleteConstIdent();

            // A null constant clears the reference and counts as valid empty input.
            if (constant == null)
            {
                RefId = 0;
                AssignConstantToDebugUserValues();
                IsValid = true;
                return;
            }

            RefId = constant.RefId;
            Constant = constant;
            // The stored text is rebuilt from the constant's display string plus the format
            // prefix. No parsing of user text happens.
            string inputString = Table!.IdentAccess.InputStringUtilities.SetFormatPrefix(constant.Display(), Format, ((IVarAddressInternal)Line.Address).OperandType);
            Storage.InputString = inputString;
            AssignConstantToDebugUserValues();
            CheckValueForJob();
        }

        /// <summary>
        /// <para>Gets the requested debug value object.</para>
        /// </summary>
        /// <param name="job">if set to <c>true</c> the debug job value is chosen, otherwise the debug user value.</param>
        /// <returns>The debug value object.</returns>
        internal IDebugValue? GetDebugValue(bool job)
        {
            if (!job)
            {
                return DebugUserValue; // user value
            }
            else
            {
                return m_DebugJobValue;
            }
        }

        /// <summary>
        /// <para>Gets an array containing the collision partners or null, if <see cref="IDisposable.Dispose"/>
        /// has been called before.
        /// The returned values are only defined for jobs of type <see cref="VatJob.Modify"/> and
        /// <see cref="VatJob.Force"/> and the value was checked.</para>
        /// <para>For one VarLine, get the VarLines with which there exists an address collision and
        /// which all were checked.</para>
        /// </summary>
        internal IVarLine[]? GetCollisionPartners()
        {
            if (IsDisposed)
            {
                return null;
            }

            switch (Job)
            {
                case VatJob.Monitor:
                    return null;

                case VatJob.Modify:
                    return ((IVarAddressInternal)Line.Address).ModifyCheckedCollisions?.AffectedLinesArray;

                case VatJob.Force:
                    return ((IVarAddressInternal)Line.Address).ForceCheckedCollisions?.AffectedLinesArray;

                default:
                    return null;
            }
        }

        /// <summary>
        /// <para>Gets the IVarTrigger object containing detailed information about the TriggerName
        /// CallEvent, CallEventType and CallEventNumber.</para>
        /// </summary>
        /// <returns>A IVarTrigger object.</returns>
        internal IVarTrigger GetTrigger()
        {
            if (m_VarTrigger == null)
            {
                CreateVarTrigger();
            }

            return m_VarTrigger!;
        }

        /// <summary>
        /// <para>Assigns a IVarTrigger object.</para>
        /// </summary>
        /// <param name="trigger">The IVarTrigger object.</param>
        internal void SetTrigger(IVarTrigger trigger)
        {
            m_VarTrigger = trigger ?? throw new ArgumentNullException(nameof(trigger));
            // The trigger property reads the name from storage, so the line stores the same name
            // again. It does not take the name from the new trigger object.
            Storage.TriggerName = Trigger; // set storage
        }

        /// <summary>
        /// <para>Checks, if the entry has no useable content.</para>
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the entry is empty, otherwise <c>false</c>.
        /// </returns>
        internal bool IsEmpty()
        {
            bool result = false;
            if (Job == VatJob.Monitor)
            {
                // Monitor cells are empty while their trigger is the default cycle trigger. Modify
                // cells also need no check, no text and no reference.
                if (!Trigger.Equals(PreDefinedTrigger.CycleExecute.ToString()))
                {
                    return false;
                }
                result = true;
            }
            else
            // the trigger is handled together with the format
            if (!Checked && string.IsNullOrEmpty(UserValue) && RefId == 0)
            {
                if (Job == VatJob.Modify)
                {
                    if (!Trigger.Equals(PreDefinedTrigger.CycleExecute.ToString()))
                    {
                        return false;
                    }
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// On a mnemonic change we have to update the mnemonic of the Debug values as the caches
        /// of the symbols might no longer match.
        /// </summary>
        public void UpdateOnMnemonicChange()
        {
            // Mnemonics are updated only on valid values. Invalid values keep their old mnemonic
            // until they are rebuilt.
            if (IsValid)
            {
                if (DebugUserValue != null)
                {
                    DebugUserValue.Mnemonic = Service!.CurrentMnemonic;
                }
                if (m_DebugJobValue != null)
                {
                    m_DebugJobValue.Mnemonic = Service!.CurrentMnemonic;
                }
                if (m_DebugUserValueSingleShot != null)
                {
                    m_DebugUserValueSingleShot.Mnemonic = Service!.CurrentMnemonic;
                }
                if (m_DebugJobValueSingleShot != null)
                {
                    m_DebugJobValueSingleShot.Mnemonic = Service!.CurrentMnemonic;
                }
            }
        }

        /// <summary>
        /// If the entry has been checked, the 'CheckedIntention' flag is set to true and the 'HasCheckedCollision' flag
        /// is re/set depending on the state of collisions.
        /// </summary>
        /// <remarks>
        /// Note: This Method will update the TableValue's 'Checked' state, but NOT the related state in the associated TableLine.
        /// This job must thus be done after calling this method.
        /// </remarks>
        public void SetCheckedFlagsToTrueForForceValue()
        {
            if (VatJob.Force != Job)
            {
                throw new VatServiceInvalidOperationException("Cannot set checked flag for value with job type " + Job + ".");
            }
            if (Line.IsDeleting || Line.IsDeleted)
            {
                return;
            }
            if (Storage == null)
            {
                return;
            }

            // The collision flag is stored from the current collisions, and the value enters the
            // job state without touching the job lists or the line.
            Storage.CheckedIntention = true;

            StoreCollision(); // store bool

            m_CheckedForJob = true; // store bool
        }

        /// <summary>
        /// Deletes the constant ident from the ident table when the TableValue is deleted from the table.
        /// </summary>
        public void DeleteConstIdent()
        {
            if (Storage == null)
            {
                return;
            }

            RemoveXRefLocationOfContainedIdents();

            if (DebugUserValue != null)
            {
                DebugUserValue.Dispose();
                DebugUserValue = null;
            }

            if (m_DebugUserValueSingleShot != null)
            {
                m_DebugUserValueSingleShot.Dispose();
                m_DebugUserValueSingleShot = null;
            }

            Constant = null;

            // With no constant, the value counts as valid and unfit until a new constant is
            // assigned.
            IsValid = true;
            CleanIsFitStatus();
        }

        /// <summary>
        /// <para>Removes the job value (from VAT or VarTable).</para>
        /// </summary>
        public void RemoveJobValue()
        {
            switch (Job)
            {
                case VatJob.Monitor:
                    // A monitor job value is dropped only when the value is not in a job and the
                    // address has an operand that cannot be used online.
                    if (!IsInJob && Line.Address.Operand != null && !Line.Address.CanUseInOnlineJobs)
                    {
                        if (m_DebugJobValue != null)
                        {
                            m_DebugJobValue.Dispose();
                            m_DebugJobValue = null;
                        }
                    }
                    break;

                case VatJob.Force:
                    if (m_DebugJobValue != null)
                    {
                        m_DebugJobValue.Dispose();
                        m_DebugJobValue = null;
                        IsInJob = false;
                    }
                    break;

                case VatJob.Modify:
                    break;
            }
        }

        /// <summary>
        /// <para>Stores the collision partners in the storage object.</para>
        /// </summary>
        public void StoreCollision()
        {
            // Which collision set is used depends on the job. Force uses the force collisions, and
            // modify and monitor use the modify collisions.
            Storage.HasCheckedCollision = GetHasCheckedCollision();
        }

        private bool GetHasCheckedCollision()
        {
            if (Job == VatJob.Force)
            {
                return ((IVarAddressInternal)Line.Address).ForceCheckedCollisions.HasCollisions;
            }
            return ((IVarAddressInternal)Line.Address).ModifyCheckedCollisions.HasCollisions;
        }

        /// <summary>
        /// <para>Copies the debug user value to the job value and creates a new debug user value.</para>
        /// </summary>
        public void UserValueToJobValue()
        {
            var job = Job;

            if (DebugUserValue != null)
            {
                if (m_DebugJobValue != null)
                {
                    // The old job value is kept alive when it is the modify debug value held by
                    // the line's old data. It is disposed in all other cases.
                    if (Line.OldData == null || m_DebugJobValue != Line.OldData.ModifyDebugValue)
                    {
                        m_DebugJobValue.Dispose();
                    }
                    m_DebugJobValue = null;
                }
                // Ownership of the user debug value moves to the job. A fresh user value is then
                // built from the same input, address and format, so that editing the cell does not
                // change the running job value.
                m_DebugJobValue = DebugUserValue;
                DebugUserValue = null;

                DebugUserValue = Line.Address.GetDevice().Device.CreateDebugValue();
                DebugUserValue.InputValue = m_DebugJobValue.InputValue;
                DebugUserValue.AttachDataAddress(m_DebugJobValue.DataAddress);
                DebugUserValue.OutputFormat = m_DebugJobValue.OutputFormat;
                DebugUserValue.Mnemonic = Service!.CurrentMnemonic;

                IsInJob = true;
            }

            // For force values, the line this line refers to may also get a job value if its user
            // value bytes match. See CreateJobValue.
            if (VatJob.Force == job)
            {
                var referencedLine = Line.ReferencedLine;
                if (referencedLine != null)
                {
                    var referencedForceValue = (VarValue?)referencedLine.ForceValue;
                    referencedForceValue?.CreateJobValue();
                }
            }
        }

        /// <summary>
        /// Copies the debug user value to the job value for the VatJob <see cref="VatJob.Modify"/> SingleValue.
        /// See method <see cref="UserValueToJobValue"/> for mor description.
        /// </summary>
        public void UserValueToJobValueSingleShot()
        {
            if (Job == VatJob.Modify)
            {
                if (m_DebugJobValueSingleShot != null)
                {
                    m_DebugJobValueSingleShot.Dispose();
                    m_DebugJobValueSingleShot = null;
                }

                // Moves the single-shot user value into the job slot and then builds a new
                // single-shot user value. The input and format are taken from the normal user
                // value, not from the one that was moved.
                m_DebugJobValueSingleShot = m_DebugUserValueSingleShot;
                m_DebugUserValueSingleShot = null;

                m_DebugUserValueSingleShot = Line.Address.GetDevice().Device.CreateDebugValue();
                // This requires DebugUserValue to exist. A modify value without a constant would
                // fail here.
                m_DebugUserValueSingleShot.InputValue = DebugUserValue!.InputValue;
                m_DebugUserValueSingleShot.AttachDataAddress(m_DebugJobValueSingleShot!.DataAddress);
                m_DebugUserValueSingleShot.OutputFormat = DebugUserValue.OutputFormat;
                m_DebugUserValueSingleShot.Mnemonic = Service!.CurrentMnemonic;

                m_IsInSingleShotJob = true;
            }
        }

        /// <summary>
        /// <para>Copies the job value into the debug user value.</para>
        /// </summary>
        public void CreateJobValue()
        {
            if (Job != VatJob.Force)
            {
                return;
            }

            var referencedLine = Line.ReferencedLine;
            if (referencedLine != null)
            {
                IDebugValue? referencedValue = referencedLine.ForceValue.GetDebugValue(true);

                // A job value is created only when the referenced force value is in its job and
                // its raw bytes equal this user value's bytes, which means both rows force the
                // same data.
                if (referencedLine.ForceValue.IsInJob && DebugUserValue != null &&
                    referencedValue != null &&
                    VatUtilities.ArrayEquals(DebugUserValue.RawValueByteBuffer, referencedValue.RawValueByteBuffer))
                {
                    m_DebugJobValue = Line.Address.GetDevice().Device.CreateDebugValue();
                    m_DebugJobValue.InputValue = DebugUserValue.InputValue;
                    m_DebugJobValue.AttachDataAddress(DebugUserValue.DataAddress);
                    m_DebugJobValue.OutputFormat = DebugUserValue.OutputFormat;
                    m_DebugJobValue.Mnemonic = Service!.CurrentMnemonic;
                    IsInJob = true;
                }
            }
        }

        /// <summary>
        /// <para>Gets a copy of the current debug user value.</para>
        /// </summary>
        public IDebugValue? GetCopyOfDebugUserValue()
        {
            if (DebugUserValue == null)
            {
                return null;
            }

            // The copy shares the input constant and format but is not attached to a data address.
            var newDebugValue = Line.Address.GetDevice().Device.CreateDebugValue();
            newDebugValue.OutputFormat = DebugUserValue.OutputFormat;
            newDebugValue.InputValue = DebugUserValue.InputValue;
            return newDebugValue;
        }

        private void CreateXRefLocation()
        {
            IXRefFactory xrefFactory = new XRefFactory();
            // Modify cells write to the address, while monitor and force cells are recorded as
            // reads in the cross-references.
            CrossRefAccessKind kind = Storage.Job == VatJob.Modify ? CrossRefAccessKind.Write : CrossRefAccessKind.Read;
            m_XRefLocation = xrefFactory.CreateIdentXRefLocation(Line.Storage.IsPersistent, UId, Line.UId, kind);
        }

        /// <summary>
        /// <para>Removes the cross reference location of this value from the referenced constant ident
        /// and resets the reference id in the storage.</para>
        /// </summary>
        private void RemoveXRefLocationOfContainedIdents()
        {
            if (Line != null && Table != null && Table.IdentAccess != null && Constant != null && RefId >= 0)
            {
                IIdent? foundIdent = Table.IdentAccess.Get(RefId);
                // The reference is deleted only when the ident under RefId is still this constant
                // and still lists this value's location. This avoids removing another cell's
                // reference.
                if (foundIdent != null && (foundIdent == Constant || foundIdent.RefId == Constant.RefId))
                {
                    var locations = foundIdent.Locations;
                    if (locations != null && m_XRefLocation.HasValue && locations.Contains(m_XRefLocation.Value))
                    {
                        Table.IdentAccess.DeleteReference(RefId, m_XRefLocation.Value);
                    }
                }

                // RefId is reset only when a constant was set. The check above returns without
                // touching RefId when no constant exists.
                if (Storage != null)
                {
                    Storage.RefId = 0;
                }
            }
        }

        /// <summary>
        /// <para>Updates the value of the business logic based on the attribute.</para>
        /// </summary>
        /// <param name="attribute">The attribute (property, member) in the VatValue to update.</param>
        public void UpdateBL(string attribute)
        {
            switch (attribute)
            {
                case "UserValueRefId":
                    UpdateBLRefId();
                    break;

                case "MonitorTrigger":
                case "ModifyTrigger":
                    UpdateBLTriggerName();
                    break;

                case "Checked":
                    UpdateBLChecked();
                    break;

                case "InputString":
                    UpdateBLInputString();
                    break;
            }
        }

        /// <summary>
        /// <para>Updates the Constants (IIdent) based on the RefId.</para>
        /// <para>If the RefId is Zero the Constant (IIdent) is removed.</para>
        /// <para>If the RefId is larger then zero the Constant (IIdent) is read from the IIdentManager.</para>
        /// </summary>
        private void UpdateBLRefId()
        {
            LoadConstantIdentUpdateBL();

            Line.TryToLinkToForceStatusTable();
        }

        internal void LoadConstantIdentUpdateBL()
        {
            // Old collisions are cleared both before and after the constant is reloaded, so that
            // lines affected by either constant are refreshed.
            ClearAffectedLinesOld();

            RemoveValueFromList(ignoreCheckedState: true);

            CheckedForJob = false;
            if (this.DebugUserValue != null)
            {
                this.DebugUserValue.Dispose();
                this.DebugUserValue = null;
            }
            if (this.DebugUserValueSingleShot != null)
            {
                this.DebugUserValueSingleShot.Dispose();
                this.DebugUserValueSingleShot = null;
            }
            CurrentConstant = null;
            IsValid = false;
            CleanIsFitStatus();

            // The storage RefId is reassigned to itself through the property, which does nothing
            // when the value is unchanged. A RefId of zero or below leaves the value without a
            // constant and invalid.
            RefId = Storage.RefId;
            if (RefId > 0)
            {
                CurrentConstant = Table!.IdentAccess.Get(RefId) as IConstant;
                AssignConstantToDebugUserValues();
            }

            ClearAffectedLinesOld();

            ApplyCheckedState(true); // start with no delay
        }

        /// <summary>
        /// <para>Updates the triggers based on the storage.</para>
        /// <para>If a checked modify value changes its trigger, it is removed from the ModifyValue list of the VatTable first.</para>
        /// </summary>
        private void UpdateBLTriggerName()
        {
            switch (Job)
            {
                case VatJob.Monitor:
                    Trigger = Storage.TriggerName;
                    break;

                case VatJob.Modify:
                    // A checked modify value is taken out of the table's modify list before its
                    // trigger changes, because the list entry belongs to the old trigger.
                    if (Checked)
                    {
                        Table!.RemoveModifyValue(this, true);
                    }

                    Trigger = Storage.TriggerName;
                    break;
            }
        }

        /// <summary>
        /// <para>Updates the Checked flag of the VarValue from the VarValueStorage.</para>
        /// </summary>
        private void UpdateBLChecked()
        {
            ClearAffectedLinesOld();

            RemoveValueFromList(ignoreCheckedState: true);

            CheckedForJob = false;

            ApplyCheckedState(true); // start with no delay

            Line.TryToLinkToForceStatusTable();
        }

        /// <summary>
        /// <para>Updates the constant in case of a changed input string.</para>
        /// </summary>
        private void UpdateBLInputString()
        {
            Line.TryToLinkToForceStatusTable();
        }

        /// <summary>
        /// <para>Updates the format of the VatValue if the format of the VatLine changed.</para>
        /// </summary>
        public void UpdateFormat()
        {
            m_Format = Line.DefaultFormat;
            SetDebugValueFormat();
        }

        /// <summary>Dependend on the format, we have to set a new format for the debug values.
        /// </summary>
        internal void SetDebugValueFormat()
        {
            Format format = Format;
            // While the line holds old data, monitor debug values keep the old format.
            if (Line.OldData != null && Job == VatJob.Monitor)
            {
                format = Line.OldData.Format;
            }

            if (DebugUserValue != null)
            {
                DebugUserValue.OutputFormat = format;
            }

            if (m_DebugJobValue != null)
            {
                m_DebugJobValue.OutputFormat = format;
            }

            if (m_DebugUserValueSingleShot != null)
            {
                m_DebugUserValueSingleShot.OutputFormat = format;
            }

            if (m_DebugJobValueSingleShot != null)
            {
                m_DebugJobValueSingleShot.OutputFormat = format;
            }
        }

        /// <summary>
        /// <para>Remember the latest correct constant in a buffer.</para>
        /// </summary>
        /// <param name="constant">The constant.</param>
        internal void RememberCorrectConstant(IConstant? constant)
        {
            if (constant == null)
            {
                Constant = constant;
                return;
            }

            var refId = constant.RefId;
            var foundIdent = Table!.IdentAccess.Get(refId) as IConstant;
            if (foundIdent == null)
            {
                Constant = constant;
                return;
            }

            Constant = foundIdent;
        }

        /// <summary>
        /// <para>Applies the new trigger name to the monitor value.</para>
        /// </summary>
        /// <param name="value">The new trigger name.</param>
        internal void ApplyTriggerForMonitor(string value)
        {
            // Values of any other job type ignore the call.
            if (Job != VatJob.Monitor)
            {
                return;
            }
            if (Job != VatJob.Monitor)
            {
                return;
            }
            if (Line.IsDeleting || Line.IsDeleted)
            {
                return;
            }
            if (Storage == null)
            {
                return;
            }
            if (Storage.TriggerName != value)
            {
                Storage.TriggerName = value; // set blogic
            }

            CreateVarTrigger();
        }

        /// <summary>
        /// <para>Applies the new trigger name to the modify value.</para>
        /// </summary>
        /// <param name="value">The new trigger name.</param>
        internal void ApplyTriggerForModify(string value)
        {
            if (VatJob.Modify != Job)
            {
                return;
            }
            if (Line.IsDeleting || Line.IsDeleted)
            {
                return;
            }
            if (Storage == null)
            {
                return;
            }

            if (Storage.TriggerName != value)
            {
                Storage.TriggerName = value; // set blogic
            }

            // The value is removed from the modify list and then re-applied under the new trigger.
            // The collision flag is stored from the affected lines afterwards.
            if (Checked)
            {
                Table!.RemoveModifyValue(this, true);
            }

            CreateVarTrigger();

            ApplyCheckedState(false);

            Storage.HasCheckedCollision = ((IVarAddressInternal)Line.Address).ModifyCheckedCollisions.HasAffectedLines;
        }

        /// <summary>
        /// <para>Gets the trigger by searching the table for it based on the trigger name.</para>
        /// </summary>
        internal void CreateVarTrigger()
        {
            // Throws when the value is not in a table. The trigger is looked up by the stored
            // name.
            m_VarTrigger = Table!.GetTriggerByName(Storage.TriggerName);
        }

        #region IsFit

        /// <summary>
        /// <para>Cleans the isFit status.</para>
        /// </summary>
        public void CleanIsFitStatus()
        {
            //the value is always accepted for MONITOR.
            //Therefore we do not need to check and output regarding the current connected device.

            if (Job == VatJob.Monitor)
            {
                return;
            }

            m_MCellFitForAddress = null; // for error message of modify value or force value
            m_IsFitBool = false; // for error frame of modify value or force value
        }

        /// <summary>
        /// <para>Updates the is fit status of both the error frame and the IsFit flag.</para>
        /// </summary>
        internal void UpdateIsFitStatus()
        {
            //the value is always accepted for MONITOR.
            //Therefore we do not need to check and output regarding the current connected device.
            if (Storage.Job == VatJob.Monitor)
            {
                return;
            }

            var feedbackContext = Service!.FeedbackService;

            var address = (IVarAddressInternal)Line.Address;
            if (address is null)
            {
                m_IsFitBool = false;
                m_MCellFitForAddress = feedbackContext.DefaultContext.Log(@"FeedbackBlocklogic", "BL_DEBUG_VALUE_RANGE", DisplayStrategy.Sync);
                return;
            }

            //if it has a user constant but the constant is not valid then there is no point in doing further checks.
            if (!IsValid)
            {
                m_IsFitBool = false;
                m_MCellFitForAddress = feedbackContext.DefaultContext.Log(@"FeedbackBlocklogic", "BL_DEBUG_VALUE_RANGE", DisplayStrategy.Sync);
                return;
            }

            // Without a user value, the value is unfit but has no error message, so the cell shows
            // no error text.
            if (DebugUserValue == null)
            {
                m_MCellFitForAddress = null;
                m_IsFitBool = false;
                return;
            }

            // An address with no absolute address, or a symbolic-only address with neither an
            // address nor a symbol, is accepted without an error.
            if ((address.IsValid && !address.IsSymbolicAccessOnly && string.IsNullOrEmpty(address.Address)) ||
                (address.IsValid && address.IsSymbolicAccessOnly && string.IsNullOrEmpty(address.Address) && string.IsNullOrEmpty(address.Symbol)))
            {
                // no address available (we need no error, because no address is ok for instruction STATUS)
                m_MCellFitForAddress = null;
                m_IsFitBool = true;
                return;
            }
            else if (address.IsValid && address.Operand != null && address.DebugDataAddress != null)
            {
                // A non-null message from the fit check means the value does not fit. It is
                // replaced by the common range message.
                m_MCellFitForAddress = DebugUserValue.IsFitForDataAddress(address.DebugDataAddress);
                if (m_MCellFitForAddress is not null)
                {
                    m_IsFitBool = false;
                    m_MCellFitForAddress = feedbackContext.DefaultContext.Log(@"FeedbackBlocklogic", "BL_DEBUG_VALUE_RANGE", DisplayStrategy.Sync);
                    return;
                }

                if (!ConstantNvtMatchesAddressNvt())
                {
                    m_IsFitBool = false;
                    m_MCellFitForAddress = feedbackContext.DefaultContext.Log(@"FeedbackBlocklogic", "BL_DEBUG_VALUE_RANGE", DisplayStrategy.Sync);
                    return;
                }
                if (!ConstantTypeMatchesDisplayFormat())
                {
                    m_IsFitBool = false;
                    m_MCellFitForAddress = feedbackContext.DefaultContext.Log(@"FeedbackBlocklogic", "BL_DEBUG_VALUE_RANGE", DisplayStrategy.Sync);
                    return;
                }
                // The user value is attached to the data address only after every check has
                // passed.
                m_IsFitBool = true;

                DebugUserValue.AttachDataAddress(address.DebugDataAddress);
                return;
            }
            m_IsFitBool = false;
            m_MCellFitForAddress = feedbackContext.DefaultContext.Log(@"FeedbackBlocklogic", "BL_DEBUG_VALUE_RANGE", DisplayStrategy.Sync);
        }

        #endregion

        #region Collisions

        /// <summary>
        /// <para>Deletes the old affected lines of the collisions of the address.</para>
        /// </summary>
        public void ClearAffectedLinesOld()
        {
            switch (Job)
            {
                case VatJob.Modify:
                    {
                        var address = (IVarAddressInternal)Line.Address;
                        if (address != null)
                        {
                            address.ModifyCheckedCollisions.DeleteAffectedLinesOld();
                        }
                    }
                    break;

                case VatJob.Force:
                    {
                        var address = (IVarAddressInternal)Line.Address;
                        if (address != null)
                        {
                            address.ForceCheckedCollisions.DeleteAffectedLinesOld();
                        }
                    }
                    break;
            }
        }

        internal void UpdateAffectedLinesOld()
        {
            switch (Job)
            {
                case VatJob.Modify:
                    UpdateAffectedLinesModifyOld();
                    break;

                case VatJob.Force:
                    UpdateAffectedLinesForceOld();
                    break;
            }
        }

        private void UpdateAffectedLinesModifyOld()
        {
            // Lines are unchecked only when this value is not in the job, which releases rows that
            // collided with it.
            if (m_CheckedForJob)
            {
                return;
            }

            var address = (IVarAddressInternal)Line.Address;
            if (address == null || address.ModifyCheckedCollisions.AffectedLinesOld == null)
            {
                return;
            }

            for (int i = 0; i < address.ModifyCheckedCollisions.AffectedLinesOld.Count; i++)
            {
                // A caller can switch this off to keep the checked intention of colliding lines.
                if (UpdateAffectedLinesAutomaticallyRemoveCheckedIntention)
                {
                    IVarLineInternal affectedLine = address.ModifyCheckedCollisions.AffectedLinesOld[i];
                    if (affectedLine != null && !affectedLine.IsDisposed)
                    {
                        affectedLine.ModifyValue.Checked = false;
                    }
                }
            }
        }

        private void UpdateAffectedLinesForceOld()
        {
            // Force lines are kept when this value is both intended and in the job. Otherwise the
            // old colliding force values are unchecked.
            if (Storage.CheckedIntention && m_CheckedForJob)
            {
                return;
            }

            var address = (IVarAddressInternal)Line.Address;
            if (address == null || address.ForceCheckedCollisions.AffectedLinesOld == null)
            {
                return;
            }

            for (int i = 0; i < address.ForceCheckedCollisions.AffectedLinesOld.Count; i++)
            {
                if (UpdateAffectedLinesAutomaticallyRemoveCheckedIntention)
                {
                    IVarLineInternal affectedLine = address.ForceCheckedCollisions.AffectedLinesOld[i];
                    if (affectedLine != null && !affectedLine.IsDisposed)
                    {
                        affectedLine.ForceValue.Checked = false;
                    }
                }
            }
        }

        private void UpdateModifyCollisions()
        {
            // Affected lines are recomputed only when the value leaves the job.
            if (!CheckedForJob)
            {
                var address = (IVarAddressInternal)Line.Address;
                if (address != null)
                {
                    address.ModifyCheckedCollisions.UpdateAffectedLines();
                }
            }
        }

        private void UpdateForceCollisions()
        {
            if (!CheckedForJob)
            {
                var address = (IVarAddressInternal)Line.Address;
                if (address != null)
                {
                    address.ForceCheckedCollisions.UpdateAffectedLines();
                }
            }
        }

        #endregion

        /// <summary>
        /// <para>Adds or removes the value to or from the list of checked values depending on the checked intention.</para>
        /// </summary>
        internal bool UpdateCheckedList()
        {
            // A checked intention adds the value to the job list, and no intention removes it. The
            // result reports whether the list accepted the change.
            if (Storage.CheckedIntention)
            {
                return AddValueToList();
            }
            return RemoveValueFromList(false);
        }

        private bool AddValueToList()
        {
            switch (Job)
            {
                // Monitor values always count as added.
                case VatJob.Monitor:
                    return true;

                case VatJob.Modify:
                    return Table!.AddModifyValue(this);

                case VatJob.Force:
                    return Table!.AddForceValue(this);

                default:
                    return false;
            }
        }

        /// <summary>
        /// <para>Removes the value from the list of checked values based on the VatJob.</para>
        /// </summary>
        /// <param name="ignoreCheckedState">if true then ignore the check flag in order to make sure
        /// that the VarValue is removed from the lists - normally only use false if you implement
        /// a reset to defaults or have removed the address or similar. This is only for the case of a false check.</param>
        /// <returns>True if the list was updated else false (error).</returns>
        public bool RemoveValueFromList(bool ignoreCheckedState = false)
        {
            switch (Job)
            {
                case VatJob.Monitor:
                    return Table!.RemoveMonitorValue(this, ignoreCheckedState);

                case VatJob.Modify:
                    return Table!.RemoveModifyValue(this, ignoreCheckedState);

                case VatJob.Force:
                    return Table!.RemoveForceValue(this, ignoreCheckedState);
            }
            return false;
        }

        #region Job

        private bool DetachVarJobMonitor(bool jobValue, bool singleShot)
        {
            bool ok = true;
            if (m_VarJob != null && Job == VatJob.Monitor && jobValue)
            {
                if (!singleShot && m_DebugJobValue != null)
                {
                    ok = m_DebugJobValue.DetachJob();
                }

                if (singleShot && m_DebugJobValueSingleShot != null)
                {
                    ok = m_DebugJobValueSingleShot.DetachJob();
                }
                // The offline/online subscription is ended together with the monitor job that
                // created it.
                if (m_OfflineOnlineStatus is not null)
                {
                    m_OfflineOnlineStatus.StatusChanged -= OfflineOnlineStatus_StatusChanged;
                    m_OfflineOnlineStatus = null;
                }
                // The value is marked as out of the job before RemoveJobValue, so the monitor job
                // value can be disposed when the address cannot be used online.
                IsInJob = false;
                m_VarJob = null;
                RemoveJobValue();
            }
            return ok;
        }

        private bool DetachVarJobModify(bool jobValue, bool singleShot, bool ignoreCheckedProperty)
        {
            bool ok = true;
            if (m_VarJob != null && Job == VatJob.Modify)
            {
                if (jobValue)
                {
                    if (!singleShot && m_DebugJobValue != null)
                    {
                        ok = m_DebugJobValue.DetachJob();
                    }

                    if (singleShot && m_DebugJobValueSingleShot != null)
                    {
                        ok = m_DebugJobValueSingleShot.DetachJob();
                    }

                    // A still-checked value keeps its job reference after the job value is
                    // detached, unless the caller ignores the checked state.
                    if (ignoreCheckedProperty || !Checked)
                    {
                        m_VarJob = null;
                    }
                    IsInJob = false;
                }
                else
                {
                    if (!singleShot && DebugUserValue != null)
                    {
                        ok = DebugUserValue.DetachJob();

                        // The job reference is dropped with the user value only while the value is
                        // not in the job.
                        if (!IsInJob)
                        {
                            m_VarJob = null;
                        }
                    }

                    if (singleShot && m_DebugUserValueSingleShot != null)
                    {
                        ok = m_DebugUserValueSingleShot.DetachJob();
                    }
                }
            }
            return ok;
        }

        private bool DetachVarJobForce(bool jobValue, bool ignoreCheckedProperty)
        {
            bool ok = true;

            if (m_VarJob != null && Job == VatJob.Force)
            {
                if (jobValue)
                {
                    if (m_DebugJobValue != null && Line != null)
                    {
                        ok = m_DebugJobValue.DetachJob();
                        var referencedLine = Line.ReferencedLine;
                        // Detaching a force job also removes the job value of the referenced line.
                        // That value was created from this one in CreateJobValue.
                        if (referencedLine != null)
                        {
                            ((VarValue)referencedLine.ForceValue).RemoveJobValue();
                        }
                    }

                    if (ignoreCheckedProperty || !Checked)
                    {
                        m_VarJob = null;
                    }
                    IsInJob = false;
                }
                else
                {
                    if (DebugUserValue != null)
                    {
                        ok = DebugUserValue.DetachJob();
                    }

                    if (!IsInJob)
                    {
                        m_VarJob = null;
                    }
                }
            }
            return ok;
        }

        #endregion

        #region NamedValueTypes

        private bool TryGetSplDocumentOfflineOnlineStatusForNamedValueTypes(out ISplDocumentOfflineOnlineStatus? offlineOnlineStatus)
        {
            offlineOnlineStatus = null;

            var typeInfo = m_DebugJobValue?.DataAddress?.SplTypeInfo?.SymbolicTypeInfo;
            if (typeInfo is ISymbolicTypeInfoInternal nvtTypeInfo &&
                nvtTypeInfo.NamedValueType is INamedValueTypeInternal namedValueType &&
                ((VatService)Service!).SplDocumentOfflineOnlineStatusService.TryGetOfflineOnlineStatus(namedValueType.Document.Id, out var value))
            {
                offlineOnlineStatus = value;
                return true;
            }

            return false;
        }

        private void OfflineOnlineStatus_StatusChanged(object? sender, SplDocumentOfflineOnlineStatusEventArgs e)
        {
            UpdateNamedValueTypeState();
        }

        private void UpdateNamedValueTypeState()
        {
            if (m_DebugJobValue is not null)
            {
                SetTypeInfoTranslationDependingOnOnlineCompareState();
                ((IDebugValueInternal)m_DebugJobValue).Reset(); // reset symbolic representation in debug value
                Line?.VarLineView?.DoUpdatedMonitorValueChange();
            }
        }

        private void SetTypeInfoTranslationDependingOnOnlineCompareState()
        {
            var symbolicTypeInfo = (ISymbolicTypeInfoInternal?)m_DebugJobValue!.DataAddress?.SplTypeInfo?.SymbolicTypeInfo;
            if (symbolicTypeInfo != null && m_OfflineOnlineStatus != null)
            {
                // Translation of named values is switched on only while the online and offline
                // documents differ. Otherwise it is switched off.
                if (m_OfflineOnlineStatus!.StatusDetails.CompareState == OnlineCompareState.NotIdentical)
                {
                    symbolicTypeInfo.InitializeTranslation(symbolicTypeInfo.NamedValueType);
                }
                else
                {
                    symbolicTypeInfo.DisableTranslation();
                }
            }
        }

        #endregion
    }
}
