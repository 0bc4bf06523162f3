/*
 * The internal side of a line's address, as VarAddress implements it: the operand and its ident,
 * the debug data address the device's jobs use, the data block reference, and the force marks and
 * checked collisions of the line. When VarAddress takes a new operand, it releases the old debug
 * data address, makes a new one, and then works out IsValid and the fit-for-job status again, in
 * that order.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Collections;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The var address internal of the PLC languages (named by IsFitForJobHandling, MonitorValueAttributeHandling, UpdateAddressBase).
    /// </summary>
    internal interface IVarAddressInternal : IVarAddress, Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob.IIsFitForJobHandling
    {
        void UpdateFitForJobStatus();
        /// <summary>
        /// In VarAddress this is an input range reached through the process image rather than the
        /// periphery, on a controller whose scope is S7400. The output and memory variants below
        /// make the same controller test.
        /// </summary>
        bool IsProcessImageInputOnAs400 { get; }
        bool IsProcessImageOutputOnAs400 { get; }
        bool IsMemoryOperandOnAs400 { get; }
        System.Collections.Generic.IList<OperandRange> ForceTisOperandRanges { get; }
        IDebugDataAddress DebugDataAddress { get; set; }
        ISimaticStorage Operand { get; }
        IIdent Ident { get; }
        void RemoveDataBlockReference();
        bool IsValid { get; set; }
        bool OperandValidation();
        void UpdateTagReferenceUpdateBL();
        void CreateDebugDataAddress();
        void AddDataBlockReference();
        /// <summary>
        /// In VarAddress this is true when the operand's absolute display string is null or empty,
        /// and false while there is no operand.
        /// </summary>
        bool IsSymbolicAccessOnly { get; }
        void SetAddressString(string str);
        IIdent RecreateAsPeripheryAccessIfNeeded(IIdent ident, ref string str);
        void SetIdentWithoutParsing(IIdent ident);
        void DeleteIdent();
        void SetTagString(string str);
        void UpdateTagReferenceWrite();
        void UpdateDefaultFormat();
        string Symbol { get; }
        string Address { get; }
        /// <summary>
        /// For a data block access this holds only while AddDataBlockReference has registered the
        /// block. RemoveDataBlockReference clears it, and other operands are always usable.
        /// </summary>
        bool CanUseInOnlineJobs { get; }
        new Siemens.Welrator.Lang.VatService.Businesslogic.Device.IVatDeviceInternal GetDevice();
        bool IsForced { get; }
        /// <summary>
        /// VarAddress picks a single mark in the order ForceSelf, ForceFully, ForcePartly. A flag
        /// that holds both ForceFully and ForcePartly gives ForceFully.
        /// </summary>
        Marks MaxForceMark { get; }
        string DataBlockName { get; }
        OperandRange Range { get; }
        bool IsPeripheryAccess { get; }
        SimpleAccessModifier SimpleAccessModifier { get; }
        TypeClass OperandType { get; }
        VarLine Line { get; }
        bool IsMemoryOperand { get; }
        bool IsDisposed { get; }
        IVarTableInternal Table { get; }
        VatDevice VatDevice { get; }
        DebugValueJobFlags MaxForceDebugValueFlags { get; }
        string ForcingAddresses { get; }
        /// <summary>
        /// The output string of the first force value the controller reports; null when it reports
        /// none.
        /// </summary>
        string ForcingValue { get; }
        IVatCollisionHandlerInternal ModifyCheckedCollisions { get; }
        IVatCollisionHandlerInternal ForceCheckedCollisions { get; }
        CrossRefLocation? XRefLocation { get; set; }
    }
}
