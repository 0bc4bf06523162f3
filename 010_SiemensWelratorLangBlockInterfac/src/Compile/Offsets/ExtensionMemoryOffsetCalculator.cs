/*
 * Base for the extension memory calculators. A subclass's Prepare calls FilterLines, which keeps
 * the IsLocalEM lines that HandleLineSpecial does not claim and registers them with the realms
 * data. FinalizeAndStoreOffsets then calculates their extension offsets. On a size error it only
 * closes extension memory and sets HasError. Otherwise it stores the header, clears IsLocalEM on
 * the handled lines, and then flushes and announces the changed declaration.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Types;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    internal abstract class ExtensionMemoryOffsetCalculator : SectionOffsetCalculator, IExtensionMemoryOffsetCalculator
    {
        private LineCollection m_Lines;


        public bool HasError { get; set; }
        
        public CompileResult Result { get; set; }

        protected bool HasSpecialLines { get; set; }


        protected ExtensionMemoryOffsetCalculator(IXmlStructuralPartBase part)
            : base(part)
        {
        }


        public override IEnumerable<ILine> Lines
        {
            get
            {
                // Empty until FilterLines has run.
                return m_Lines ?? LineCollection.Empty;
            }
        }


        public override void FinalizeAndStoreOffsets()
        {
            // m_Lines is read directly here, so FilterLines must have run before this call.
            if (m_Lines.Count != 0)
            {
                RealmsData.CalcAndStoreExtensionOffsets();
                if (RealmsData.HasEmSizeError)
                {
                    RealmsData.FinishedExtensionMemory();
                    HasError = true;
                    return;
                }
            }
            // FinishedExtensionMemory is reached both here and on the error path above, which
            // returns before any header is stored or any line is locked.
            RealmsData.FinishedExtensionMemory();

            OffsetStorage.StoreHeaderExtensionMemory(TypeFlags, StandardOffset);
            LockLines();

            var decl = Declaration;
            decl.FlushDirtyXmlParts();
            decl.UpdateStructureChangeVersion();
            decl.EventBroker.RaiseChangedEvent(MemberID.Root, MemberProperty.None, EventCause.ExtensionMemoryCalculated);
        }


        protected virtual void LockLines()
        {
            foreach (var line in m_Lines)
                RemoveFlagRecursively(line);
        }


        public OffsetRealmSizes ActivateExtensionMemory()
        {
            var emData = Part.StorageManager.Root.Data.ExtensionMemory; 
            // Without extension memory data on the root or realms data in this storage, empty
            // realm sizes are returned and no header is written.
            if (emData == null || OffsetStorage.RealmsData == null)
                return new OffsetRealmSizes();

            var realmSizes = OffsetStorage.RealmsData.ActivateExtensionMemory(emData);
            OffsetStorage.StoreHeader(OffsetStorage.TypeFlags, -1, 0xFFFF, 0xFFFF, true);
            return realmSizes;
        }


        protected void FilterLines(IEnumerable<ILine> lines)
        {
            m_Lines = new LineCollection(32);
            // Because of the && order, HandleLineSpecial is asked only about IsLocalEM lines, and
            // any line it claims is left out of m_Lines.
            m_Lines.AddRange(lines.Where(l => l.Has(MemberFlags.IsLocalEM) && !HandleLineSpecial(l)));
            RealmsData.SetupExtensionMemory(m_Lines);
        }


        protected virtual bool HandleLineSpecial(ILine line)
        {
            return false;
        }


        public static void RemoveFlagRecursively(ILine line)
        {
            ((ILineContainer)line).SetFlag(MemberFlags.IsLocalEM, false);

            // Only plain structs are descended into; other types stop after the flag is cleared on
            // the line itself.
            if (!line.TypeData.IsPlainStruct())
                return;

            foreach (var child in line.Lines)
            {
                ((ILineContainer)line).SetFlag(MemberFlags.IsLocalEM, false);
                RemoveFlagRecursively(child);
            }
        }
    }
}
