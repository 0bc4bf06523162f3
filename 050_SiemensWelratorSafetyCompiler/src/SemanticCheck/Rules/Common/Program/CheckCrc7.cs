/*
 * Checks the CRC7 state of each F-module of the current CPU. Valid modules pass silently. A
 * mismatch that is consistent for the current module gives a warning, and every other state gives
 * an error. Each finding names the module by the byte and bit of its start address in the KB
 * operand range.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program
{
    internal class CheckCrc7 : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            List<IFeedbackEntry> resultList = new List<IFeedbackEntry>();
            foreach (IFModule module in context.CurrentCpu.FModules)
            {
                FailsafeCRC7State state = module.CrcLogic.CheckCRC7();
                if (state == FailsafeCRC7State.ValidCRCAndName)
                {
                    continue;
                }

                // The start address is turned into "byte:bit" text. For example, byte 12 bit 3
                // becomes "12:3".
                IFailsafeAddress startAddress = module.AddressLogic.GetStartAddress(OperandRange.KB);
                string addressString = startAddress.ByteAdr.ToString() + ":" + startAddress.BitAdr.ToString();
                if (state == FailsafeCRC7State.NoMatchButConsistentCrcCurrentModule)
                {
                    // The warning and the error use the same message and arguments; only the
                    // message class differs.
                    IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Warning, FeedbackMessage.FAILSAFE_CRC_ID_CONSISTENCY_CHANGES, context.CurrentCpu, "CRC7", addressString);
                    resultList.Add(entry);
                }
                else
                {
                    IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Error, FeedbackMessage.FAILSAFE_CRC_ID_CONSISTENCY_CHANGES, context.CurrentCpu, "CRC7", addressString);
                    resultList.Add(entry);
                }
            }

            return resultList;
        }
    }
}
