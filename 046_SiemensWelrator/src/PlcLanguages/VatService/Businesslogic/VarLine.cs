/*
 * Represents one row of a variable table. The row's persisted attributes live in an
 * IVarLineStorage, and this class builds an address object and up to three value objects (monitor,
 * modify, force) around it. Property reads pass through to the storage. Most setters write only
 * when the storage is not deleted and the value actually differs. Storage notifications,
 * subscribed in the constructor and removed in Dispose, drive ApplyUnderlayingObjects, which
 * creates or disposes the value objects to match the empty and comment-line state. They also drive
 * UpdateBL, which pushes changed attributes into the address, the values and the view. A family of
 * IsReadOnly* properties combines job state, the OldVarLineData snapshot, validity and the table's
 * read-only flag to decide which grid cells may be edited.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockLogic.SplTypeInfo;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.Model.Debugging;
    using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob;
    using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
    using Siemens.Welrator.Lang.VatService.Businesslogic.OperandMarks;
    using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.TagComments;
    using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line;
    using Siemens.Welrator.PlcLanguages.VatService.Converter;
    using Siemens.Welrator.PlcLanguages.VatService.Jobs;
    using Siemens.Welrator.PlcLanguages.VatService.Paste;
    using Siemens.Welrator.PlcLanguages.VatService.Views;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;

    internal partial class VarLine : IVarLineInternal, IDisposable, IOperandOwner, IVatParent, IBrowsable, IBrowsableTypeInfo, IServiceProvider, IVarLineClipboardSource
    {
        // Parent ist private, Access soll ueber Table oder LineCollection erfolgen.
        private IVatParent m_Parent;

        /// <summary>
        /// Child line collection exposed through IVatParent.LineCollection; Dispose disposes it and
        /// drops the reference, so a disposed line no longer owns any children.
        /// </summary>
        private VarLineCollection m_VarLineCollection;

        /// <summary>
        /// is this line disposed
        /// </summary>
        private bool m_IsDisposed;

        /// <summary>
        /// all read members from the current BL.
        /// </summary>
        private VarAddress m_VarAddress;

        /// <summary>
        /// see JobValues
        /// </summary>
        private IVarValueInternal m_MonitorValue;

        /// <summary>
        /// see JobValues
        /// </summary>
        private IVarValueInternal m_ModifyValue;

        /// <summary>
        /// see JobValue
        /// </summary>
        private IVarValueInternal m_ForceValue;

        /// <summary>
        /// the line in the top valuetable contains this line as Force
        /// </summary>
        private IVarLine m_ReferencedLine;

        /// <summary>
        /// get the according Grid Object ?
        /// </summary>
        private IDomainGridObject m_DomGridObj;

        /// <summary>
        /// don't allow to
        /// - check
        /// - input
        /// - connect the addres
        /// - clear
        /// </summary>
        private bool m_LockedAgainstDeletion;

        /// <summary>
        /// warning dialog for deletioon of tag line should not be shown again
        /// </summary>
        private bool m_KeepUserCheckedIntention;

        /// <summary>
        /// Built lazily by FormatTypeConverter on first read, from the owning table's service
        /// settings; Dispose resets it to null.
        /// </summary>
        private VatFormatTypeConverter m_FormatTypeConverter;

        /// <summary>
        /// if we check input but delay the write to the backend
        /// then we should ensure the job on the job checkbox is done
        /// on all selected lines
        /// </summary>
        private bool m_CheckValuesImplicitelyForJob = true;

        /// <summary>
        /// old data of the VarLine used to display the communication error state
        /// </summary>
        private OldVarLineData m_OldVarLineData;

        /// <summary>
        /// Created lazily by the VarLineView property; Dispose closes it but keeps the reference.
        /// </summary>
        private VarLineView m_VarLineView;

        /// <summary>
        /// Model VatLine and VatBackend, both objectframes
        /// </summary>
        private IVarLineStorage m_VarLineStorage;

        /// <summary>
        /// LineProperties
        /// </summary>
        private IVarLinePropertyContainer m_Properties;

        /// <summary>
        /// OperandMarks
        /// </summary>
        private OperandMarkChange m_OperandMarkChange;

        /// <summary>
        /// for new objects
        /// </summary>
        internal VarLine(
            IVatParent parent,
            IVarLineStorage varLineStorage,
            IValueFormatProvider formatProvider)
        {
            // Mute, DefaultFormat and IsCommentLine ignore writes while IsDeleting is true, so a
            // new line starts out accepting them.
            this.IsDeleting = false;
            // Table is derived from the parent on every read, so the parent must be in place
            // before anything here asks for the table.
            this.Parent = parent;
            m_VarLineStorage = varLineStorage;


            // Without a notification object the line never reacts to storage changes on its own.
            // The two handlers registered here are the ones Dispose unregisters, so both places
            // must stay in step.
            if (m_VarLineStorage.Notifications != null)
            {
                m_VarLineStorage.Notifications.ChangedWrite += OnVarLineChangedWrite;
                m_VarLineStorage.Notifications.ChangedUpdateBL += OnVarLineChangedUpdateBL;
            }

            // The container is owned by this line. GetService hands it out for any requested
            // interface the line does not implement itself.
            m_Properties = new VarLinePropertyContainer(this, new VarLinePropertyAdapterFactory());

            // One OperandMarkChange instance is shared by the address, by the operand mark built
            // in RememberOldVarLineData, and by OperandMarkNotification.
            m_OperandMarkChange = new OperandMarkChange();
            this.Address = new VarAddress(this, formatProvider, m_OperandMarkChange);
            // Runs after Address is assigned. It creates the monitor value and either a modify
            // value or a force value, depending on which value storages the storage already holds.
            this.CreateVarValues();
        }

        /// <summary>
        /// Exposes the storage object itself. The clipboard interface and CanCopy/CanCut test it
        /// for null to decide whether the line has anything to copy.
        /// </summary>
        public Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling.IVarLineStorage Storage
        {
            get { return m_VarLineStorage; }
        }

        internal IVatParent Parent
        {
            get
            {
                return m_Parent;
            }

            set
            {
                m_Parent = value;
            }
        }

        /// <summary>
        /// Reads go straight to the storage. The setter skips deleted storage and unchanged values,
        /// so assigning the current RefId writes nothing.
        /// </summary>
        internal int RefId
        {
            get
            {
                return m_VarLineStorage.RefId;
            }

            set
            {
                if (!m_VarLineStorage.IsDeleted && m_VarLineStorage.RefId != value)
                {
                    m_VarLineStorage.RefId = value;
                }
            }
        }

        /// <summary>
        /// The getter turns a null stored address into an empty string, so callers can compare and
        /// pad it without a null check. The setter follows the same deleted-and-unchanged guard as
        /// RefId.
        /// </summary>
        public string DisplayAddressString
        {
            get
            {
                if (m_VarLineStorage.DisplayAddressString == null)
                {
                    return String.Empty;
                }
                return m_VarLineStorage.DisplayAddressString;
            }
            set
            {
                if (!m_VarLineStorage.IsDeleted && m_VarLineStorage.DisplayAddressString != value)
                {
                    m_VarLineStorage.DisplayAddressString = value;
                }
            }
        }

        /// <summary>
        /// Same null-to-empty mapping and write guard as DisplayAddressString, applied to the
        /// symbolic tag text.
        /// </summary>
        public string DisplayTagString
        {
            get
            {
                if (m_VarLineStorage.DisplayTagString == null)
                {
                    return String.Empty;
                }
                return m_VarLineStorage.DisplayTagString;
            }
            set
            {
                if (!m_VarLineStorage.IsDeleted && m_VarLineStorage.DisplayTagString != value)
                {
                    m_VarLineStorage.DisplayTagString = value;
                }
            }
        }

        public string OperandAddress
        {
            // The address text wins over the tag text. For example, an empty address with tag
            // "Motor" yields "Motor", and both empty yields an empty string.
            get
            {
                // show either the name of the operand or its comment.
                String operandAddress = String.Empty;
                if (!String.IsNullOrEmpty(this.DisplayAddressString))
                {
                    operandAddress = this.DisplayAddressString;
                }
                else if (!String.IsNullOrEmpty(this.DisplayTagString))
                {
                    operandAddress = this.DisplayTagString;
                }
                return operandAddress;
            }
        }

        /// <summary>
        /// Read-only pass-through of the storage's unique id. ProvideComment uses it as the
        /// dictionary key and ToString prints it.
        /// </summary>
        internal int UId
        {
            get
            {
                return m_VarLineStorage.UId;
            }
        }

        internal bool Mute
        {
            get
            {
                return m_VarLineStorage.Mute;
            }

            set
            {
                // Unlike RefId, this setter is also blocked while the line is being deleted, not
                // only when the storage is already deleted.
                if (!this.IsDeleting && !m_VarLineStorage.IsDeleted && m_VarLineStorage.Mute != value)
                {
                    m_VarLineStorage.Mute = value;
                }
            }
        }

        /// <summary>
        /// Return the index of the variable table line in the variable table.
        /// </summary>
        internal int LineNum
        {
            get
            {
                // The position is looked up in the table's line collection on every read by
                // IndexOf, so it shifts whenever rows are inserted or removed above this one.
                return ((IVarTable)this.Table).VarLineCollection.IndexOf(this);
            }
        }

        /// <summary>
        /// Use this method to set the presentation format of debug values
        /// (programming/displayformat)
        /// </summary>
        internal Format DefaultFormat
        {
            get
            {
                return m_VarLineStorage.Format;
            }

            set
            {
                // A line that is being deleted, or whose storage is already deleted, silently
                // ignores format changes.
                if (!this.IsDeleting && !m_VarLineStorage.IsDeleted)
                {
                    // Any value other than Undefined must be one of the address's supported
                    // formats, otherwise the assignment is dropped without error. Undefined is
                    // always accepted, which is how ClearContent resets the selection.
                    if (value == Format.Undefined || this.Address.SupportedFormats.Contains(value))
                    {
                        // We always have DOLLib Format here!
                        Format newFormat = value;

                        // The existing value objects are updated only when the stored format
                        // really changes. Each one that exists receives the newly stored format.
                        if (m_VarLineStorage.Format != newFormat)
                        {
                            m_VarLineStorage.Format = newFormat;

                            if (MonitorValue != null)
                            {
                                MonitorValue.Format = DefaultFormat;
                            }

                            if (ModifyValue != null)
                            {
                                ModifyValue.Format = DefaultFormat;
                            }

                            if (ForceValue != null)
                            {
                                ForceValue.Format = DefaultFormat;
                            }
                        }

                        // Runs even when the format did not change. Any accepted assignment
                        // therefore also re-aligns the value objects with the empty and
                        // comment-line state.
                        ApplyUnderlayingObjects();
                    }
                }
            }
        }

        /// <summary>
        /// Get/(Set)  VarLine comment via property.
        /// </summary>
        internal string Comment
        {
            get
            {
                // A detached line has no service from which to pick the project language, so it
                // reports no comment.
                if (this.Table == null)
                {
                    // we are not attached to a VarTable... so return only an empty comment
                    return String.Empty;
                }

                if (m_VarLineStorage == null)
                {
                    return String.Empty;
                }

                StringBuilder sb = new StringBuilder();

                // Comment lines get a "//" prefix plus a space, except in export mode. For
                // example, a comment line holding "check valve" reads back as "// check valve".
                if (this.IsCommentLine && !this.IsOpnsExportmode)
                {
                    sb.Append("//").Append(" ");
                }

                if (m_VarLineStorage.Comment != null)
                {
                    // Only the text for the service's current project language is returned; texts
                    // in other languages stay in the attribute untouched.
                    sb.Append(m_VarLineStorage.Comment[this.Table.Service.CurrentProjectLanguage]);
                }

                return sb.ToString();
            }

            set
            {
                if (m_VarLineStorage == null)
                {
                    return;
                }

                // Null means "no change", while an empty string means "remove the text for the
                // current language".
                if (value == null)
                {
                    return;
                }

                // The setter reaches the service through Table without the null check the getter
                // has, and casts it to the concrete VatService to reach the comment factory and
                // the current language.
                VatService service = (VatService)this.Table.Service;

                if (String.IsNullOrEmpty(value))
                {
                    if (m_VarLineStorage.Comment != null)
                    {
                        // the comment of the required language will be removed
                        m_VarLineStorage.Comment.ResetToDefault(service.CurrentProjectLanguage);

                        // Once no language text is left, the whole attribute is dropped. Comment
                        // then reads back empty, and ProvideComment skips this line.
                        if (m_VarLineStorage.Comment.IsEmpty(null))
                        {
                            m_VarLineStorage.Comment = null;
                        }
                    }
                }
                else if (m_VarLineStorage.Comment == null)
                {
                    // The first non-empty text creates the attribute in the storage's context as a
                    // single-line comment holding the text in the current language.
                    m_VarLineStorage.Comment =
                        service.CoreObjectFactory.CommentFactory.CreateCommentAttribute(
                            m_VarLineStorage.Context,
                            false /* single line */,
                            value /* text */,
                            service.CurrentProjectLanguage /* language */);
                }
                else
                {
                    // An existing attribute keeps its other languages; only the current language's
                    // entry is overwritten.
                    m_VarLineStorage.Comment[service.CurrentProjectLanguage] = value;
                }

                // If this line is the table's trailing blank row, typing a comment into it makes
                // the collection append a fresh blank row.
                this.EnsureLastEmptyRow();
            }
        }

        /// <summary>
        /// Is this a comment-only line?
        /// </summary>
        public bool IsCommentLine
        {
            get
            {
                return m_VarLineStorage.IsCommentLine;
            }

            set
            {
                // Guarded like Mute. Changing the flag in storage leads, through the storage
                // notifications, to ApplyUnderlayingObjects, which removes or recreates the value
                // objects.
                if (!this.IsDeleting && !m_VarLineStorage.IsDeleted)
                {
                    m_VarLineStorage.IsCommentLine = value;
                }
            }
        }

        /// <summary>
        /// Set when a monitor job brought the line a new value, kept until the line is shown again.
        /// </summary>
        internal bool MonitorValueChanged { get; set; }

        /// <summary>
        /// Whether the line says what the force status table's line it refers to says: the same
        /// operand, forced to the same value; false without a referenced line.
        /// </summary>
        public bool LinesEqualsItsReferencedLine()
        {
            // Only a VarLine counts as a referenced line here; any other implementation, or none,
            // gives false.
            VarLine referencedLine = ReferencedLine as VarLine;
            if (referencedLine == null)
            {
                return false;
            }
            // A missing force value is treated as a null text, so two lines without force values
            // compare as equal on that part.
            string forceValue = ForceValue == null ? null : ForceValue.UserValue;
            string referencedForceValue = referencedLine.ForceValue == null ? null : referencedLine.ForceValue.UserValue;
            // Addresses are compared ignoring case, so "%M0.0" and "%m0.0" match, while tag text
            // and force value must match exactly.
            return string.Equals(DisplayAddressString, referencedLine.DisplayAddressString, StringComparison.OrdinalIgnoreCase)
                && string.Equals(DisplayTagString, referencedLine.DisplayTagString, StringComparison.Ordinal)
                && string.Equals(forceValue, referencedForceValue, StringComparison.Ordinal);
        }

        /// <summary>
        /// Access the  VarLine object referenced by this VarLine
        /// </summary>
        internal IVarLine ReferencedLine
        {
            get
            {
                return m_ReferencedLine;
            }

            set
            {
                // Setting a reference only stores it and never touches the other line.
                // RemoveVarLineReferences and Dispose clear both ends explicitly.
                m_ReferencedLine = value;

                // was this "unforce"???
                if (this.ReferencedLine == null && !(this.Table is VarTableForceStatus))
                {
                    if (this.ForceValue != null)
                    {
                        // The force value leaves its job, so IsInJob no longer reports a force and
                        // the force checkbox rules treat the line as unforced.
                        this.ForceValue.IsInJob = false;
                    }

                    // While a modify job is still running, the status bitmap is switched to one of
                    // two codes chosen only by the device's IsPlusDevice flag; otherwise it
                    // returns to the default bitmap.
                    if (this.ModifyValue != null && this.ModifyValue.IsInJob)
                    {
                        if (this.Address.VatDevice.IsPlusDevice)
                        {
                            this.VarLineView.AttributStateStatus2BMP = 3001L;
                        }
                        else
                        {
                            this.VarLineView.AttributStateStatus2BMP = 3007L;
                        }

                    }
                    else
                    {
                        this.VarLineView.AttributStateStatus2BMP = VatAttributeStates.Status2Bmp.Default;
                    }

                    // The force view's merged forced-operands state depends on every line's
                    // reference, so it is recomputed after each unforce.
                    this.UpdateMergeForcedOperandsAndValuesState();
                }
            }
        }

        /// <summary>
        /// Back reference to owning variable table.
        /// </summary>
        internal IVarTableInternal Table
        {
            get
            {
                // A line without a parent, including every disposed line, since Dispose clears the
                // parent, reports no table. Members that guard on Table then fall back to their
                // detached results.
                if (m_Parent == null)
                {
                    return null;
                }

                // The parent may be the table or another line (IsReadOnlyAddress treats a VarLine
                // parent as a nested line), and both answer Table, so nested lines reach the same
                // table.
                return (IVarTableInternal)this.m_Parent.Table;
            }
        }

        internal VarAddress Address
        {
            get
            {
                return m_VarAddress;
            }

            set
            {
                m_VarAddress = value;
            }
        }

        internal virtual IDomainGridObject DomGridObj
        {
            get
            {
                // When the table view is a VarTableViewDomainGridObjectFactory, the line's own
                // view doubles as the grid object and the field stays null.
                if ((m_DomGridObj == null) &&
                    (this.Table != null) &&
                    (this.Table.VarTableView != null))
                {
                    if (this.Table.VarTableView is VarTableViewDomainGridObjectFactory)
                    {
                        return (IDomainGridObject)this.VarLineView;
                    }
                }
                return m_DomGridObj;
            }

            set
            {
                if ((this.Table != null) &&
                    (this.Table.VarTableView != null))
                {
                    // Under a factory view any assigned grid object is discarded, so the getter
                    // keeps returning the view; other views store the value as given.
                    if (this.Table.VarTableView is VarTableViewDomainGridObjectFactory)
                    {
                        m_DomGridObj = null;
                        return;
                    }
                }
                m_DomGridObj = value;
            }
        }

        internal IVarValueInternal MonitorValue
        {
            get
            {
                return m_MonitorValue;
            }

            set
            {
                m_MonitorValue = value;
            }
        }

        internal IVarValueInternal ModifyValue
        {
            get
            {
                return m_ModifyValue;
            }

            set
            {
                m_ModifyValue = value;
            }
        }

        internal IVarValueInternal ForceValue
        {
            get
            {
                return m_ForceValue;
            }

            set
            {
                m_ForceValue = value;
            }
        }

        public VatFormatTypeConverter FormatTypeConverter
        {
            get
            {
                // Created on first use from the service settings, which needs the line to be
                // attached to a table.
                if (m_FormatTypeConverter == null)
                {
                    m_FormatTypeConverter = new VatFormatTypeConverter(this, ((VatService)this.Table.Service).Settings);
                }

                return m_FormatTypeConverter;
            }
        }

        internal VarLineCollection VarLineCollection
        {
            get
            {
                return m_VarLineCollection;
            }

            set
            {
                m_VarLineCollection = value;
            }
        }

        /// <summary>
        /// Has this instance been disposed?
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return m_IsDisposed;
            }

            set
            {
                m_IsDisposed = value;
            }
        }

        /// <summary>
        /// Is this VariableTableLine to be deleted when the line collection is removed?
        /// disable events from the contained items.
        /// </summary>
        public bool IsDeleting
        {
            get;
            set;
        }


        /// <summary>
        /// Should we check values implicitly for the job when entering a value, e.g. in the opns export or in the
        /// VAT editor?
        /// </summary>
        public bool CheckValuesImplicitelyForJob
        {
            get
            {
                return m_CheckValuesImplicitelyForJob;
            }

            set
            {
                m_CheckValuesImplicitelyForJob = value;
            }
        }

        public bool LockedAgainstDeletion
        {
            // Changed only through LockAgainstDeletion and UnLockAgainstDeletion; CanCut refuses
            // to cut while it is set.
            get
            {
                return m_LockedAgainstDeletion;
            }
        }

        /// <summary>
        /// The checkbox indicates wether we want our command to become executed.
        /// think of warnings because of eecuting a job!
        /// </summary>
        public bool KeepUserCheckedIntention
        {
            get
            {
                return m_KeepUserCheckedIntention;
            }

            set
            {
                m_KeepUserCheckedIntention = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // A detached line is always read-only, and otherwise it follows the table. Every
                // IsReadOnly* cell rule below folds this in.
                return this.Table == null || this.Table.IsReadOnly;
            }
        }

        /// <summary>
        /// If true use PLDebug for monitoring instead of userProgram.steerCommands
        /// </summary>
        internal bool IsStructured
        {
            get
            {
                // Mnemonics of the DataType or not validated ?
                if (this.Address.IdentState != IdentStates.Invalid)
                {
                    // Void and GRAPH types are excluded before the generic structured test, so
                    // lines with those types are treated as simple even if that test would accept
                    // them.
                    if (this.Address.Operand != null &&
                        this.Address.Operand.Type.TypeClass != TypeClass.Void &&
                        this.Address.Operand.Type.TypeClass != TypeClass.GRAPH &&
                        OperandTypeUtilites.IsStructuredDataType(this.Address.Operand.Type.TypeClass))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool IsReadOnlyAddress
        {
            get
            {
                // nicht meckern wenn dieser leer ist!
                if (IsEmpty)
                {
                    return this.IsReadOnly;
                }

                // Stays true only when there is no address object. With an address, the flags
                // below are ORed onto false.
                bool isReadOnlyAddress = true;

                if (this.Address != null)
                {
                    isReadOnlyAddress = false;

                    // A modify job captured in the old snapshot locks the address, as does a
                    // running modify job on a modifiable address.
                    if (this.OldData != null)
                    {
                        isReadOnlyAddress |= this.OldData.IsInModifyJob;
                    }

                    if (CanModifyAddress() && ModifyValue != null)
                    {
                        isReadOnlyAddress |= ModifyValue.IsInJob;
                    }

                    // Lines nested under another line, and comment lines, never allow address
                    // editing, whatever the job state is.
                    if (Parent is VarLine)
                    {
                        isReadOnlyAddress = true;
                    }

                    if (this.IsCommentLine)
                    {
                        isReadOnlyAddress = true;
                    }

                    isReadOnlyAddress |= this.IsReadOnly;
                }
                return isReadOnlyAddress;
            }
        }

        public bool IsReadOnlyDisplayFormat
        {
            get
            {
                //im Verbindungmode mit dem Bausteinnamen anzeige des Formats ueber IUT Schnittstelle (Segment).
                if (this.OldData != null
                    && this.OldData.Format != Format.Undefined
                    && this.OldData.DebugDataAddress != null
                    && this.OldData.SupportedFormats != null
                    && this.OldData.SupportedFormats.Count > 0)
                {
                    return false;
                }

                // format editing should be limited to non-Structured Operands/DataTypes
                if (this.IsStructured && this.Address.OperandType != TypeClass.ARRAY)
                {
                    return true;
                }

                if (this.IsCommentLine)
                {
                    return true;
                }

                bool isReadOnlyDisplayFormat = true;

                if (this.Address != null)
                {
                    // Otherwise the format becomes editable only for a valid operand that offers
                    // at least one format string, and the table's read-only flag can still lock
                    // it.
                    if ((this.Address.Operand != null) && (this.Address.IsValid))
                    {
                        if (this.FormatTypeConverter.FormatConversionHelper.SupportedMultiLanguageStrings.Count > 0)
                        {
                            isReadOnlyDisplayFormat = false;
                        }
                    }

                    isReadOnlyDisplayFormat |= this.IsReadOnly;
                }
                return isReadOnlyDisplayFormat;
            }
        }

        public bool IsReadOnlyModifyValue
        {
            get
            {
                // Blank rows follow the table so a value can be typed in. A line without a modify
                // value, for example a force-only line, is always read-only here.
                if (IsEmpty)
                {
                    return this.IsReadOnly;
                }

                if (this.IsCommentLine)
                {
                    return true;
                }

                if (this.ModifyValue != null)
                {
                    // init modify rule:
                    if (this.OldData != null && this.OldData.IsInModifyJob)
                    {
                        return this.OldData.IsInModifyJob;
                    }

                    // A structured non-array operand is locked only while no value has been typed,
                    // so a line already holding a user value stays editable.
                    if (this.IsStructured &&
                        String.IsNullOrEmpty(this.ModifyValue.UserValue) &&
                        Address.OperandType != TypeClass.ARRAY)
                    {
                        return true;
                    }

                    // In all remaining cases a running modify job or a read-only table locks the
                    // value.
                    return this.IsReadOnly || this.ModifyValue.IsInJob;
                }

                return true;
            }
        }

        public bool IsReadOnlyModifyValueCheckBox
        {
            get
            {
                // Unlike the value cell, the checkbox of a blank row is always read-only, even in
                // an editable table.
                if (IsEmpty)
                {
                    return true;
                }

                if (this.OldData != null && this.OldData.IsInModifyJob)
                {
                    return this.OldData.IsInModifyJob;
                }

                if (this.IsCommentLine)
                {
                    return true;
                }

                // Any one condition locks the box. Most validity conditions apply only while the
                // box is unchecked, so a checked line can still be unchecked after its address
                // becomes invalid, forced or unusable online. For example, an invalid address with
                // the box unchecked is locked, while the same line with the box checked stays
                // editable. An empty user value, a running modify job or a checked force value
                // always lock it.
                if (this.IsReadOnly ||
                   this.Address == null ||
                   this.Address.Address == null ||
                   this.ModifyValue == null ||
                   ((this.Address.Address.Length == 0 && this.Address.Symbol.Length == 0)) ||
                   ((!this.Address.IsValid && !this.ModifyValue.Checked) ||
                    (this.Address.IsForced && this.Address.VatDevice != null && this.Address.VatDevice.IsConnected() && !this.ModifyValue.Checked) ||
                    (!this.CanModifyAddress() && !this.ModifyValue.Checked)) ||
                   ((String.IsNullOrEmpty(this.ModifyValue.UserValue))) ||
                   (!this.ModifyValue.IsValid && !this.ModifyValue.Checked) ||
                   (this.ModifyValue.IsInJob || (this.ForceValue != null && this.ForceValue.Checked) ||
                   ((!this.ModifyValue.IsFit && !this.ModifyValue.Checked) ||
                   ((this.Address.Operand != null) && !this.Address.CanUseInOnlineJobs && !this.ModifyValue.Checked)))
                   )
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsReadOnlyForceValue
        {
            get
            {
                if (IsEmpty)
                {
                    // Same blank-row and comment rules as the modify value. A line without a force
                    // value, such as a modify line, is always read-only here.
                    return this.IsReadOnly;
                }
                if (this.IsCommentLine)
                {
                    return true;
                }
                if (this.ForceValue != null)
                {
                    // With an offline/online mismatch on the device, a forced address whose line
                    // is in a job cannot have its force value edited.
                    if (this.Address.VatDevice.OfflineOnlineMismatch &&
                       this.Address.IsForced &&
                       this.Address.Line.IsInJob)
                    {
                        return true;
                    }

                    // As for the modify value, a structured non-array operand stays locked only
                    // until a value has been typed; otherwise the table decides.
                    if (this.IsStructured &&
                        String.IsNullOrEmpty(this.ForceValue.UserValue) &&
                       Address.OperandType != TypeClass.ARRAY)
                    {
                        return true;
                    }

                    return this.IsReadOnly;
                }
                return true;
            }
        }

        public bool IsReadOnlyForceValueCheckBox
        {
            get
            {
                if (IsEmpty)
                {
                    return true;
                }
                if (this.IsCommentLine)
                {
                    return true;
                }
                // Built like the modify checkbox: most validity rules are waived while the box is
                // checked. Unconditional blockers are a read-only table, no address or no address
                // and symbol text, no force value, an empty force value, a running modify job and
                // the offline/online mismatch case. The collision rule locks an unchecked box when
                // the forced address is flagged for a collision but its checked-collision list
                // holds no entries.
                if (this.IsReadOnly ||
                    this.Address == null ||
                    ((String.IsNullOrEmpty(this.Address.Address) &&
                      String.IsNullOrEmpty(this.Address.Symbol)
                     )) ||
                    (this.ForceValue == null) ||
                    ((!this.Address.IsValid && !this.ForceValue.Checked) ||
                     (((this.Address.IsForced && this.Address.HasForceCollisionAndIsCheckedForJob &&
                        !this.Address.ForceCheckedCollisions.HasCollisions && !this.ForceValue.Checked) ||
                      ((!this.CanForceAddress() && !this.ForceValue.Checked) ||
                      ((this.ModifyValue != null && this.ModifyValue.IsInJob) ||
                      ((String.IsNullOrEmpty(this.ForceValue.UserValue))) ||
                      ((!this.ForceValue.IsValid && !this.ForceValue.Checked) ||
                      ((!this.ForceValue.IsFit && !this.ForceValue.Checked) ||
                      ((this.Address.VatDevice.OfflineOnlineMismatch && this.Address.IsForced && this.Address.Line.IsInJob))))))))))
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsReadOnlyMonitorTrigger
        {
            get
            {
                // Import mode makes the trigger editable before any other rule is consulted, even
                // on blank or comment rows.
                if (IsOpnsImportmode)
                {
                    return false;
                }
                if (IsEmpty)
                {
                    return true;
                }

                bool isReadOnlyMonitorTrigger = true;

                if (this.Address != null)
                {
                    if (this.IsStructured && this.Address.OperandType != TypeClass.ARRAY)
                    {
                        return true;
                    }

                    if (this.IsCommentLine)
                    {
                        return true;
                    }

                    // The trailing blank row keeps its trigger locked. Any other filled row is
                    // unlocked here and then subject only to the table's read-only flag.
                    if (!this.IsLastEmptyRow() && !this.IsEmpty)
                    {
                        isReadOnlyMonitorTrigger = false;
                    }

                    isReadOnlyMonitorTrigger |= this.IsReadOnly;
                }
                return isReadOnlyMonitorTrigger;
            }
        }

        public bool IsReadOnlyModifyTrigger
        {
            get
            {
                // Same rule order as the monitor trigger, but the final OR uses
                // IsReadOnlyModifyValue. The modify trigger therefore locks whenever the modify
                // value cell does, for example during a running modify job.
                if (IsOpnsImportmode)
                {
                    return false;
                }
                if (IsEmpty)
                {
                    return true;
                }

                bool isReadOnlyModifyTrigger = true;

                if (this.Address != null)
                {
                    if (this.IsStructured && this.Address.OperandType != TypeClass.ARRAY)
                    {
                        return true;
                    }

                    if (this.IsCommentLine)
                    {
                        return true;
                    }

                    if (!this.IsLastEmptyRow() && !this.IsEmpty)
                    {
                        isReadOnlyModifyTrigger = false;
                    }

                    isReadOnlyModifyTrigger |= this.IsReadOnlyModifyValue;
                }
                return isReadOnlyModifyTrigger;
            }
        }

        /// <summary>
        /// TRUE if the variable is monitored or modified or forced.
        /// </summary>
        internal bool IsInJob
        {
            get
            {
                // A line counts as in a job if any one of its three values is; absent values are
                // skipped.
                if (this.MonitorValue != null && this.MonitorValue.IsInJob)
                {
                    return true;
                }

                if (this.ModifyValue != null && this.ModifyValue.IsInJob)
                {
                    return true;
                }

                if (this.ForceValue != null && this.ForceValue.IsInJob)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// keep an old state, to be able to display an executed job
        /// </summary>
        public virtual OldVarLineData OldData
        {
            get
            {
                // Null until RememberOldVarLineData captures a snapshot. That method never
                // replaces an existing snapshot, and Dispose releases its debug objects.
                return m_OldVarLineData;
            }

            set
            {
                m_OldVarLineData = value;
            }
        }

        public IVarLineViewInternal VarLineView
        {
            get
            {
                // Built on first access, so the view exists only once something asks for it;
                // Dispose closes it if it was created.
                if (this.m_VarLineView == null)
                {
                    this.m_VarLineView = new VarLineView(this);
                }
                return this.m_VarLineView;
            }
        }

        public IVarLinePropertyContainer Properties
        {
            get { return m_Properties; }
        }

        /// <summary>
        ///     item to implement IVarLine.Operand
        /// </summary>
        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage Operand
        {
            get
            {
                // Null when the address object is gone, which is the case after Dispose.
                if (this.Address == null)
                {
                    return null;
                }

                return this.Address.Operand;
            }
        }

        /// <summary>
        ///     item to implement IOperandOwner.OperandMarkNotification
        /// </summary>
        public IOperandMarkNotification OperandMarkNotification
        {
            // Hands out the same OperandMarkChange shared with the address and the snapshot's
            // operand mark.
            get { return m_OperandMarkChange; }
        }

        public event EventHandler OperandObjectExchanged;

        public void FireOperandObjectExchanged()
        {
            // Without subscribers nothing happens; otherwise they receive this line and empty
            // event arguments.
            if (OperandObjectExchanged != null)
            {
                OperandObjectExchanged(this, new EventArgs());
            }
        }

        internal virtual IVarValue GetValue(VatJob iJob)
        {
            // A line holds either a modify value or a force value, never both from one storage, so
            // one of those two cases returns null. Job kinds not listed here also return null.
            switch (iJob)
            {
                case VatJob.Monitor:
                    return this.MonitorValue;

                case VatJob.Modify:
                    return this.ModifyValue;

                case VatJob.Force:
                    return this.ForceValue;
            }
            return null;
        }

        internal void SetDefaultFormatString(MultiLanguageString value)
        {
            // Without an operand the width stays Undefined, and the format mapping then works from
            // the display string alone.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth operandWidth = OperandWidth.Undefined;
            if (this.Address.Operand != null)
            {
                operandWidth = this.Address.Operand.Width;
            }
            // Goes through the DefaultFormat setter, so a mapped format the address does not
            // support is ignored and leaves the current format in place.
            this.DefaultFormat = VatFormatMapping.GetFormatFromMultiLanguageString(value, operandWidth);
        }

        internal MultiLanguageString GetCurrentFormatString()
        {
            // Maps the stored format back to its display string, the inverse of
            // SetDefaultFormatString.
            return VatFormatMapping.GetMultiLanguageStringFromFormat(this.DefaultFormat);
        }

        internal IList GetSupportedFormats()
        {
            // The same list IsReadOnlyDisplayFormat counts to decide whether the format cell is
            // editable. RememberOldVarLineData stores it in the snapshot.
            return this.FormatTypeConverter.FormatConversionHelper.SupportedMultiLanguageStrings;
        }

        /// <summary>
        /// Can the address of this VarLine be monitored: true if the address is valid and/or the line is connected to
        /// a variable declaration table, e.g. when editing opns files in VAT
        /// </summary>
        public bool CanMonitorAddress()
        {
            // A line whose address object is gone, for example after Dispose, cannot be monitored;
            // otherwise the address decides.
            if (this.Address == null)
            {
                return false;
            }
            return this.Address.CanMonitor();
        }

        /// <summary>
        /// Can the address of this VarLine be modified: true if the address is valid and/or the line is connected to
        /// a variable declaration table, e.g. when editing opns files in VAT
        /// </summary>
        public bool CanModifyAddress()
        {
            // A force-only line has no modify value and so can never be modified, whatever the
            // address allows.
            if (this.ModifyValue == null)
            {
                return false;
            }

            if (this.Address == null)
            {
                return false;
            }
            return this.Address.CanModify();
        }

        /// <summary>
        /// Can the address of this VarLine be forced: true if the address is valid and/or the line is connected to
        /// a variable declaration table, e.g. when editing opns files in VAT
        /// </summary>
        public bool CanForceAddress()
        {
            // Mirrors CanModifyAddress: without a force value the answer is false before the
            // address is asked.
            if (this.ForceValue == null)
            {
                return false;
            }

            if (this.Address == null)
            {
                return false;
            }
            return this.Address.CanForce();
        }

        /// <summary>
        /// don't alow this line to be deleted by intention , e.g. you try to merge forced operands in general  but
        /// there are some explicit forced operands( softlogic test) - we don't want this lines to be deleted , as we are
        /// out of control for the real forcing issue then.
        /// </summary>
        internal void LockAgainstDeletion()
        {
            // Only sets the flag; callers must call UnLockAgainstDeletion again to allow cutting
            // the line.
            m_LockedAgainstDeletion = true;
        }

        internal void UnLockAgainstDeletion()
        {
            m_LockedAgainstDeletion = false;
        }

        /// <summary>
        /// do updates which were triggered during an undo/move...the old mnemonic may no longer be avaliable
        /// the order is IMPORTANT
        /// </summary>
        internal void UpdateOnMnemonicChange()
        {
            // Only the values that exist take part; a missing monitor, modify or force value is
            // simply skipped.
            if (MonitorValue != null)
            {
                MonitorValue.UpdateOnMnemonicChange();
            }

            if (ModifyValue != null)
            {
                ModifyValue.UpdateOnMnemonicChange();
            }

            if (ForceValue != null)
            {
                ForceValue.UpdateOnMnemonicChange();
            }
        }

        internal bool IsPropertySupported(string property)
        {
            // Case-sensitive match against the five adapter names "Address", "TagName", "Format",
            // "Value" and "Comment"; the checkbox adapter names from GetPropertyAdapterName are
            // not included.
            if ((property == "Address")
                || (property == "TagName")
                || (property == "Format")
                || (property == "Value")
                || (property == "Comment"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Attention! This is normally only done before disposal!!! No DOLLib access afterwards
        /// </summary>
        internal void RemoveContainedIdents()
        {
            // Only the address ident and the constant idents of the modify and force values are
            // deleted; the monitor value has no constant ident here.
            if (this.m_VarAddress != null)
            {
                this.m_VarAddress.DeleteIdent();
            }

            if (this.m_ModifyValue != null)
            {
                this.m_ModifyValue.DeleteConstIdent();
            }

            if (this.m_ForceValue != null)
            {
                this.m_ForceValue.DeleteConstIdent();
            }
        }

        public void UpdateVarValuesOnAddressChange()
        {
            // Each existing value re-reads its address-dependent state after the line's address
            // has changed.
            if (this.MonitorValue != null)
            {
                this.MonitorValue.UpdateOnAddressChange();
            }

            if (this.ModifyValue != null)
            {
                this.ModifyValue.UpdateOnAddressChange();
            }

            if (this.ForceValue != null)
            {
                this.ForceValue.UpdateOnAddressChange();
            }
        }

        public bool WasModifiedOnce()
        {
            // Only a table whose view is a VarTableViewModifyExtension tracks this; detached lines
            // and all other views report false. CanCut relies on it to refuse cutting such lines.
            if (this.Table == null)
            {
                return false;
            }

            if (this.Table.VarTableView == null)
            {
                return false;
            }

            if (!(this.Table.VarTableView is VarTableViewModifyExtension))
            {
                return false;
            }
            return ((VarTableViewModifyExtension)this.Table.VarTableView).WasModifiedOnce(this);
        }

        internal void ClearContent()
        {
            // Reset Format-selection;
            this.DefaultFormat = Format.Undefined;

            this.Address.ClearContent();

            if (MonitorValue != null)
            {
                MonitorValue.ClearContent();
            }

            if (ModifyValue != null)
            {
                ModifyValue.ClearContent();
            }

            if (ForceValue != null)
            {
                ForceValue.ClearContent();
            }
        }

        /// <summary>
        ///  Tries to link the line in the forced status table to this VarLine
        /// </summary>
        /// <remarks> Necessary after correct address protection when changing addesses, RefIds etc.</remarks>
        public void TryToLinkToForceStatusTable()
        {
            // Lines in tables that are not force tables are left untouched.
            IForceTable forceTable = this.Table as IForceTable;
            if (forceTable != null)
            {
                forceTable.TryToLinkLineToForceStatusTable(this);
            }
        }

        /// <summary>
        /// If the operand type/datatype has been changed then the symbolic type info
        ///  of corresponding data addresses must be informed to take the new operand/datatype into account
        /// because they have cached several values at their initialization. e.g. Array component are handled as
        /// non array!
        /// </summary>
        /// <param name="newNamedValueType">The new type for the named value type</param>
        public void UpdateSymbolicTypeInfo(INamedValueType newNamedValueType = null)
        {
            //update address, modify and monitor symbolic type infos
            ISymbolicTypeInfoInternal i = this.Address?.DebugDataAddress?.SplTypeInfo?.SymbolicTypeInfo as ISymbolicTypeInfoInternal;
            i?.InitializeTranslation(newNamedValueType);

            // The modify and monitor values' own type infos get the same new type, so their value
            // conversion matches the address.
            i = this.ModifyValue?.DebugUserValue?.DataAddress?.SplTypeInfo?.SymbolicTypeInfo as ISymbolicTypeInfoInternal;
            i?.InitializeTranslation(newNamedValueType);

            i = this.MonitorValue?.DebugUserValue?.DataAddress?.SplTypeInfo?.SymbolicTypeInfo as ISymbolicTypeInfoInternal;
            i?.InitializeTranslation(newNamedValueType);
        }

        /// <summary>
        ///  Removes references of a modify and force line
        /// </summary>
        /// <remarks> Necessary after correct address protection when changing addesses, RefIds etc.</remarks>
        public void RemoveVarLineReferences()
        {
            // Without a referenced line there is nothing to unlink, and the view is not refreshed.
            if (this.ReferencedLine != null)
            {
                // We need to remove the RefIds from the ForceLine to avoid taking over the RefIds when copying
                // this line to the clipboard
                if (this.ForceValue != null)
                {
                    this.ForceValue.RemoveJobValue();
                }

                // Both ends are cleared through their setters, so the unforce handling in
                // ReferencedLine runs on each of the two lines that is not in the force status
                // table.
                this.ReferencedLine.ReferencedLine = null;
                this.ReferencedLine = null;

                // Needs an attached table. The offline force job, if any, is told it lost this
                // line's reference.
                VarOfflineForceJob job = this.Table.GetVarOfflineForceJob(this);
                // Delete VAT-offline job if no reference is left (is now empty)
                if (job != null)
                {
                    job.UpdateLostReference(this);
                }

                // Redraws the line so the cleared force state becomes visible at once.
                this.VarLineView.DoUpdatedLineChange();
            }
        }

        /// <summary>
        /// Properties to trigger event handling if a new empty row is in use
        /// only used for navigating to a row by code
        /// </summary>
        public bool IsEmpty
        {
            get { return m_VarLineStorage.IsEmpty; }
        }

        public bool IsLastEmptyRow()
        {
            // Reference comparison with the collection's trailing blank line; another blank line
            // is not the last empty row.
            return this == ((VarLineCollection)((IVarTable)this.Table).VarLineCollection).LastEmptyVarLine;
        }

        private bool IsOpnsImportmode
        {
            get
            {
                return ((IVatServiceFunctions)this.Table.Service).IsOpnsImportmode;
            }
        }

        private bool IsOpnsExportmode
        {
            get
            {
                return ((IVatServiceFunctions)this.Table.Service).IsOpnsExportmode;
            }
        }

        public void EnsureLastEmptyRow()
        {
            // Import mode never grows the table. Otherwise, once the trailing blank row is used,
            // the collection makes sure a new blank row exists behind it.
            if (!this.IsOpnsImportmode && IsLastEmptyRow())
            {
                ((VarLineCollection)((IVarTable)this.Table).VarLineCollection).EnsureThatLastEmptyVarLineExists();
            }
        }

        internal void UpdateMergeForcedOperandsAndValuesState()
        {
            // Only force views keep a merged forced-operands state, so detached lines and other
            // views do nothing.
            if (this.Table != null)
            {
                if (this.Table.VarTableView != null)
                {
                    IVarTableForceView forceView = this.Table.VarTableView as IVarTableForceView;
                    if (forceView != null)
                    {
                        forceView.UpdateMergeForcedOperandsAndValuesState();
                    }
                }
            }
        }

        /// <summary>
        /// remember old state if js not done yet, er uses the debugdataaddress that could have changed!
        /// </summary>
        public void RememberOldVarLineData()
        {
            if (this.OldData != null)
            {
                // already exchanged.
                return;
            }

            // Without a modify value no snapshot is taken, so OldData stays null and the rules
            // that depend on the snapshot stay inactive.
            if (this.ModifyValue == null)
            {
                return;
            }

            bool modifyJobActive = this.ModifyValue.IsInJob;
            IDebugValue modifyDebugValue = null;
            string modifyValue = null;

            // During a running modify job the snapshot keeps the job value and its debug value.
            // Otherwise it keeps the typed user value and no debug value.
            if (modifyJobActive)
            {
                modifyDebugValue = this.ModifyValue.GetDebugValue(true);
                modifyValue = this.ModifyValue.JobValue;
            }
            else
            {
                modifyValue = this.ModifyValue.UserValue;
            }

            // Copied into a local so that the operand mark below keeps pointing at this address
            // even if Address later switches to a new debug address.
            IDebugDataAddress oldDebugDataAddress = this.Address.DebugDataAddress;

            // The lambda captures the local copy, not the property, so the mark keeps following
            // the old operand.
            IOperandMark operandMark = new OperandMark((IDebugMarkProvider)this.Address.VatDevice, () => oldDebugDataAddress, m_OperandMarkChange);
            operandMark.Update();

            // The formats, supported formats and triggers are read as they are now, so the
            // snapshot can display the executed job even after the line is edited.
            this.OldData = new OldVarLineData(
                this.DisplayTagString,
                this.DisplayAddressString,
                oldDebugDataAddress,
                operandMark,
                this.DefaultFormat,
                this.GetSupportedFormats(),
                this.MonitorValue.GetTrigger(),
                this.ModifyValue.GetTrigger(),
                modifyValue,
                modifyDebugValue,
                modifyJobActive,
                Address.FitForJobHandler);
        }

        internal void DeleteComment()
        {
            if (m_VarLineStorage == null)
            {
                return;
            }

            // Removes the attribute with all its languages, unlike assigning an empty Comment,
            // which removes only the current language.
            m_VarLineStorage.Comment = null;
        }

        /// <summary>
        /// Clean all underlaying objects for Comments
        /// </summary>
        public void ApplyUnderlayingObjects()
        {
            // An empty line or a comment line holds no value objects. Any other line gets the
            // missing ones created, and existing ones are kept, so repeated calls have no further
            // effect.
            if (IsEmpty || IsCommentLine)
            {
                DeleteVarValues();
                return;
            }

            CreateVarValues();
        }

        /// <summary>
        /// Function to create underlaying objects for hidden comments, e.g. in saved files
        /// </summary>
        public void ForceCreationOfUnderlayingObjects()
        {
            // Lets the storage build its underlying objects first, so the value storages exist
            // before CreateVarValues looks for them.
            m_VarLineStorage.ForceCreationOfUnderlayingObjects();
            CreateVarValues();
        }

        IVarLineCollection IVatParent.LineCollection
        {
            get { return VarLineCollection; }
        }

        IVatParent IVatParent.Parent
        {
            get { return Parent; }
        }

        IVarTable IVatParent.Table
        {
            get { return Table; }
        }

        bool IVatParent.IsDisposed
        {
            get { return IsDisposed; }
        }

        IDomainGridObject IVatParent.DomainGridObject
        {
            // Always answers the view as grid object, unlike DomGridObj, which can return an
            // assigned object when no factory view is in use.
            get { return (IDomainGridObject)VarLineView; }
        }

        IVarTable IVarLine.Table
        {
            get { return Table; }
        }

        int IVarLine.UId
        {
            get { return UId; }
        }

        int IVarLine.RefId
        {
            get { return RefId; }
            set { RefId = value; }
        }

        IVarAddress IVarLine.Address
        {
            get { return Address; }
        }

        bool IVarLine.Mute
        {
            get { return Mute; }
            set { Mute = value; }
        }

        string IVarLine.Comment
        {
            get { return Comment; }
            set { Comment = value; }
        }

        int IVarLine.LineNum
        {
            get { return this.LineNum; }
        }

        Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format IVarLine.DefaultFormat
        {
            get { return DefaultFormat; }
            set { DefaultFormat = value; }
        }

        bool IVarLine.IsInJob
        {
            get { return IsInJob; }
        }

        IVarLine IVarLine.ReferencedLine
        {
            get { return ReferencedLine; }
            set { ReferencedLine = value; }
        }

        IVarLineView IVarLine.LineView
        {
            get { return VarLineView; }
        }

        IVarValue IVarLine.MonitorValue
        {
            get { return MonitorValue; }
        }

        IVarValue IVarLine.ModifyValue
        {
            get { return ModifyValue; }
        }

        IVarValue IVarLine.ForceValue
        {
            get { return ForceValue; }
        }

        bool IVarLine.IsDeletedOrDisposed
        {
            // True in any of the three states: deletion in progress, storage deleted or missing,
            // or already disposed.
            get { return IsDeleting || IsDeleted || IsDisposed; }
        }

        IVarValue IVarLine.GetValue(VatJob iJob)
        {
            return GetValue(iJob);
        }

        void IVarLine.SetDefaultFormatString(MultiLanguageString value)
        {
            SetDefaultFormatString(value);
        }

        MultiLanguageString IVarLine.GetCurrentFormatString()
        {
            return GetCurrentFormatString();
        }

        IList IVarLine.GetSupportedFormats()
        {
            return GetSupportedFormats();
        }

        #region Dispose

        public void Dispose()
        {
            // A second call returns here, so children are not disposed twice.
            if (m_IsDisposed)
            {
                return;
            }

            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void Dispose(bool cleanManagedResources)
        {
            // The flag is set first, so IVatParent.IsDisposed reports true while the teardown
            // below runs.
            m_IsDisposed = true;
            this.IsDisposed = true;

            // Mirrors the constructor's subscription; without it the storage would keep this line
            // alive and keep calling the handlers.
            if (m_VarLineStorage.Notifications != null)
            {
                m_VarLineStorage.Notifications.ChangedWrite -= OnVarLineChangedWrite;
                m_VarLineStorage.Notifications.ChangedUpdateBL -= OnVarLineChangedUpdateBL;
            }

            // Child lines are torn down with their parent.
            if (m_VarLineCollection != null)
            {
                this.m_VarLineCollection.Dispose();
                this.m_VarLineCollection = null;
            }

            m_FormatTypeConverter = null;

            m_DomGridObj = null;

            if (m_ReferencedLine != null)
            {
                (m_ReferencedLine as VarLine).ReferencedLine = null;
                m_ReferencedLine = null;
            }

            // Each value object is disposed and dropped, so GetValue and IsInJob afterwards see no
            // values.
            if (m_MonitorValue != null)
            {
                m_MonitorValue.Dispose();
                m_MonitorValue = null;
            }

            if (m_ModifyValue != null)
            {
                m_ModifyValue.Dispose();
                m_ModifyValue = null;
            }

            if (m_ForceValue != null)
            {
                m_ForceValue.Dispose();
                m_ForceValue = null;
            }

            if (m_VarAddress != null)
            {
                m_VarAddress.Dispose();
                m_VarAddress = null;
            }

            // Restores the field's initial value of true.
            this.m_CheckValuesImplicitelyForJob = true;

            // The snapshot's debug address and modify debug value are disposed here; its operand
            // mark is only dropped with the snapshot.
            if (m_OldVarLineData != null)
            {
                if (m_OldVarLineData.DebugDataAddress != null)
                {
                    m_OldVarLineData.DebugDataAddress.Dispose();
                }

                if (this.m_OldVarLineData.ModifyDebugValue != null)
                {
                    this.m_OldVarLineData.ModifyDebugValue.Dispose();
                }

                this.m_OldVarLineData = null;
            }

            if (this.m_VarLineView != null)
            {
                // The view is closed but the field is kept, so VarLineView does not build a new
                // one afterwards.
                this.m_VarLineView.Close();
            }

            // Cleared last, because the steps above may still reach Table through the parent;
            // afterwards Table is null.
            this.m_Parent = null;
        }

        #endregion Dispose

        public bool IsLink
        {
            get
            {
                // A variable table line is never a link in the browsing sense.
                return false;
            }
        }

        public bool IsDeleted
        {
            get
            {
                // A line whose storage is missing counts as deleted.
                if (m_VarLineStorage == null)
                {
                    return true;
                }
                return m_VarLineStorage.IsDeleted;
            }
        }

        /// <summary>
        /// The line serves the interfaces it implements itself (its view asks it for everything but the grid interfaces)
        /// and its property container; nothing else.
        /// </summary>
        public object GetService(Type serviceType)
        {
            // For example, asking for IBrowsable returns this line, asking for the property
            // container's interface returns the container, and any other type returns null.
            if (serviceType == null)
            {
                return null;
            }
            if (serviceType.IsInstanceOfType(this))
            {
                return this;
            }
            return serviceType.IsInstanceOfType(Properties) ? Properties : null;
        }

        // implements IBrowsable
        public IBrowsableTypeInfo GetBrowsableType()
        {
            // Resolves to this line through GetService, because the line implements
            // IBrowsableTypeInfo itself.
            return GetService(typeof(IBrowsableTypeInfo)) as IBrowsableTypeInfo;
        }

        // implements IBrowsable
        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            // The line offers no related objects for browsing.
            return null;
        }

        // implements IBrowsable
        public bool SupportsMultiRelationQuery
        {
            get
            {
                return false;
            }
        }

        #region IBrowsableTypeInfo implementation

        public virtual IBrowsableTypeInfo[] GetBaseTypes()
        {
            return null;
        }

        public ImageResource GetIcon()
        {
            return null;
        }

        public MultiLanguageString GetLocalizedTypeName(bool plural)
        {
            // Every line reports the same type name, "Tag" or "Tags" in the plural, independent of
            // its operand.
            return plural ? "Tags" : "Tag";
        }

        public string GetNameOfNameAttribute()
        {
            // Names "Address" as the naming attribute, matching one of the names
            // IsPropertySupported accepts.
            return "Address";
        }

        public MultiLanguageString GetLocalizedAttributeName(string attributeName)
        {
            // Attribute names are returned unlocalized, exactly as passed in.
            return attributeName;
        }

        public string TypeName
        {
            get
            {
                // Reports the runtime type's full name, so a derived line class reports its own
                // name.
                return this.GetType().FullName;
            }
        }
        #endregion

        #region IVarLineClipboardSource Members

        IVarLineStorage IVarLineClipboardSource.Storage
        {
            get { return this.Storage; }
        }

        bool IVarLineClipboardSource.CanCopy
        {
            // Any line with storage can be copied, even read-only or locked ones.
            get
            {
                // if we don't even have storage, then there is nothing to copy, so return false
                if (this.Storage == null)
                {
                    return false;
                }

                return true;
            }
        }

        bool IVarLineClipboardSource.CanCut
        {
            get
            {
                // if we don't even have storage, then there is nothing to copy, so return false
                if (this.Storage == null)
                {
                    return false;
                }

                // Cutting deletes the line, so read-only tables and lines locked against deletion
                // refuse it.
                if (this.IsReadOnly || this.LockedAgainstDeletion)
                {
                    return false;
                }

                // A line whose modify value is in a job, in a single-shot job or was modified once
                // cannot be cut. Force-only lines skip this check.
                if (this.ModifyValue != null)
                {
                    // If the variable is monitored or modified or forced we can't delete it, because this would mean a complete job stop
                    if (this.ModifyValue.IsInJob ||
                        this.ModifyValue.IsInSingleShotJob ||
                        this.LockedAgainstDeletion ||
                        this.WasModifiedOnce())
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        void IVarLineClipboardSource.ProvideComment(IDictionary<int, ICoreTextDataAccess> comments)
        {
            // Detached lines and lines without a comment attribute add nothing. The attribute is
            // stored under the line's UId, so Add rejects a second entry with the same key.
            if (this.Table != null)
            {
                if (this.m_VarLineStorage != null)
                {
                    ICoreTextDataAccess dataAccess = this.m_VarLineStorage.Comment;
                    if (dataAccess != null)
                    {
                        comments.Add(this.UId, dataAccess);
                    }
                }
            }
        }

        void IVarLineClipboardSource.ProvideRefId(IList<int> refIds)
        {
            // Only lines whose address resolved to an ident contribute its RefId, and duplicate
            // ids are not filtered out.
            if (this.Address != null)
            {
                if (this.Address.Ident != null)
                {
                    refIds.Add(this.Address.Ident.RefId);
                }
            }
        }

        #endregion

        #region StringConversion

        /// <summary>
        /// Return the object in a string representation.
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Builds fixed-width columns: the label, then line number and UId right-aligned in 10
            // characters, then address and tag in 20 characters each with no separator between
            // them. For example, line number 3 becomes nine spaces followed by "3".
            sb.Append("Line:".PadLeft(6));
            sb.Append(" ");
            sb.Append(this.LineNum.ToString().PadLeft(10));
            sb.Append(" ");
            sb.Append(this.UId.ToString().PadLeft(10));
            sb.Append(" ");
            if (this.DisplayAddressString == null)
            {
                sb.Append(String.Empty.PadLeft(20));
            }
            else
            {
                sb.Append(this.DisplayAddressString.PadLeft(20));
            }

            if (this.DisplayTagString == null)
            {
                sb.Append(String.Empty.PadLeft(20));
            }
            else
            {
                sb.Append(this.DisplayTagString.PadLeft(20));
            }

            sb.Append(" ");
            sb.Append(this.RefId.ToString().PadLeft(10));
            sb.Append(" ");
            sb.Append(this.Mute.ToString().PadLeft(10));
            sb.Append(" ");
            if (this.Comment == null)
            {
                sb.Append(String.Empty.PadLeft(25));
            }
            else
            {
                // Comments shorter than 24 characters are right-aligned in 25. Longer ones are cut
                // to their first 23 characters, which padding turns into two spaces plus the text.
                if (24 > this.Comment.Length)
                {
                    sb.Append(this.Comment.PadLeft(25));
                }
                else
                {
                    sb.Append(this.Comment.Substring(0, 23).PadLeft(25));
                }
            }
            sb.Append(" ");
            return sb.ToString();
        }

        #endregion String Conversion

        private void OnVarLineChangedWrite(object sender, IEnumerable<string> changedAttributes)
        {
            // Both arguments are required; a notification without sender or attribute list throws
            // instead of being ignored.
            if (sender == null)
            {
                throw new ArgumentNullException(@"sender");
            }

            if (changedAttributes == null)
            {
                throw new ArgumentNullException(@"changedAttributes");
            }

            foreach (string attribute in changedAttributes)
            {
                // Ensure that property adapters are refreshed
                // Otherwise EasyKit will not mark the table as "dirty", because the properties of the grid view were not changed
                // So no save is done.
                if (attribute == "Comment")
                {
                    Properties.ResetAndUpdatePropertyAdapters();
                }
            }

            // Runs for every write, so toggling the comment-line flag or emptying the line creates
            // or disposes the value objects right away.
            ApplyUnderlayingObjects();
        }

        private void OnVarLineChangedUpdateBL(object sender, IEnumerable<string> changedAttributes)
        {
            if (sender == null)
            {
                throw new ArgumentNullException(@"sender");
            }

            if (changedAttributes == null)
            {
                throw new ArgumentNullException(@"changedAttributes");
            }

            // The value objects are aligned before dispatching, so UpdateBL below reaches exactly
            // the values the line should have now.
            ApplyUnderlayingObjects();

            // Update the value type data
            UpdateSymbolicTypeInfo();

            foreach (string attribute in changedAttributes)
            {
                UpdateBL(attribute);
            }

            // Ensure that underlaying objects are updated and property adapters are refreshed
            // Otherwise the VAT Editor does not show these off-value changes without an empty rows getting visible
            Properties.ResetAndUpdatePropertyAdapters();

            // Ensure that EasyKit-LineView updates everything
            this.VarLineView.ProcessValueUpdate = true;
            this.VarLineView.TriggerChangedEvent();
            this.VarLineView.ProcessValueUpdate = false;
        }

        private string GetPropertyAdapterName(string attribute)
        {
            // Maps storage attribute names to property adapter names. For example,
            // "DisplayTagString" becomes "TagName", and "UserValueUId", "UserValueRefId" and
            // "InputString" all become "Value"; unknown names pass through unchanged.
            switch (attribute)
            {
                case "DefaultFormat":
                    return "Format";
                case "DisplayAddressString":
                    return "Address";
                case "DisplayTagString":
                    return "TagName";
                case "UserValueUId":
                case "UserValueRefId":
                case "InputString":
                    return "Value";
                case "Checked":
                    // If you pass a Symboltable
                    // - check two values with a SoftSPS on the same address
                    // - change the address via SetAssignment and uncheck the SoftSPS
                    // the second variable is checked after changing via SetAssignment command,
                    // which is wrong. If this is done while table is locked this is not the case.
                    // That's why we decided to update Checked always, also with locked table and UI refresh
                    if (!Table.IsForceTable) return "ModifyValueCheckBox";
                    else return "ForceValueCheckBox";
                default:
                    return attribute;
            }
        }

        private void UpdateBL(string attribute)
        {
            // Only the six attribute names listed trigger line-level work. Every attribute, listed
            // or not, is then handed to each existing value object.
            switch (attribute)
            {
                case "RefId":
                    this.UpdateBLRefId();
                    break;
                case "Format":
                    this.UpdateBLDefaultFormat();
                    break;
                case "Address":
                    this.UpdateBLAddressString();
                    break;
                case "TagName":
                    this.UpdateBLTagString();
                    break;
                case "Mute":
                    this.UpdateBLMute();
                    break;
                case "IsCommentLine":
                    this.UpdateBLIsCommentLine();
                    break;
            }

            if (MonitorValue != null)
            {
                MonitorValue.UpdateBL(attribute);
            }

            if (ModifyValue != null)
            {
                ModifyValue.UpdateBL(attribute);
            }

            if (ForceValue != null)
            {
                ForceValue.UpdateBL(attribute);
            }
        }

        private void UpdateBLRefId()
        {
            // The address re-resolves its ident from the new RefId before the force-status link is
            // retried, because linking goes by the updated address.
            this.Address.UpdateBLRefId();
            this.TryToLinkToForceStatusTable();

            // Init ModifyAttributes - here because of error in the vatlib and slow at the moment (-> could be improved)
            this.VarLineView.PerformUpdateModifyCheckedCollisions();
            this.VarLineView.PerformUpdateForceCheckedCollisions();
        }

        private void UpdateBLAddressString()
        {
            // Re-reads the address first, then relinks and resets the monitor display, and only
            // after that recomputes collisions, which depend on the new address.
            this.Address.UpdateBLAddressString();
            this.TryToLinkToForceStatusTable();

            // comment is not updated
            this.VarLineView.ResetMonitorValueAttribute();

            // Init ModifyAttributes - here because of error in the vatlib and slow at the moment (-> could be improved)
            // -> was heavily improved relying on EasyKit DisposingObjects - so it's now usefull for these possible calls
            // But it would be nice to do this intelligent on long term in CrossReferenceService also
            this.VarLineView.PerformUpdateModifyCheckedCollisions();
            this.VarLineView.PerformUpdateForceCheckedCollisions();
        }

        private void UpdateBLTagString()
        {
            // The getter turns a null stored address into an empty string, so this comparison is
            // false, and the address update runs, only when the stored address is null.
            if (!DisplayAddressString.Equals(m_VarLineStorage.DisplayAddressString))
            {
                this.UpdateBLAddressString();
            }

            // The tag is applied after any address refresh, followed by the same relink and
            // collision updates as an address change.
            this.Address.UpdateBLTagString();
            this.TryToLinkToForceStatusTable();

            // Init ModifyAttributes - here because of error in the vatlib and slow at the moment (-> could be improved)
            // -> was heavily improved relying on EasyKit DisposingObjects - so it's now usefull for these possible calls
            // But it would be nice to do this intelligent on long term in CrossReferenceService also
            this.VarLineView.PerformUpdateModifyCheckedCollisions();
            this.VarLineView.PerformUpdateForceCheckedCollisions();
        }

        private void UpdateBLDefaultFormat()
        {
            // The stored format has already changed in storage; each existing value re-reads it.
            if (MonitorValue != null)
            {
                MonitorValue.UpdateFormat();
            }

            if (ModifyValue != null)
            {
                ModifyValue.UpdateFormat();
            }

            if (ForceValue != null)
            {
                ForceValue.UpdateFormat();
            }
        }

        private void UpdateBLMute()
        {
            // Nothing to do here at the moment
        }

        private void UpdateBLIsCommentLine()
        {
            // Nothing to do here at the moment
        }

        private void CreateVarValues()
        {
            // A monitor value is created only once; a second call keeps the existing object.
            if (m_VarLineStorage.MonitorValueStorage != null &&
                MonitorValue == null)
            {
                MonitorValue = new VarValue(this, m_VarLineStorage.MonitorValueStorage);
            }

            if (m_VarLineStorage.UserValueStorage != null)
            {
                // Create modify value
                if (m_VarLineStorage.UserValueStorage.Job == VatJob.Modify)
                {
                    if (ModifyValue == null)
                    {
                        ModifyValue = new VarValue(this, m_VarLineStorage.UserValueStorage);

                        // A newly created value is given its checked state; values that already
                        // exist are left untouched.
                        ModifyValue.ApplyCheckedState(true);
                    }
                }
                // Create force value
                else
                {
                    if (ForceValue == null)
                    {
                        ForceValue = new VarValue(this, m_VarLineStorage.UserValueStorage);

                        ForceValue.ApplyCheckedState(true);
                    }
                }
            }
        }

        private void DeleteVarValues()
        {
            // Works on the fields directly; each value object is disposed before it is dropped, so
            // no job stays attached to a discarded value.
            if (m_MonitorValue != null)
            {
                m_MonitorValue.Dispose();
                m_MonitorValue = null;
            }

            if (m_ModifyValue != null)
            {
                m_ModifyValue.Dispose();
                m_ModifyValue = null;
            }

            if (m_ForceValue != null)
            {
                m_ForceValue.Dispose();
                m_ForceValue = null;
            }
        }

        public void FireLineChange()
        {
            // Public entry for redrawing the line from outside.
            this.VarLineView.DoUpdatedLineChange();
        }

        public void CleanMonitorValue()
        {
            // Clears both the continuous and the single-shot debug value, so the monitor cell
            // shows nothing until new data arrives.
            if (this.MonitorValue != null)
            {
                this.MonitorValue.SetDebugValue(null);
                this.MonitorValue.SetDebugValueSingleShot(null);
            }
        }

        public void ReloadIdents()
        {
            // The address ident is re-read by RefId. The user values are refreshed through the
            // same "UserValueRefId" path a storage notification would take; the monitor value is
            // not touched.
            this.Address.UpdateBLRefId();

            if (this.ModifyValue != null)
            {
                this.ModifyValue.UpdateBL("UserValueRefId");
            }

            if (this.ForceValue != null)
            {
                this.ForceValue.UpdateBL("UserValueRefId");
            }
        }

        /// <summary>
        /// Snapshot taken by RememberOldVarLineData. Everything is fixed at construction except
        /// OperandMark, which is settable, and Format, which AdaptFormatSetting changes.
        /// </summary>
        internal class OldVarLineData
        {
            internal OldVarLineData(
                string displayTagString,
                string displayAddressString,
                IDebugDataAddress debugDataAddress,
                IOperandMark operandMark,
                Format format,
                IList supportedFormats,
                IVarTrigger monitorTrigger,
                IVarTrigger modifyTrigger,
                String modifyValue,
                IDebugValue modifyDebugValue,
                bool isInModifyJob,
                IIsFitForJobHandling fitForJobHandler)
            {
                this.DisplayTagString = displayTagString;
                this.DisplayAddressString = displayAddressString;

                // CrossReference: see VarLineJobMonitor -> Methode FindOutInitialJobState
                this.DebugDataAddress = debugDataAddress;
                this.OperandMark = operandMark;
                this.Format = format;
                this.SupportedFormats = supportedFormats;
                this.MonitorTrigger = monitorTrigger;
                this.ModifyTrigger = modifyTrigger;

                this.ModifyValue = modifyValue;
                this.ModifyDebugValue = modifyDebugValue;
                // True only when a modify job was running at capture time, in which case
                // ModifyValue holds the job value and ModifyDebugValue is set.
                this.IsInModifyJob = isInModifyJob;
                this.FitForJobHandler = fitForJobHandler;
            }

            internal string DisplayTagString
            {
                get;
                private set;
            }

            internal string DisplayAddressString
            {
                get;
                private set;
            }

            // CrossReference: see VarLineJobMonitor -> Methode FindOutInitialJobState
            internal IDebugDataAddress DebugDataAddress
            {
                get;
                private set;
            }

            internal IOperandMark OperandMark
            {
                // The only property that can be replaced from outside after construction.
                get;
                set;
            }

            /// <summary>
            /// Starts as the line's format at capture time; AdaptFormatSetting can change it later.
            /// </summary>
            internal Format Format { get; private set; }

            internal IList SupportedFormats
            {
                get;
                private set;
            }

            internal IVarTrigger MonitorTrigger
            {
                get;
                private set;
            }

            internal IVarTrigger ModifyTrigger
            {
                get;
                private set;
            }

            internal string ModifyValue
            {
                get;
                private set;
            }

            internal IDebugValue ModifyDebugValue
            {
                get;
                private set;
            }

            internal bool IsInModifyJob
            {
                get;
                private set;
            }

            internal IIsFitForJobHandling FitForJobHandler
            {
                get;
                private set;
            }

            /// <summary>
            /// Adapt the output format of the debug value to be displayed in the grid tooltip to the currently selected format.
            /// </summary>
            internal void AdaptFormatSetting(Format format)
            {
                // For example, switching the line to hexadecimal updates the stored format and,
                // when a modify debug value was captured, also its output format, so the tooltip
                // shows the old value in the new format.
                Format = format;

                if (ModifyDebugValue != null)
                {
                    ModifyDebugValue.OutputFormat = format;
                }
            }
        }
    }
}
