/*
 * Classic FC walk in which slots come from the storage's slot usage instead of slot pointers.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    internal sealed class PlusFCOffsetCalculator : ClassicFCOffsetCalculator
    {
        private ISlotUsage m_SlotUsage;
        
        public PlusFCOffsetCalculator(XmlBlockPart part)
            : base(part)
        {
        }

        public override void Prepare()
        {
            base.Prepare();
            m_SlotUsage = OffsetStorage.SlotUsage;
        }

        protected override void AssignSlot(ILine line)
        {
            // Both offsets are set to Int32.MinValue before the slot usage assigns the slot.
            // m_SlotUsage is set only in Prepare, which must run first.
            line.StandardOffset = line.OptimizedOffset = Int32.MinValue;
            m_SlotUsage.AssignSlot(line);
        }
    }
}
