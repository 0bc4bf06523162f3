/*
 * Checks whether each multi-instance of an FB-family block still reserves as much memory per area
 * as its external type now needs, and repairs the block when not. Check walks a freshly built
 * structural view, skips any member it cannot compare, and reports each differing area through
 * OnError. It returns a flag set that Repair takes: Repair either asks a know-how-protected source
 * to rebuild its TCom offsets or resets and flushes this declaration's offsets. Repair does
 * nothing outside the Shell context.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair;


namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Holds one declaration and the error callback for a single Check/Repair pass.
    /// </summary>
    internal sealed class CheckRepairExternalBlockSizes
    {
        /// <summary>
        /// Cached backing field for DataView; stays null until the first array multi-instance needs
        /// it.
        /// </summary>
        private Siemens.Welrator.Lang.BlockInterface.MemberAccess.MemberDataView m_DataView;

        private IDeclaration Declaration
        {
            get;
        }

        /// <summary>
        /// Builds the data view with offsets on first use and reuses it afterwards; only GetLayout
        /// for array members reads it.
        /// </summary>
        private IMemberDataView DataView => m_DataView ?? (m_DataView = Utilities.CreateDataView(Declaration, ViewElements.Default | ViewElements.Offsets));

        /// <summary>
        /// Receives member name, area label, size used by the multi-instance and size the external
        /// type needs.
        /// </summary>
        private Action<string, string, int, int> OnError
        {
            get;
        }

        public CheckRepairExternalBlockSizes(IDeclaration decl, Action<string, string, int, int> onError)
        {
            Declaration = decl ?? throw new ArgumentNullException(nameof(decl));
            OnError = onError ?? throw new ArgumentNullException(nameof(onError));
        }

        public ExternalBlockSizeState Check()
        {
            // Only blocks of the Block type family hold multi-instances with their own layout, so
            // any other family counts as fine.
            if (Declaration.BlockTypeFamily != BlockInterface.DOLInternal.Block.BlockTypeFamily.Block)
            {
                return ExternalBlockSizeState.Ok;
            }

            // Without offsets taken from type flags there is no precalculated external layout to
            // compare against.
            if (Declaration.RootPart.HasOffsetsByTypeFlags == false)
            {
                return ExternalBlockSizeState.Ok;
            }

            //we need a new view where the memory layout is re-calculated based on the TypeData,
            //because in Declaration.StructuralView the external memory layout is precalculated
            IMemberStructuralView structuralView = Declaration.CreateStructuralView(ViewElements.Default | ViewElements.Offsets);
            structuralView.SwitchViewElements(ViewElements.Offsets, false);

            // Computed once, because it decides for every member whether the TCom area is
            // compared.
            bool isKhpBeforeV14 = KhpBlockUtilities.IsKhpBeforeV14(Declaration.BlockLogicObject as IBlock);

            // Kept as two flags because Repair treats a TCom-only mismatch differently from the
            // other areas.
            bool classicRetainVolatileSizesOk = true;
            bool tcomSizeOk = true;

            // Visits members at every nesting depth; each guard below skips a member that cannot
            // be compared, and none of them ends the loop.
            foreach (IMember multiInstance in MemberUtilities.RecursiveAll(structuralView))
            {
                ITypeData typeData = multiInstance.TypeData;
                if (typeData.IsMultiInstance == false)
                {
                    continue;
                }

                IMultiFBLayout producerMultiInstanceLayout = this.GetLayout(multiInstance, typeData.IsArray);
                if (producerMultiInstanceLayout == null)
                {
                    continue;
                }

                // The external root is the sub-part stored for this member, and it must be of the
                // current version.
                XmlPartRoot externalRoot = GetExternalRoot(multiInstance);
                if (externalRoot == null)
                {
                    continue;
                }

                Automation.ObjectFrame.ICoreObject externalTypeObject = typeData.GetExternalType();
                IDeclaration externalTypeDeclaration = externalTypeObject?.GetDeclaration();

                if (externalTypeDeclaration == null)
                {
                    continue;
                }

                // A size comparison only means something while the stored copy still matches the
                // external type's timestamps.
                if (CanCheckBlockSizes(externalRoot, externalTypeDeclaration) == false)
                {
                    continue;
                }

                IBlockLayout externalTypeLayout = GetLayout(externalTypeDeclaration);
                if (externalTypeLayout == null)
                {
                    continue;
                }

                string fbName = multiInstance.Name;

                // Arrays of multi-instances use 64, fixed-layout declarations 8, and the rest 16;
                // the retain and volatile sizes of the external type are rounded up by this value,
                // while the classic size is rounded to a word.
                int blockAlignment = typeData.IsArray ? 64 :
                    Declaration.IsFixedMemoryLayout ? 8 : 16;

                // &= always evaluates CheckBlockSize, so each differing area is reported even
                // after an earlier mismatch.
                classicRetainVolatileSizesOk &= CheckBlockSize(fbName, "Classic",
                    producerMultiInstanceLayout.ClassicAreaSize,
                    externalTypeLayout.ClassicAreaSize.RoundUpWord());

                classicRetainVolatileSizesOk &= CheckBlockSize(fbName, "Retain",
                    producerMultiInstanceLayout.RetainAreaSize,
                    externalTypeLayout.RetainAreaSize.RoundUp(blockAlignment));

                classicRetainVolatileSizesOk &= CheckBlockSize(fbName, "Volatile",
                    producerMultiInstanceLayout.VolatileAreaSize,
                    externalTypeLayout.VolatileAreaSize.RoundUp(blockAlignment));

                // TCom is compared only when the block is not know-how protected before V14.
                if (isKhpBeforeV14 == false)
                {
                    tcomSizeOk &= CheckBlockSize(fbName, "TCom",
                        producerMultiInstanceLayout.TComSize,
                        externalTypeLayout.TComSize);
                }
            }

            // Both flags can be set at once, giving InvalidBlockSize combined with
            // InvalidTComSize.
            ExternalBlockSizeState state = ExternalBlockSizeState.Ok;
            if (classicRetainVolatileSizesOk == false)
            {
                state |= ExternalBlockSizeState.InvalidBlockSize;
            }
            if (tcomSizeOk == false)
            {
                state |= ExternalBlockSizeState.InvalidTComSize;
            }

            return state;
        }

        public void Repair(ExternalBlockSizeState state)
        {
            if (state == ExternalBlockSizeState.Ok)
            {
                return;
            }

            // Repair changes stored data, so it only runs in the Shell context and otherwise does
            // nothing.
            if (Welrator.PlcLanguages.PLInternal.GlobalContext.CurrentContext != OperationContext.Shell)
            {
                return;
            }

            // Matches only a pure TCom mismatch; once InvalidBlockSize is also set, the code falls
            // through to the full offset reset.
            if (state == ExternalBlockSizeState.InvalidTComSize)
            {
                if (Declaration.IsKnowHowProtected)
                {
                    //to correct the TCom offsets, we ask the source offline declaration to re-calculate them.
                    PlcLanguages.Utilities.Toolbox.IEPCLExtensions.SetIECPLExpandoData(Declaration.CoreObject, "ForceRebuildOffsets", true);
                    return;
                }
            }

            ((Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal)Declaration).ResetOffsets();
            Declaration.StorageManager.FlushDirtyXmlParts();
        }

        /// <summary>
        /// Returns null for non-Block families and for declarations without offsets, which makes
        /// Check skip that member.
        /// </summary>
        private static IBlockLayout GetLayout(IDeclaration externalDeclaration)
        {
            if (externalDeclaration.BlockTypeFamily != BlockInterface.DOLInternal.Block.BlockTypeFamily.Block)
            {
                return null;
            }

            if (externalDeclaration.HasOffsets == false)
            {
                return null;
            }

            return new BlockMemoryLayout(externalDeclaration);
        }

        private IMultiFBLayout GetLayout(IMember member, bool isArray)
        {
            if (isArray == false)
            {
                return member.MemoryLayout.MultiFB;
            }

            // For arrays the layout comes from the data view that keeps offsets; First throws when
            // no member with this ID is found.
            IMember producerTypeData = DataView.Find(member.MemberID).First();
            return producerTypeData.MemoryLayout.MultiFB;
        }

        private XmlPartRoot GetExternalRoot(IMember member)
        {
            IXmlPartLine line = member.GetLine();
            IXmlStructuralPartBase partBase = Declaration.RootPart.GetSubPart(line, false);
            if (partBase is XmlPartRoot externalRoot && externalRoot.IsCurrentVersion())
            {
                return externalRoot;
            }

            return null;
        }

        private bool CanCheckBlockSizes(XmlPartRoot externalRoot, IDeclaration extDecl)
        {
            IIECPLTimeStamps timestamps = extDecl.BlockTimestamps;
            // Both the structure and the offset-relevant timestamps must match, otherwise the
            // sizes are not compared.
            return (externalRoot.VersionData.StructureModified == timestamps.StructureModified) && (externalRoot.VersionData.OffsetModified == timestamps.OffsetRelevantModified);
        }

        private bool CheckBlockSize(string memberName, string area, int usageSize, int blockSize)
        {
            // Equal sizes count as consistent; a mismatch is reported and returns false.
            bool isConsistent = usageSize == blockSize;
            if (isConsistent == false)
            {
                OnError.Invoke(memberName, area, usageSize, blockSize);
            }
            return isConsistent;
        }

    }
}
