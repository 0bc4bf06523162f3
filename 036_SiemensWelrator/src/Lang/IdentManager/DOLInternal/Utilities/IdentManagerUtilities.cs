using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    public static class IdentManagerUtilities
    {
        /// <summary>
        /// Returns false for null; otherwise checks whether the object type derives from the block
        /// interface base type.
        /// </summary>
        public static bool IsBlock(this ICoreObject co)
        {
            if (co == null)
                return false;

            return co.GetObjectType().IsTypeOf(BlockInterfaceBaseData.FullName);
        }

        /// <summary>
        /// Throws on null. Returns null when the resolved manager is not an IIdentManager.
        /// </summary>
        public static IIdentManager GetIdentManagerFor(this ICoreObject block)
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));

            return DOLExternal.Utilities.IdentManagerUtilities.GetIdentManager(block) as IIdentManager;
        }

        /// <summary>
        /// Object types checked by CanHostIdentManager; a core object qualifies when it is of one
        /// of these types.
        /// </summary>
        private static readonly Type[] OFTypesThatHaveImplemented_IdentManagerData = new[]
        {
            typeof(CodeBlockData),
            typeof(DataBlockData),
            typeof(UserTypeData),
            typeof(SystemDatatypeData),
            typeof(FunctionBlockTemplateData),
            typeof(VarTableData),
            typeof(SupervisionContainerData),
            typeof(BlockInstSupervisionContainerData),
            typeof(UDTTypeSupervisionContainerData),
            typeof(UDTInstSupervisionContainerData),
        };

        /// <summary>
        /// Returns <c>true</c>, if the coreObject can host an IdentManager,
        /// <c>false</c> otherwise.
        /// </summary>
        /// <param name="coreObject">the core object which should host an IdentManager</param>
        /// <param name="checkValidObject">if true, then it is checked, whether the the coreObject is in a valid state (that is, deleted or deleting objects return <c>false</c>)</param>
        /// <returns><c>true</c> if the Supervision Container can host IdentManager, <c>false</c> otherwise</returns>
        public static bool CanHostIdentManager(ICoreObject coreObject, bool checkValidObject = false)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            // TRef, deleted and deleting objects are rejected only when the caller asks for this
            // check.
            if (checkValidObject)
            {
                if (coreObject.IsTRef || coreObject.IsDeleted || coreObject.IsDeleting)
                    return false;
            }

            var canHostIdentManager = OFTypesThatHaveImplemented_IdentManagerData.Any(coreObject.IsTypeOf);
            // Supervision containers belong to the list but are excluded when their parent FB is
            // written in BRIVOBEX_U.
            if (IsSupervisionContainerNotHostingIdentManager(coreObject))
            {
                return false;
            }
            return canHostIdentManager;
        }

        /// <summary>
        /// Determines whether [is supervision container not hosting identmanager] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        private static bool IsSupervisionContainerNotHostingIdentManager(ICoreObject coreObject)
        {
            bool isSupervisionContainerNotHostingIdentManager = false;
            // Returns false when there is no parent supervision FB.
            if (coreObject.IsTypeOf(SupervisionContainerData.FullName))
            {
                ICoreObject fbBlock = coreObject.GetLinkedObject(SupervisionContainerData.ParentSupervisionFB);
                if (fbBlock != null)
                {
                    ProgrammingLanguage blkLanguage = fbBlock.GetAttributeSet<IGeneralBlockSourceData>().BlockLanguage;

                    if (blkLanguage == ProgrammingLanguage.BRIVOBEX_U)
                    {
                        isSupervisionContainerNotHostingIdentManager = true;
                    }
                }
            }
            return isSupervisionContainerNotHostingIdentManager;
        }

        /// <summary>
        /// Returns null for blocks that are not data blocks, for unlisted data block types, and for
        /// classic types with only symbolic access. Returns 0 when the core object is missing,
        /// deleted or a TRef, or when the instance source or its layout is missing.
        /// </summary>
        public static int? GetBitsizeSingleRealm(this IBlock block)
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));

            if (!(block is IDataBlock dataBlock))
                return null;

            // The block's own core object is read because the object may already be deleted.
            ICoreObject coDataBlock = dataBlock.CoreObject; // Do not use dbPrepare.CoreObject here here because the object may already be deleted!
            if (coDataBlock == null || coDataBlock.IsDeleted || coDataBlock.IsTRef)
                return 0;

            bool onlySymbolicAccess = dataBlock.OnlySymbolicAccess;
            switch (dataBlock.DatablockType.Type)
            {
                case Lang.BlockHandling.DOLExternal.DatablockType.BlkIecFbInstanceDB:
                case Lang.BlockHandling.DOLExternal.DatablockType.EnterpriseSupervisionContainer:
                    {
                        IIECPLObject ieSource = dataBlock.SourceObject;

                        // Instance data blocks as the source give 0 and are not measured.
                        if (ieSource == null || ieSource.Kind == Lang.Blocks.DOLExternal.BlockKind.Instance_Datablock)
                            return 0;
                        IDatatypeLayout dtLo = ieSource.BlockInterface.BlockMemoryLayout.Datatype;

                        if (dtLo == null)
                            return 0;
                        // To achieve the bit size of the DB that have struct defined use the Datatype layout
                        return dtLo.GetSize(onlySymbolicAccess ? Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind.OptimizedAccess : Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind.StandardAccess).PaddedBitSize;
                    }

                case Lang.BlockHandling.DOLExternal.DatablockType.BlkClassic:
                case Lang.BlockHandling.DOLExternal.DatablockType.BlkScSlClassic:
                case Lang.BlockHandling.DOLExternal.DatablockType.BlkScSlClassicGD:
                case Lang.BlockHandling.DOLExternal.DatablockType.SupervisionContainer:
                    {
                        if (!onlySymbolicAccess)
                        {
                            IBlockLayout bl = dataBlock.BlockInterface.BlockMemoryLayout.Block;
                            if (bl != null)
                                return bl.ClassicAreaSize;
                        }
                        break;
                    }
            }
            return null;
        }
    }
}
