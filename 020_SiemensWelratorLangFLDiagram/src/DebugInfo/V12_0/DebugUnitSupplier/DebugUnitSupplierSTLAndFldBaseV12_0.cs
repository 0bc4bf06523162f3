using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DebugInformationSTLClassicV12_0 =
    Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationSTLClassicV12_0;
using IDebugValueDependencyResolver = Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugValueDependencyResolver;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
    internal abstract class DebugUnitSupplierSTLAndFldBaseV12_0 : DebugUnitSupplierBaseV12_0
    {
        #region private fileds

        private bool m_Disposed;
        private Dictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> m_DIElements;

        private readonly PEDictionary<IDebugJob, IDebugValueDependencyResolver> m_DebugValueDependencyResolver =
            new PEDictionary<IDebugJob, IDebugValueDependencyResolver>(1);

        private DebugUnitBreakPointSupplierBaseV12_0 m_DebugUnitBreakPointSupplierBase;
        private IIdentCacheFacade m_IdentCacheFacade;
        private BlockClass? m_BlockType;
        private int? m_BlockNumber;

        #endregion

        #region protected methods

        /// <summary>
        ///     Create the base debug unit supplier
        /// </summary>
        /// <param name="debugInformationFactory">debug information factory</param>
        public DebugUnitSupplierSTLAndFldBaseV12_0(IDebugInformationFactory debugInformationFactory) : base(
            debugInformationFactory)
        {
        }

        /// <summary>
        ///     Get the block number for the current compile unit
        /// </summary>
        /// <returns>The block number</returns>
        protected int GetBlockNumber()
        {
            // Block number and type are read once and cached; the cache is reset when the
            // compile unit is detached.
            if (!m_BlockNumber.HasValue)
            {
                // Get the code block
                m_BlockNumber = CompileUnit.Parent.Number;
            }

            return m_BlockNumber.Value;
        }

        /// <summary>
        ///     Get the block type for the current compile unit
        /// </summary>
        /// <returns>The block type</returns>
        protected BlockClass GetBlockType()
        {
            if (!m_BlockType.HasValue)
            {
                m_BlockType = CompileUnit.Parent.Blocktype;
            }

            return m_BlockType.Value;
        }

        /// <summary>
        ///     Get the debug value dependency resolver fot the current value job
        /// </summary>
        /// <param name="debugJob">The debug value job</param>
        /// <returns>The debug value dependency resolver</returns>
        protected IDebugValueDependencyResolver GetDebugValueDependencyResolver(IDebugJob debugJob,
            Mnemonic? mnemonic = default)
        {
            if (debugJob == null)
            {
                throw new ArgumentNullException(nameof(debugJob));
            }

            // One resolver is kept per debug job for the job's lifetime; the mnemonic passed on
            // the first call fixes it, and later mnemonic arguments for the same job are ignored.
            // CleanUp removes the entry.
            if (!m_DebugValueDependencyResolver.TryGetValue(debugJob, out var result))
            {
                result = new DebugValueDependencyResolver(debugJob,
                    mnemonic ?? BlockLogicExtractionInterface.CurrentMNemonic, CodeBlock, null);

                m_DebugValueDependencyResolver.Add(debugJob, result);
            }

            return result;
        }


        /// <summary>
        ///     Get the debug identifer from the reference id
        /// </summary>
        /// <param name="refId">The reference id</param>
        /// <returns>The debug identifer or null if no debug identifer exists for the reference id</returns>
        protected IIdent GetDebugIdentFromRefId(int refId)
        {
            return IdentCacheFacade.GetDebugIdentFromRefId(refId);
        }

        /// <summary>
        ///     Create the code and data addresses for a call parameter for classic
        /// </summary>
        /// <param name="meaning">The value meaning</param>
        /// <param name="parameterDI">The call parameter debug information for classic</param>
        /// /// <param name="debugCodeAddress">The address of the debuig code</param>
        /// <param name="debugDataAddress">The data address of the debuig code</param>
        protected void CreateCodeAndDataAddressForClassicCallParameter(IDebugDevice debugDevice, UIdMeaning meaning,
            DebugInformationCallParameterClassicV12_0 parameterDI, List<IDebugCodeAddress> debugCodeAddress,
            List<IDebugDataAddress> debugDataAddress)
        {
            if (debugDevice == null)
            {
                throw new ArgumentNullException(nameof(debugDevice));
            }
            else
            {
                // Both output lists are cleared first, so they hold only results of this call,
                // including when it returns early.
                debugCodeAddress.Clear();
                debugDataAddress.Clear();

                if (parameterDI?.CopyAddress == null || parameterDI.CopyAddress.Length == 0) return;

                for (var i = 0; i < parameterDI.CopyAddress.Length; i++)
                {
                    var copyAddress = parameterDI.CopyAddress[i];
                    IDebugCodeAddress debugCodeAddressToAdd = null;
                    IDebugDataAddress debugDataAddressToAdd = null;
                    var len = -1;
                    var sac = -1;


                    // A copy address whose SAC for the requested direction is negative, or any
                    // meaning other than CopyIn or CopyOut, stops processing of this and all later
                    // copy addresses, so the lists keep only the entries added before it.
                    if (meaning == UIdMeaning.CopyIn && copyAddress.CopyInSAC >= 0)
                    {
                        sac = copyAddress.CopyInSAC;
                    }
                    else if (meaning == UIdMeaning.CopyOut && copyAddress.CopyOutSAC >= 0)
                    {
                        sac = copyAddress.CopyOutSAC;
                    }
                    else
                    {
                        return;
                    }

                    len = CodeBlock.DebugBlockInformation.GetStatementLength(sac);
                    // A negative statement length means the SAC has no statement in the block; the
                    // loop ends without adding this entry.
                    if (len < 0) return;

                    debugCodeAddressToAdd = debugDevice.CreateCodeAddress(GetBlockType(), GetBlockNumber(), sac, len);

                    if (copyAddress.LookAt != DebugInformationSTLClassicV12_0StatusTarget.OperandValue)
                    {
                        // The status target carries flag bits in its top four bits; masking with
                        // 0x0FFFFFFF leaves only the register selector. A register not listed in
                        // the switch yields no operand and ends the whole loop.
                        var register = (RegisterMask)(((int)copyAddress.LookAt) & 0x0FFFFFFF);
                        IOperand operandFromRegister = null;
                        switch (register)
                        {
                            case RegisterMask.WordSetAccu1L:
                            case RegisterMask.WordSetAccu1H:
                            case RegisterMask.WordSetAddressRegister1L:
                            case RegisterMask.WordSetAddressRegister1H:
                            case RegisterMask.WordSetAccu2L:
                            case RegisterMask.WordSetAccu2H:
                            case RegisterMask.WordSetAddressRegister2L:
                            case RegisterMask.WordSetAddressRegister2H:
                            case RegisterMask.WordClearAccu1L:
                                operandFromRegister = IdentCacheFacade.CreateNativeRegister(register, TypeClass.Word);
                                break;
                            case RegisterMask.DwordSetAccu1:
                            case RegisterMask.DwordSetAccu2:
                            case RegisterMask.DwordSetAddressRegister1:
                            case RegisterMask.DwordSetAddressRegister2:
                                // The register is read with the parameter's own type so the value
                                // is shown as declared; an untyped (Any) parameter falls back to
                                // DWord.
                                var typeClass = new DebugInformationOperandTypeConverterV12_0()
                                    .ConvertDebugInformationOperandTypeToOperandType(parameterDI.Type);
                                if (typeClass == TypeClass.Any)
                                {
                                    typeClass = TypeClass.DWord;
                                }

                                operandFromRegister = IdentCacheFacade.CreateNativeRegister(register, typeClass);
                                break;
                            case RegisterMask.DwordClearAccu1:
                            case RegisterMask.DwordClearAccu2:
                            case RegisterMask.DwordClearStatusWordAndErrorBitsOnly:
                                operandFromRegister = IdentCacheFacade.CreateNativeRegister(register, TypeClass.DInt);
                                break;
                        }

                        if (operandFromRegister == null) return;

                        debugDataAddressToAdd = debugDevice.CreateDataAddress(operandFromRegister);
                    }
                    else if (parameterDI.ParamRefAddress != null)
                    {
                        IOperand operand = null;
                        // A positive RefId is resolved through the ident cache first; only when
                        // that gives no operand is a simple access built from range, width, byte
                        // and bit.
                        if (parameterDI.ParamRefAddress.RefId > 0)
                            operand = GetDebugIdentFromRefId(parameterDI.ParamRefAddress.RefId) as IOperand;

                        if (operand == null)
                            operand = FindOperand(parameterDI.ParamRefAddress.Range, parameterDI.ParamRefAddress.Width,
                                parameterDI.GetOperandType(), parameterDI.ParamRefAddress.Byte,
                                parameterDI.ParamRefAddress.Bit);

                        debugDataAddressToAdd = debugDevice.CreateDataAddress(operand);
                    }

                    // The code and data lists are filled independently, so they can differ in
                    // length when a parameter has a code address but no data operand.
                    if (debugCodeAddressToAdd != null) debugCodeAddress.Add(debugCodeAddressToAdd);
                    if (debugDataAddressToAdd != null) debugDataAddress.Add(debugDataAddressToAdd);
                }
            }
        }

        /// <summary>
        ///     Find the the operand
        /// </summary>
        /// <param name="range">The range of the operand</param>
        /// <param name="width">The width of the operand</param>
        /// <param name="type">The type of the operand</param>
        /// <param name="byteNr">The byte of the operand</param>
        /// <param name="bitNr">The bit of the operand</param>
        /// <returns>The operand or null if the operand does not exists</returns>
        protected IOperand FindOperand(OperandRange range, OperandWidth width, TypeClass type, ushort byteNr,
            ushort bitNr)
        {
            var ident = IdentCacheFacade.CreateSimpleAccess(range, width, type, byteNr, bitNr);
            return ident;
        }

        /// <summary>
        ///     Find the corresponding element id to this code address
        /// </summary>
        /// <param name="address">The code address</param>
        /// <returns>The corresponding element id</returns>
        protected virtual List<int> GetElementIds(long address)
        {
            var result = new List<int>();
            // First pass: find the SAC equal to the address, or else the smallest SAC above it.
            // For address 40 with SACs 20, 50 and 70, 50 is chosen; with only 20, none is found
            // and the list stays empty.
            var actAddress = long.MaxValue;
            foreach (var value in DIElements.Values)
            {
                long loadAddress = 0;
                // FLD elements are matched by their status look-at point, STL elements by the
                // look-at point of their last statement; elements of other types or without a
                // point count as SAC 0.
                if (value is DebugInformationFLDClassicV12_0)
                {
                    var loadPoint = ((DebugInformationFLDClassicV12_0)value).GetLookAtPointStatus();
                    if (loadPoint != null) loadAddress = loadPoint.SAC;
                }
                else if (value is DebugInformationSTLClassicV12_0)
                {
                    var loadPoint = ((DebugInformationSTLClassicV12_0)value).GetLookAtPointLastStatement();
                    if (loadPoint != null) loadAddress = loadPoint.SAC;
                }

                if (loadAddress == address)
                {
                    actAddress = loadAddress;
                    break;
                }

                if (loadAddress > address && loadAddress < actAddress)
                    actAddress = loadAddress;
            }

            if (actAddress == long.MaxValue) return result;

            // Second pass: every element sharing the chosen SAC is returned, so one code address
            // can map to several element ids.
            foreach (var value in DIElements.Values)
            {
                if (value is DebugInformationFLDClassicV12_0)
                {
                    var loadPoint = ((DebugInformationFLDClassicV12_0)value).GetLookAtPointStatus();
                    if (loadPoint != null &&
                        loadPoint.SAC == actAddress) //if the load address is in between just value 'current' 
                        result.Add(((DebugInformationFLDClassicV12_0)value).UId);
                }
                else if (value is DebugInformationSTLClassicV12_0)
                {
                    var loadPoint = ((DebugInformationSTLClassicV12_0)value).GetLookAtPointLastStatement();
                    if (loadPoint != null &&
                        loadPoint.SAC == actAddress) //if the load address is in between just value 'current' 
                        result.Add(((DebugInformationSTLClassicV12_0)value).UId);
                }
            }

            return result;
        }

        /// <summary>
        ///     Init the debug value with the values of the debug device
        /// </summary>
        /// <param name="debugValueFromDebugDevice">The debug value</param>
        /// <param name="debugJob">The debug value job</param>
        protected void InitDebugValueFromDebugDevice(IDebugValue debugValueFromDebugDevice, IDebugJob debugJob)
        {
            if (debugValueFromDebugDevice != null)
            {
                // The debug value takes its mnemonic from the job's resolver so all values of one
                // job are shown with the same mnemonic.
                var resolver = GetDebugValueDependencyResolver(debugJob);

                debugValueFromDebugDevice.Mnemonic = resolver.Mnemonic;

                debugValueFromDebugDevice.OutputFormat = debugValueFromDebugDevice.DefaultFormat;
            }
        }


        /// <summary>
        ///     Sends Editordebug values for logging if required
        /// </summary>
        /// <param name="compileUnit">The compile unit to log it</param>
        /// <param name="debugJob">The debug job</param>
        /// <param name="data">The data</param>
        protected void SendEditorDebugValuesForLoggingIfRequired(ICompileUnit compileUnit, IDebugJob debugJob,
            params object[] data)
        {
            DebugInformationCommonHelper.SendEditorDebugValuesForLoggingIfRequired(compileUnit, debugJob, data);
        }

        #endregion

        #region protected override methods

        /// <summary>
        ///     Disposes all resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (m_Disposed)
                return;

            if (disposing)
            {
                // Dispose all managed resources.
                (m_IdentCacheFacade as IDisposable)?.Dispose();

                m_IdentCacheFacade = null;
            }

            m_Disposed = true;

            // Call the base class implementation.
            base.Dispose(disposing);
        }

        #endregion

        #region public properties

        /// <summary>
        ///     Gets or sets the debug unit break point supplier base v12 0
        /// </summary>
        /// <remarks>
        ///      This property is used to set the Debug unit break point.
        /// </remarks>
        public DebugUnitBreakPointSupplierBaseV12_0 DebugUnitBreakPointSupplierBase
        {
            get => m_DebugUnitBreakPointSupplierBase;
            set => m_DebugUnitBreakPointSupplierBase = value;
        }

        /// <summary>
        ///     Gets or sets the dictionary with all debug information elements
        /// </summary>
        public Dictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> DIElements
        {
            get => m_DIElements;
            set => m_DIElements = value;
        }

        #endregion

        #region public methods

        /// <summary>
        ///     Check if all dictionary with debug information elements exist and loads it if necessary
        /// </summary>
        public virtual void CheckDIElementsExist()
        {
            // Elements are loaded lazily once; afterwards the dictionary is reused until
            // DetachCompileUnit sets it to null.
            if (m_DIElements == null)
            {
                // Create dictionary for debug information fld elements
                m_DIElements = new Dictionary<DIInfoPair, IDebugInformationCollectionKeyProvider>();

                // Load debug information fld
                var debugUnitInformation = DebugUnitInformation;
                // Without debug unit information the dictionary stays empty but non-null, so no
                // further load is tried.
                if (debugUnitInformation != null)
                {
                    var debugInformationManager = new DebugInformationManagerV12_0(CompileUnit);
                    if (debugInformationManager != null)
                    {
                        var debugElements =
                            new Dictionary<DIInfoPair, IDebugInformationCollectionKeyProvider>();
                        // Empty debug unit information is passed to LoadDI as null instead of
                        // being read.
                        if (debugInformationManager.LoadDI(
                            !debugUnitInformation.IsEmpty ? debugUnitInformation.ReadFromXmlReader() : null,
                            debugElements) && debugElements != null)
                        {
                            // It has already been checked whether the creation for the dictionary failed, so just set it
                            m_DIElements = debugElements;
                            return;
                        }

                        // die dictionary has no valid values, assume that it contain nothing
                        m_DIElements =
                            new Dictionary<DIInfoPair, IDebugInformationCollectionKeyProvider>(0);
                    }
                }
            }
        }

        /// <summary>
        ///     Attach compile unit.
        /// </summary>
        /// <param name="compileUnit">Compile unit.</param>
        public override void AttachCompileUnit(ICompileUnit compileUnit)
        {
            base.AttachCompileUnit(compileUnit);

            var codeBlock = CodeBlock;
            // The ident cache facade is tied to the attached code block; it must be rebuilt on
            // each attach, since detach disposes it.
            m_IdentCacheFacade = new IdentCacheFacade((IIdentManager)codeBlock.IdentManager,
                codeBlock.DlcLocater().WorkingContext,
                codeBlock.DebugBlockInformation.DebugBlockIdentCache, codeBlock.PLC);
        }

        /// <summary>
        ///     Detach from compile unit.
        /// </summary>
        public override void DetachCompileUnit()
        {
            // Clean up
            (m_IdentCacheFacade as IDisposable)?.Dispose();
            m_IdentCacheFacade = null;
            m_BlockNumber = null;
            m_BlockType = null;

            // The dictionary is cleared and dropped so the next CheckDIElementsExist reloads it
            // for the new compile unit.
            DIElements?.Clear();
            DIElements = null;

            base.DetachCompileUnit();
        }

        /// <summary>
        ///     Clean up
        /// </summary>
        /// <param name="debugJob">The debug value job to clean up</param>
        public override void CleanUp(IDebugJob debugJob)
        {
            // A null job is passed on to the base without touching the resolver cache.
            if (debugJob != null) m_DebugValueDependencyResolver.Remove(debugJob);

            base.CleanUp(debugJob);
        }

        #endregion

        #region public abstract methods

        /// <summary>
        ///     Retrieves the DebugInformationCollectionKey for a specified Element UId.
        /// </summary>
        /// <param name="uid">UId.</param>
        /// <returns> DebugInformationCollectionKey </returns>
        public abstract IDebugInformationCollectionKeyProvider GetElementDI(int uid);

        #endregion

        #region protected properties

        /// <summary>
        ///     Gets or sets the debug unit information as XML string.
        /// </summary>
        protected string XML
        {
            get { return CompileUnit?.DebugUnitInformation?.ReadFromString(); }
            set
            {
                // Writes are stored with a fixed version stamp; without a compile unit or debug
                // unit information the value is silently dropped.
                CompileUnit?.DebugUnitInformation?.WriteFromString(value,
                    new Version("13.0.1.0"));
            }
        }

        /// <summary>
        ///     Gets the ident cache facade
        /// </summary>
        protected IIdentCacheFacade IdentCacheFacade => m_IdentCacheFacade;

        /// <summary>
        ///     Gets the debug unit information
        /// </summary>
        protected IDebugUnitInformation DebugUnitInformation => CompileUnit?.DebugUnitInformation;

        /// <summary>
        ///     Gets the code block
        /// </summary>
        protected ICodeBlock CodeBlock => (ICodeBlock)CompileUnit.Parent;

        #endregion
    }
}
