/*
 * Defines three reads from the given block: 32-bit values at offsets 272 and 224 and a 64-bit
 * value at offset 16.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    internal class DeactivateSafetyModeOnlineOperands : OnlineOperand<IList<object>, int>
    {
        public DeactivateSafetyModeOnlineOperands(int blockNumber, ISPS7Connection sps7Connection) : base(sps7Connection)
        {
            OperandDefinitions.Add(new OperandDefinition(blockNumber, 272, OperandWidth.In32));
            OperandDefinitions.Add(new OperandDefinition(blockNumber, 224, OperandWidth.In32));
            OperandDefinitions.Add(new OperandDefinition(blockNumber, 16,  OperandWidth.In64));
        }

        protected override IList<object> PurifyResults()
        {

            // Results are passed through without conversion, so callers must cast each entry
            // themselves.
            return Results;
        }
    }
}
