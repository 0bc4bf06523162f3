using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// Reads the signature of the F-program (F_PROG_SIG, a DWORD) of the F-global DB.
    /// </summary>
    internal class SignatureOnlineOperand : OnlineOperand<int, int>
    {
        public SignatureOnlineOperand(int blockNumber, ISPS7Connection sps7Connection) : base(sps7Connection)
        {
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetGlobalDb.Signature, OperandWidth.In64));
        }

        protected override int PurifyResults()
        {
            return Results.Count == 1 ? (int)(uint)Results[0] : 0;
        }
    }
}
