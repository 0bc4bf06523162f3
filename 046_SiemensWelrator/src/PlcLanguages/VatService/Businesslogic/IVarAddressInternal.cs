using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The var address internal of the PLC languages (named by IsFitForJobHandling, MonitorValueAttributeHandling, UpdateAddressBase).
    /// </summary>
    public interface IVarAddressInternal
    {
        IDebugDataAddress DebugDataAddress { get; set; }
        ISimaticStorage Operand { get; }
        IIdent Ident { get; }
        void RemoveDataBlockReference();
        bool IsValid { get; set; }
        bool OperandValidation();
        void UpdateTagReferenceUpdateBL();
        void CreateDebugDataAddress();
        void AddDataBlockReference();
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
        bool CanUseInOnlineJobs { get; }
        IVatDevice GetDevice();
        bool IsForced { get; }
        Marks MaxForceMark { get; }
        string DataBlockName { get; }
    }
}
