using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOL.OB;
using Siemens.Welrator.Lang.DiagBuffer.DOLExternal.OB;
using Siemens.Welrator.Lang.IO.DOLInternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.GlobalChecksum;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.Blocks.DOL.Services
{
    /// <summary>
    /// Draft implementation of Data Layer in the Business Logic Layer for blocks
    /// </summary>
    sealed class BlockUtilitiesDlc : DlcBase,
		IUploadSupport, IDoTargetDependentAdaptation, IBlockCompileSupportForward, IBlockCompileSupportLibraryType, IOBExportImportFactory, IParallelMakeLibraryTypeSupport
    {
        /// <summary>
        /// Executes special treatments of block if the MDS is transferred to a target Hardware version without 
        /// full compatibility with the source system.
        /// Some blockproperties can be lost, so replacements are needed to reestablish a valid block interface.
        /// Only internal use! 
        /// This is an INTERNAL DRAFT implementation.
        /// </summary>
        /// <param name="blockForAdaptation">Iecpl block to adapt for the new situation.</param>
        /// <param name="cpuKeysIdentical">if TRUE, the compatibility structures of the cpus are identical.</param>
        void IDoTargetDependentAdaptation.DoTargetDependentAdaptation(ICoreObject blockForAdaptation, bool cpuKeysIdentical)
        {
            // Every member of this class forwards to a shared helper and keeps no state of its
            // own.
            BlockUtil.DoTargetDependentAdaptation(blockForAdaptation, cpuKeysIdentical);
        }

        /// <summary>
        /// Resets the offsets of the block interface for the given block type.
        /// </summary>
        /// <param name="sourceTargetVersionInfo"></param>
        /// <param name="plc2">Source or target plc object depending on the call. </param>
        /// <param name="blockType">DataType of the block.</param>
        void IDoTargetDependentAdaptation.ResetBlockInterfaceOffsets(VelvoTroVersionInfo sourceTargetVersionInfo, ICoreObject plc2, BlockClass blockType)
        {
            BlockUtil.ResetBlockInterfaceOffsets(sourceTargetVersionInfo, plc2, blockType);
        }


        /// <summary>
        /// This method finds out if two PLCs are compatible - e.g. during upload or download - with regards to block compilation. It will test further on
        /// than just comparing the OpnsCpuFamilyKey.
        /// </summary>
        /// <param name="plc1">first plc to be compared with second</param>
        /// <param name="plc2">second plc to be compared with first</param>
        /// <returns>true if the plcs will behave the same with regards to block compilation</returns>
        bool IUploadSupport.CompareOmsCpuFamilyKeys(ICoreObject plc1, ICoreObject plc2)
        {
            return BlockUtil.CompareOmsCpuFamilyKeys(plc1, plc2);
        }

        bool IBlockCompileSupportLibraryType.CheckLibraryTypeForUserBlockCalls(IIECPLObject block, IMakeContext makeContext)
        {
           // A null block is passed on as a null core object; the helper decides how that is
           // handled.
           return LibraryTypeHelperFacade.Instance.CheckForUserBlockCalls(block?.CoreObject, makeContext);
        }

        DependencyCheckResult IParallelMakeLibraryTypeSupport.CheckLibraryTypeForUserBlockCalls(IIECPLObject block)
        {
            return LibraryTypeHelperFacade.Instance.CheckForUserBlockCalls(block?.CoreObject);
        }
        MakeState IBlockCompileSupportLibraryType.RecreateDependenciesForLibraryTypeInstances(ICoreObject block, IMakeContext makeContext)
        {
            return LibraryTypeHelperFacade.Instance.RecreateDependenciesForLibraryTypeInstances(block, makeContext);
        }

        bool IBlockCompileSupportForward.NeedCompileDueToBinding(IPlusCodeBlock plusCodeBlock)
        {
            return ManageCopyProtectionBase.Check4Compile(plusCodeBlock);
        }

        void IBlockCompileSupportForward.UpdateGlobalSWChecksum(IMakeMode makeMode)
        {
            GlobalSWChecksumHelper.UpdateGlobalSWChecksum(makeMode);
        }

        bool IBlockCompileSupportForward.IsIoSystemCarrierDataAssigned(IPlusCodeBlock ob)
        {
            // Only whether carrier data is assigned matters here, so the three out values are
            // discarded.
            return HwcnUtilities.GetIoSystemCarrierData(ob, out _, out _, out _, OBEventUtilities.GetPipList(ob));
        }

        IOBExportImport IOBExportImportFactory.CreateOBExportImport()
        {
            // Each call returns a new manager bound to the current working context.
            return new OBInfoManager(WorkingContext);
        }
    }
}
