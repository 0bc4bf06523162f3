/*
 * Recomputes the failsafe flag of every input and output tag of a failsafe CPU. For each failsafe
 * module it first collects the inclusive start and end offsets of the input area and of the output
 * area. It then marks an I/O tag as failsafe exactly when the tag's overall bit range overlaps any
 * collected range of the matching direction. Standard CPUs and tags of other operand ranges are
 * left untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Convert.Shared.Tasks;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
    internal class FailsafeTagsRevalidationTask : BaseConvertTask<MainConvertContext>
    {
        public override void Run()
        {
            if (Context.IsFCpu)
            {
                RevalidateTags(Context.FCpu);
            }
        }

        private void RevalidateTags(IFCpu fCpu)
        {
            var safetyInputAddressRanges = new List<(uint, uint)>();
            var safetyOutputAddressRanges = new List<(uint, uint)>();
            foreach (var fModule in fCpu.FModules)
            {
                var safetyInputStartAdress = fModule.AddressLogic.GetStartAddress(OperandRange.Input).AbsoluteOffset;
                var safetyInputEndAdress = fModule.AddressLogic.GetEndAddress(OperandRange.Input).AbsoluteOffset;
                safetyInputAddressRanges.Add((safetyInputStartAdress, safetyInputEndAdress));

                var safetyOutputStartAdress = fModule.AddressLogic.GetStartAddress(OperandRange.Output).AbsoluteOffset;
                var safetyOutputEndAdress = fModule.AddressLogic.GetEndAddress(OperandRange.Output).AbsoluteOffset;
                safetyOutputAddressRanges.Add((safetyOutputStartAdress, safetyOutputEndAdress));
            }

            var allTags = fCpu.TagtableFolder.TagTables.SelectMany(t => t.Tags);
            // The flag is overwritten both ways, so with no failsafe modules every input and
            // output tag ends up false.
            foreach (var fTag in allTags.Where(t => t.AddressRange.OperandRange == OperandRange.Input || t.AddressRange.OperandRange == OperandRange.Output))
            {
                var addressRange = fTag.AddressRange.OperandRange == OperandRange.Input ? safetyInputAddressRanges : safetyOutputAddressRanges;

                (int overallBitStartAdressOfTag, int overallBitEndAdressOfTag) = fTag.OverallBitAddressRange;

                fTag.IsFailsafe = addressRange.Any(entry =>
                {
                    var (addressRangeBegin, addressRangeEnd) = entry;
                    // Endpoints count as inside. The three tests catch a tag ending in the range,
                    // starting in it, or enclosing it. With range (10, 20), tag (5, 12) hits the
                    // first test, (15, 30) the second, (5, 25) the third, and (21, 30) none.
                    return (overallBitEndAdressOfTag >= addressRangeBegin && overallBitEndAdressOfTag <= addressRangeEnd)
                           || (overallBitStartAdressOfTag >= addressRangeBegin && overallBitStartAdressOfTag <= addressRangeEnd)
                           || (overallBitStartAdressOfTag <= addressRangeBegin && overallBitEndAdressOfTag >= addressRangeEnd);
                });
            }
        }
    }
}
