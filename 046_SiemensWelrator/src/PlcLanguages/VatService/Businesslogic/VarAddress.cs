namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    using System;
    using System.Collections;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
    using Siemens.Welrator.Lang.VatService.Businesslogic.OperandMarks;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
    using Siemens.Welrator.Lang.Model.Debugging;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob;
    using System.Collections.Generic;

    /// <summary>
    /// The address part of a watch or force table line (see <see cref="IVarAddress"/>): the operand the line
    /// refers to, the strategy that turns it into address and tag strings (force tables of S7-300 and
    /// S7-400 controllers show periphery accesses their own way), the debug data address the jobs use,
    /// and the operand's force and modify marks in the controller. The printing counterpart is
    /// VarAddressPrinting.
    /// </summary>
    internal class VarAddress : IVarAddress, IVarAddressInternal, IVarAddressDataBlockOrUdtProvider, IFitForForceOnlineInformation, IDisposable
    {
        #region Private member variables

        private bool m_IsDisposed;
        private bool m_IsDisposing;
        private VarLine m_Line;
        private readonly IValueFormatProvider m_FormatProvider;
        private readonly OperandMarkChange m_OperandMarkChange;
        private VarAddressHandlingBaseStrategy m_Strategy;
        private IIdent m_Ident;
        private ICoreObject m_Tag;
        private IDebugDataAddress m_DebugDataAddress;
        private IOperandMark m_OperandMark;
        private bool m_HasDataBlockReference;
        private IVatCollisionHandlerInternal m_ModifyCheckedCollisions;
        private IVatCollisionHandlerInternal m_ForceCheckedCollisions;
        private IIsFitForJobHandling m_FitForJobHandler;

        /// <summary>
        /// The jobs the address is asked about: monitor, modify and force, the device job of the
        /// monitor attributes and the modify through debug info of the check box.
        /// </summary>
        private static readonly VatJob[] s_FitForJobTypes =
            { VatJob.Monitor, VatJob.Modify, VatJob.Force, VatJob.DeviceJob, VatJob.ModifyTagViaDebuginfo };

        #endregion

        #region Constructor and destructor

        public VarAddress(VarLine line, IValueFormatProvider formatProvider, OperandMarkChange operandMarkChange)
        {
            if (line == null)
            {
                throw new VatServiceException("Cannot initialze the VarAddress object. The VarLine object could not be found.");
            }
            m_Line = line;
            m_FormatProvider = formatProvider;
            m_OperandMarkChange = operandMarkChange;
        }

        public void Dispose()
        {
            if (m_IsDisposed || m_IsDisposing)
            {
                return;
            }
            m_IsDisposing = true;
            RemoveDataBlockReference();
            ReleaseDebugDataAddress();
            m_Strategy = null;
            m_Ident = null;
            m_Tag = null;
            m_OperandMark = null;
            m_Line = null;
            m_IsDisposed = true;
        }

        public bool IsDisposed
        {
            get { return m_IsDisposed; }
        }

        #endregion

        #region Operand data

        /// <summary>
        /// The operand range of the address (input, output, memory ...); None for an address that is no simple access.
        /// </summary>
        public OperandRange Range
        {
            get
            {
                var simpleAccess = Operand as ISimpleAccess;
                return simpleAccess == null ? OperandRange.None : simpleAccess.Range;
            }
        }

        public SimpleAccessModifier SimpleAccessModifier
        {
            get
            {
                var simpleAccess = Operand as ISimpleAccess;
                return simpleAccess == null ? SimpleAccessModifier.None : simpleAccess.SimAccModifier;
            }
        }

        /// <summary>
        /// Whether the address accesses the periphery directly (:P).
        /// </summary>
        public bool IsPeripheryAccess
        {
            get { return (SimpleAccessModifier & SimpleAccessModifier.Periphery) != 0; }
        }

        public bool IsMemoryOperand
        {
            get { return Range == OperandRange.Memory; }
        }

        /// <summary>
        /// The type of the operand; Unknown while the address names none.
        /// </summary>
        public TypeClass OperandType
        {
            get { return Operand == null ? TypeClass.Unknown : Operand.TopType; }
        }

        public IdentStates IdentState
        {
            get { return Ident == null ? default(IdentStates) : Ident.IdentState; }
        }

        /// <summary>
        /// The collisions of the line's checked modify value with other lines.
        /// </summary>
        public IVatCollisionHandlerInternal ModifyCheckedCollisions
        {
            get { return m_ModifyCheckedCollisions ?? (m_ModifyCheckedCollisions = new VatCollisionHandler(m_Line, VatJob.Modify)); }
        }

        /// <summary>
        /// The collisions of the line's checked force value with other lines.
        /// </summary>
        public IVatCollisionHandlerInternal ForceCheckedCollisions
        {
            get { return m_ForceCheckedCollisions ?? (m_ForceCheckedCollisions = new VatCollisionHandler(m_Line, VatJob.Force)); }
        }

        #endregion

        #region Line, table and device

        public VarLine Line
        {
            get { return m_Line; }
        }

        IVarLine IVarAddress.Line
        {
            get { return m_Line; }
        }

        public IVarTableInternal Table
        {
            get { return m_Line == null ? null : m_Line.Table; }
        }

        public VatDevice VatDevice
        {
            get { return Table == null ? null : Table.Device as VatDevice; }
        }

        public Siemens.Welrator.Lang.VatService.Businesslogic.Device.IVatDeviceInternal GetDevice()
        {
            return Table == null ? null : Table.Device as Siemens.Welrator.Lang.VatService.Businesslogic.Device.IVatDeviceInternal;
        }

        IVatDevice IVarAddress.GetDevice()
        {
            return GetDevice();
        }

        public string Device
        {
            get
            {
                IVatDevice device = GetDevice();
                return device == null ? string.Empty : device.DeviceString;
            }
        }

        /// <summary>
        /// Force tables of S7-300 and S7-400 controllers get their own strategy; everything else the
        /// default one. The strategy is chosen on first use, when the line belongs to its table.
        /// </summary>
        internal VarAddressHandlingBaseStrategy AddressHandlingStrategy
        {
            get
            {
                if (m_Strategy == null)
                {
                    m_Strategy = new VarAddressHandlingDefaultStrategy(this);
                    IVatDevice device = GetDevice();
                    if (Table != null && Table.IsForceTable && device != null && device.ControllerTarget != null)
                    {
                        var plcInfo = IecplUtilities.GetTargetInfo(device.ControllerTarget) as VELVOTROInfo;
                        if (plcInfo != null && plcInfo.PlcScope == PlcScope.S7300)
                        {
                            m_Strategy = new VarAddressHandlingS7300ForceStrategy(this);
                        }
                        else if (plcInfo != null && plcInfo.PlcScope == PlcScope.S7400)
                        {
                            m_Strategy = new VarAddressHandlingS7400ForceStrategy(this);
                        }
                    }
                }
                return m_Strategy;
            }
        }

        #endregion

        #region Operand

        public IIdent Ident
        {
            get { return m_Ident; }
        }

        /// <summary>
        /// Null when the line has no operand or the ident is no storage.
        /// </summary>
        public ISimaticStorage Operand
        {
            get { return m_Ident as ISimaticStorage; }
        }

        /// <summary>
        /// The cross reference location of the line's operand usage; null while the line has none.
        /// </summary>
        public CrossRefLocation? XRefLocation { get; set; }

        /// <summary>
        /// The tag the operand refers to; null for operands without a tag (and when a textual
        /// reference is set in place of the tag).
        /// </summary>
        internal ICoreObject Tag
        {
            get
            {
                if (m_Tag != null)
                {
                    return m_Tag;
                }
                var simpleAccess = Operand as ISimpleAccess;
                if (simpleAccess == null || simpleAccess.TagRef.IsTRef)
                {
                    return null;
                }
                return simpleAccess.TagRef;
            }
        }

        object IVarAddress.Tag
        {
            get { return Tag; }
        }

        public string Address
        {
            get { return AddressHandlingStrategy.Address; }
        }

        public string Symbol
        {
            get { return AddressHandlingStrategy.Symbol; }
        }

        public string OldSymbol
        {
            get { return AddressHandlingStrategy.OldSymbol; }
        }

        public bool IsValid { get; set; }

        /// <summary>
        /// True for operands that have no absolute address (optimized data), which jobs reach by
        /// symbol only.
        /// </summary>
        public bool IsSymbolicAccessOnly
        {
            get { return Operand != null && string.IsNullOrEmpty(Operand.AbsDispString); }
        }

        /// <summary>
        /// False only for the operand of a data block whose online counterpart is gone (its reference
        /// was removed).
        /// </summary>
        public bool CanUseInOnlineJobs
        {
            get { return !(Operand is IGlobalAccess) || m_HasDataBlockReference; }
        }

        /// <summary>
        /// The name of the data block of a data block operand ("DB"."member" gives DB); empty otherwise.
        /// </summary>
        public string DataBlockName
        {
            get
            {
                if (!(Operand is IGlobalAccess))
                {
                    return string.Empty;
                }
                string symbol = Symbol ?? string.Empty;
                int end = symbol.StartsWith("\"", StringComparison.Ordinal) ? symbol.IndexOf('"', 1) : symbol.IndexOf('.');
                string name = end > 0 ? symbol.Substring(0, end) : symbol;
                return name.Trim('"');
            }
        }

        public void SetTag(object tag)
        {
            if (tag is ICoreObject coreTag)
            {
                AddressHandlingStrategy.SetTag(coreTag);
            }
            else if (tag is Siemens.Automation.DomainServices.IBLTag blTag)
            {
                AddressHandlingStrategy.SetTag(blTag);
            }
            else
            {
                m_Tag = null;
            }
        }

        public void SetIdent(IIdent ident)
        {
            AddressHandlingStrategy.SetIdent(ident);
        }

        public void SetAddressString(string str)
        {
            AddressHandlingStrategy.SetAddressString(str);
        }

        public void SetTagString(string str)
        {
            AddressHandlingStrategy.SetTagString(str);
        }

        public void SetIdentWithoutParsing(IIdent ident)
        {
            AddressHandlingStrategy.SetIdentWithoutParsing(ident);
        }

        public IIdent RecreateAsPeripheryAccessIfNeeded(IIdent ident, ref string str)
        {
            return AddressHandlingStrategy.RecreateAsPeripheryAccessIfNeeded(ident, ref str);
        }

        /// <summary>
        /// Takes the operand the strategy parsed or was given, with the address or tag string the user
        /// typed, and makes its debug data address.
        /// </summary>
        internal void SetOperandIdentInternal(IIdent ident, string addressString, string tagString)
        {
            m_Ident = ident;
            m_Tag = null;
            if (m_Line != null)
            {
                // The stored line keeps the operand by its reference.
                m_Line.RefId = ident == null ? 0 : ident.RefId;
            }
            CreateDebugDataAddress();
            IsValid = OperandValidation();
            UpdateFitForJobStatus();
        }

        /// <summary>
        /// Empties the address: no operand, tag or debug data address is left.
        /// </summary>
        internal void ClearContent()
        {
            RemoveDataBlockReference();
            ReleaseDebugDataAddress();
            m_Ident = null;
            m_Tag = null;
            IsValid = false;
        }

        public void DeleteIdent()
        {
            // The line's usage is taken from the operand's cross reference locations.
            if (m_Ident != null && XRefLocation != null)
            {
                m_Ident.DeleteLocation(XRefLocation.Value.NetId, XRefLocation.Value.UId);
            }
            ClearContent();
        }

        public void RemoveDataBlockReference()
        {
            if (m_HasDataBlockReference && m_Line != null && Table != null)
            {
                Table.VarTableToDataBlockRelations.RemoveDataBlockVarLineReference(m_Line);
            }
            m_HasDataBlockReference = false;
        }

        public void AddDataBlockReference()
        {
            var globalAccess = Operand as IGlobalAccess;
            if (globalAccess == null || Table == null)
            {
                return;
            }
#pragma warning disable 618
            ICoreObject dataBlock = globalAccess.GetBlock();
#pragma warning restore 618
            if (dataBlock != null)
            {
                Table.VarTableToDataBlockRelations.AddVarLineToDataBlockReference(dataBlock, m_Line);
                m_HasDataBlockReference = true;
            }
        }

        public bool OperandValidation()
        {
            return Operand != null
                && !VatValidationHelper.IsSyntaxErrorOperand(m_Ident)
                && !VatValidationHelper.IsDataTypeErrorOperand(m_Ident, false);
        }

        public void UpdateTagReferenceUpdateBL()
        {
            AddDataBlockReference();
        }

        public void UpdateTagReferenceWrite()
        {
            RemoveDataBlockReference();
            AddDataBlockReference();
        }

        #endregion

        #region Debug data address and formats

        public IDebugDataAddress DebugDataAddress
        {
            get { return m_DebugDataAddress; }
            set { m_DebugDataAddress = value; }
        }

        /// <summary>
        /// The debug data address is made only for well formed, correctly typed simple or data block
        /// accesses, so the debug device never gets a faulty operand.
        /// </summary>
        public void CreateDebugDataAddress()
        {
            ReleaseDebugDataAddress();
            IVatDevice device = GetDevice();
            if (Operand == null || device == null || device.Device == null)
            {
                return;
            }
            if ((Operand is ISimpleAccess || Operand is IGlobalAccess)
                && !VatValidationHelper.IsSyntaxErrorOperand(m_Ident)
                && !VatValidationHelper.IsDataTypeErrorOperand(m_Ident, false))
            {
                m_DebugDataAddress = device.Device.CreateDataAddress((IOperand)Operand);
            }
        }

        public Format GetDefaultFormat()
        {
            return m_DebugDataAddress == null ? default(Format) : m_DebugDataAddress.DefaultFormat;
        }

        public void UpdateDefaultFormat()
        {
            if (m_DebugDataAddress != null && m_Line != null)
            {
                m_Line.DefaultFormat = m_DebugDataAddress.DefaultFormat;
            }
        }

        public IList SupportedFormats
        {
            get
            {
                return m_DebugDataAddress == null ? (IList)new Format[0] : (IList)m_DebugDataAddress.PossibleFormatList;
            }
        }

        private void ReleaseDebugDataAddress()
        {
            if (m_DebugDataAddress != null)
            {
                m_DebugDataAddress.Dispose();
                m_DebugDataAddress = null;
            }
        }

        #endregion

        #region Force and modify marks

        /// <summary>
        /// The operand's mark in the controller, read through the device for the current debug data
        /// address.
        /// </summary>
        internal IOperandMark OperandMark
        {
            get
            {
                if (m_OperandMark == null && VatDevice != null)
                {
                    m_OperandMark = new OperandMark((IDebugMarkProvider)VatDevice, () => m_DebugDataAddress, m_OperandMarkChange);
                }
                return m_OperandMark;
            }
        }

        private Marks Flag
        {
            get { return OperandMark == null ? Marks.None : OperandMark.Flag; }
        }

        /// <summary>
        /// The strongest force mark: the operand itself, fully, or partly forced.
        /// </summary>
        public Marks MaxForceMark
        {
            get
            {
                Marks flag = Flag;
                if ((flag & Marks.ForceSelf) != 0) return Marks.ForceSelf;
                if ((flag & Marks.ForceFully) != 0) return Marks.ForceFully;
                if ((flag & Marks.ForcePartly) != 0) return Marks.ForcePartly;
                return Marks.None;
            }
        }

        /// <summary>
        /// The flags of the force values the controller reports for the operand, together.
        /// </summary>
        public DebugValueJobFlags MaxForceDebugValueFlags
        {
            get
            {
                DebugValueJobFlags flags = DebugValueJobFlags.None;
                foreach (IDebugMarkValue value in ForceMarkValues)
                {
                    flags |= value.JobFlags;
                }
                return flags;
            }
        }

        /// <summary>
        /// The addresses the controller forces for the operand, as the force column's tip shows them
        /// (separated by commas).
        /// </summary>
        public string ForcingAddresses
        {
            get
            {
                var addresses = new System.Collections.Generic.List<string>();
                foreach (IDebugMarkValue value in ForceMarkValues)
                {
                    addresses.Add(value.AddressString);
                }
                return string.Join(", ", addresses);
            }
        }

        /// <summary>
        /// The value the operand is forced to; null while no force value is reported.
        /// </summary>
        public string ForcingValue
        {
            get
            {
                foreach (IDebugMarkValue value in ForceMarkValues)
                {
                    return value.OutputString;
                }
                return null;
            }
        }

        private System.Collections.Generic.IEnumerable<IDebugMarkValue> ForceMarkValues
        {
            get
            {
                IDebugMarkValue[] values = OperandMark == null ? null : OperandMark.Values;
                if (values == null)
                {
                    yield break;
                }
                foreach (IDebugMarkValue value in values)
                {
                    if (value != null && value.JobType == JobType.Force)
                    {
                        yield return value;
                    }
                }
            }
        }

        public bool IsForced
        {
            get { return MaxForceMark != Marks.None; }
        }

        /// <summary>
        /// The strongest modify mark: the operand itself, fully, or partly modified.
        /// </summary>
        public Marks MaxModifyMark
        {
            get
            {
                Marks flag = Flag;
                if ((flag & Marks.ModSelf) != 0) return Marks.ModSelf;
                if ((flag & Marks.ModFully) != 0) return Marks.ModFully;
                if ((flag & Marks.ModPartly) != 0) return Marks.ModPartly;
                return Marks.None;
            }
        }

        public bool IsModified
        {
            get { return MaxModifyMark != Marks.None; }
        }

        #endregion

        #region Fit for job

        /// <summary>
        /// Tells why a job can't run on the address, worked out from the operand and its debug data
        /// address when the handler is made; made on first use and again by UpdateFitForJobStatus.
        /// </summary>
        internal IIsFitForJobHandling FitForJobHandler
        {
            get { return m_FitForJobHandler ?? (m_FitForJobHandler = new IsFitForJobHandling(s_FitForJobTypes, this, Table, this)); }
        }

        public void UpdateFitForJobStatus()
        {
            m_FitForJobHandler = new IsFitForJobHandling(s_FitForJobTypes, this, Table, this);
        }

        public CounterArgument IsFitFor(VatJob job)
        {
            return FitForJobHandler.IsFitFor(job);
        }

        public bool CanMonitor()
        {
            return FitForJobHandler.CanMonitor();
        }

        public bool CanModify()
        {
            return FitForJobHandler.CanModify();
        }

        public bool CanForce()
        {
            return FitForJobHandler.CanForce();
        }

        /// <summary>
        /// Makes the debug data address again (the online/offline compare state changed) and the
        /// fit-for-job reasons with it.
        /// </summary>
        public void RecreateDebugDataAddress()
        {
            CreateDebugDataAddress();
            UpdateFitForJobStatus();
        }

        private bool IsOnAs400
        {
            get
            {
                IVatDevice device = GetDevice();
                if (device == null || device.ControllerTarget == null)
                {
                    return false;
                }
                var plcInfo = IecplUtilities.GetTargetInfo(device.ControllerTarget) as VELVOTROInfo;
                return plcInfo != null && plcInfo.PlcScope == PlcScope.S7400;
            }
        }

        /// <summary>
        /// An S7-400 forces inputs and outputs through the periphery only: the process image
        /// access and the memory of such a controller can't be forced.
        /// </summary>
        public bool IsProcessImageInputOnAs400
        {
            get { return Range == OperandRange.Input && !IsPeripheryAccess && IsOnAs400; }
        }

        public bool IsProcessImageOutputOnAs400
        {
            get { return Range == OperandRange.Output && !IsPeripheryAccess && IsOnAs400; }
        }

        public bool IsMemoryOperandOnAs400
        {
            get { return IsMemoryOperand && IsOnAs400; }
        }

        /// <summary>
        /// Whether the operand is a failsafe one, as the device's failsafe debug service tells.
        /// </summary>
        public bool IsFailsafeOperand
        {
            get
            {
                IDebugFailsafeService failsafeService = VatDevice == null ? null : VatDevice.FailsafeService;
                var operand = Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand;
                return failsafeService != null && operand != null && failsafeService.IsF(operand);
            }
        }

        /// <summary>
        /// The operand ranges of the force table's lines whose addresses the controller reports as
        /// forcing this operand; null while the operand is not forced or the device has no force table.
        /// </summary>
        public IList<OperandRange> ForceTisOperandRanges
        {
            get
            {
                IVarTable forceTable = VatDevice == null ? null : VatDevice.VarTableForce;
                if (!IsForced || forceTable == null || forceTable.VarLineCollection == null)
                {
                    return null;
                }
                var forcingAddresses = new List<string>();
                foreach (IDebugMarkValue value in ForceMarkValues)
                {
                    forcingAddresses.Add(value.AddressString);
                }
                var ranges = new List<OperandRange>();
                foreach (object item in forceTable.VarLineCollection)
                {
                    var line = item as VarLine;
                    if (line != null && line.Address != null && forcingAddresses.Contains(line.Address.Address)
                        && !ranges.Contains(line.Address.Range))
                    {
                        ranges.Add(line.Address.Range);
                    }
                }
                return ranges;
            }
        }

        /// <summary>
        /// Whether another line whose force value is checked for a job forces the same operand.
        /// </summary>
        public bool HasForceCollisionAndIsCheckedForJob
        {
            get
            {
                foreach (IVarLineInternal line in ForceCheckedCollisions.CollisionsDictionary.Keys)
                {
                    var forceValue = line.ForceValue as VarValue;
                    if (forceValue != null && forceValue.CheckedForJob)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        bool IFitForForceOnlineInformation.OfflineOnlineMismatch
        {
            get { return VatDevice != null && VatDevice.OfflineOnlineMismatch; }
        }

        bool IFitForForceOnlineInformation.IsInForceJob
        {
            get { return VatDevice != null && VatDevice.IsForceJobRunning; }
        }

        /// <summary>
        /// The offline S7-300 expects its PDU size (240), the online S7-400 answers with its own (480).
        /// </summary>
        bool IFitForForceOnlineInformation.IsOfflinePlc300ConnectedToPlc400Online
        {
            get { return VatDevice != null && VatDevice.IsConnected() && VatDevice.ExpectedPduSize == 240 && VatDevice.PduSize == 480; }
        }

        #endregion

        /// <summary>
        /// Whether a data block can be monitored in the state its offline/online comparer found.
        /// </summary>
        internal static bool IsStatusPossible(Siemens.Welrator.PlcLanguages.Online.IOfflineOnlineStatus comparer)
        {
            return comparer != null && comparer.StatusDetails != null && comparer.StatusDetails.IsStatusPossible;
        }

        #region Updates from the stored line

        /// <summary>
        /// The stored line's operand reference changed (undo, redo, load): the address takes the
        /// operand of the stored reference.
        /// </summary>
        public void UpdateBLRefId()
        {
            int refId = m_Line == null ? 0 : m_Line.RefId;
            IIdent ident = refId == 0 || Table == null ? null : Table.IdentAccess.Get(refId);
            if (ident == m_Ident)
            {
                return;
            }
            ClearContent();
            m_Ident = ident;
            CreateDebugDataAddress();
            IsValid = OperandValidation();
            AddDataBlockReference();
            UpdateFitForJobStatus();
        }

        /// <summary>
        /// The stored address or tag string changed; the operand is held by its reference, which
        /// is read again.
        /// </summary>
        public void UpdateBLAddressString()
        {
            UpdateBLRefId();
        }

        public void UpdateBLTagString()
        {
            UpdateBLRefId();
        }

        #endregion

        #region IVarAddressDataBlockOrUdtProvider

        /// <summary>
        /// The data block the operand accesses, as the expansion of structured operands finds it;
        /// null where the operand is no global access or the block can't be read.
        /// </summary>
        ICoreObject IVarAddressDataBlockOrUdtProvider.GetDataBlockOrUdtCoreObject()
        {
            var globalAccess = Operand as IGlobalAccess;
            return globalAccess == null ? null : new Helpers.AccessBlocks().GetDataBlockCoreObjectFrom(globalAccess);
        }

        #endregion
    }
}
