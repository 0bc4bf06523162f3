/*
 * Extension memory calculation for a shared DB. It works on the DB part itself, or on the first
 * declaration line's child part when the root is not a DB part. Prepare fixes the section to
 * Static and filters that part's lines, setting only DeclMultiFB lines apart.
 * FinalizeAndStoreOffsets allocates extension memory for those lines before the shared
 * finalization.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    [DebuggerDisplay("SharedDbExtMemCalc:  flags={TypeFlags.AsString()}  lines={m_Lines.Count}")]
    internal sealed class SharedDBExtensionMemoryCalculator : ExtensionMemoryOffsetCalculator
    {
        private readonly IList<ILine> m_MultiFBs;

        public SharedDBExtensionMemoryCalculator(IDeclaration decl)
            : base(GetSectionPart(decl))
        {
            m_MultiFBs = new List<ILine>(4);
        }


        public override void Prepare()
        {
            // Section is set before base.Prepare runs.
            Section = Section.Static;
            base.Prepare();

            FilterLines(Part.LineCollection);
            // Extension offsets start from the part's current standard bit size.
            StandardOffset = OffsetStorage.Part.StandardBitSize;
        }


        protected override bool HandleLineSpecial(ILine line)
        {
            var xpl = (XmlPartLine) line;
            var paraAcc = xpl.ParameterAccess;
            if (paraAcc == ParameterAccess.DeclMultiFB)
            {
                m_MultiFBs.Add(line);
            }
            else
                return false;

            HasSpecialLines = true;
            return true;
        }


        public override void FinalizeAndStoreOffsets()
        {
            if (m_MultiFBs.Count != 0)
            {
                var etInstMgr = Part.StorageRootPart.ExternalTypeInstanceManager;
                foreach (var line in m_MultiFBs)
                {
                    // The first failed allocation reports an error when a Result is set, closes
                    // extension memory, and returns without the base finalization.
                    if (!RealmsData.AllocateExtensionMemory(line, etInstMgr))
                    {
                        if (Result != null)
                        {
                            var error = Declaration.GetError(line.MemberID, MemberProperty.Type);
                            Result.Messages.Add(error);
                        }
                        RealmsData.FinishedExtensionMemory();
                        HasError = true;
                        return;
                    }
                }

                // When no regular lines remain, the DeclMultiFB offsets are stored on their own.
                if (Lines.FirstOrDefault() == null)
                    RealmsData.StoreMultiFBOffsetsAlone(m_MultiFBs);

                Part.Flush();
            }

            base.FinalizeAndStoreOffsets();
        }

        protected override void LockLines()
        {
            base.LockLines();

            // DeclMultiFB lines lose IsLocalEM only on themselves, not on their children.
            foreach (XmlPartLine line in m_MultiFBs)
                line.SetFlag(false, MemberFlags.IsLocalEM);
        }

        private static IXmlStructuralPartBase GetSectionPart(IDeclaration decl)
        {
            var part = decl.RootPart;
            // A DB root is used directly; anything else uses the child part of the declaration's
            // first line.
            if (part is XmlDBPart)
                return part;

            var section = decl.Lines[0].ChildrenPart;
            return section;
        }
    }
}
