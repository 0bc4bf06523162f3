using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// Reads the F-library control mask of the F-global DB: the safety mode may be deactivated where the
    /// permanent-safety bit (bit 1) is clear.
    /// </summary>
    internal class SafetyModeDeactivationAllowedOperand : OnlineOperand<bool, int>
    {
        public SafetyModeDeactivationAllowedOperand(int blockNumber, ISPS7Connection sps7Connection) : base(sps7Connection)
        {
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetGlobalDb.FLibMask, OperandWidth.In32));
        }

        protected override bool PurifyResults()
        {
            const int PermanentSafetyBit = 2;

            // A missing value counts as not allowed.
            return Results.Count == 1 && ((int)Results[0] & PermanentSafetyBit) == 0;
        }
    }
}
