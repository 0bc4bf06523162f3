using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.DataOpenness.Version;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.PlcObjects;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Plus.OB;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Streams;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Utilities.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTemplateSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlcBlockCompileService;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.OmsPlus.Import.Definition;
using Siemens.Welrator.PlcLanguages.BlockLogic.Topology;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Make
{
    /// <summary>
    /// Supports the compilation of SIMATIC Plus and SIMATIC Classic blocks by exposing additional functionality to the public
    /// </summary>
    public interface IBlockCompileSupport : IBlockCompileSupportCompile, IBlockCompileSupportGeneralMake,
        IBlockCompileSupportProtectedCompiler, IBlockCompileSupportLibraryType, IBlockCompileSupportPostCompile, IBlockGeneralSupport
    {
        #region Calleelist
        /// <summary>
        /// Determines a free blocknumber for the given block, starting with the given hint
        /// </summary>
        /// <param name="block">The block, for which a number is required</param>
        /// <param name="startingWithNumber">The number to start the search</param>
        /// <returns>The blocknumber</returns>
        int DetermineFreeNumber(IIECPLObject block, int startingWithNumber);
        #endregion
    }

    #region IBaseCompileSupport
    /// <summary>
    /// Supports the compilation of SIMATIC Plus and SIMATIC Classic blocks
    /// </summary>
    public interface IBlockCompileSupportCompile
    {
        /// <summary>
        /// Compiles the given IEC-PL10 compliant Block.
        /// If the source code contains calls to other blocks, then the internal dependency tree is updated.
        /// </summary>
        /// <param name="block">Block to be compiled.</param>
        /// <param name="updateDependencies">Whether dependencies of the block which is compiled should be updated.</param>
        ///<returns>true if the block was compiled successfully.</returns>
        bool CompileBlock(IBlock block, bool updateDependencies);

        /// <summary>
        /// Compiles the given IEC-PL10 compliant Block for the build process.
        /// </summary>
        /// <param name="block">Block to be compiled.</param>
        /// <param name="updateDependencies">Whether dependencies of the block which is compiled should be updated.</param>
        /// <returns>true if the block was compiled successfully.</returns>
        bool CompileMakeBlock(IBlock block, bool updateDependencies);

        /// <summary>
        /// Compiles the given IUserDataType
        /// </summary>
        /// <param name="udt">udt to compile</param>
        MakeState CompileUDT(IUserDataType udt, IMakeContext makeContext);
    }
    #endregion

    #region General interfaces
    /// <summary>
    /// Supports the compilation of SIMATIC Plus and SIMATIC Classic blocks
    /// </summary>
    public interface IBlockCompileSupportGeneralMake
    {   
        #region Make
        /// <summary>
        /// Checks if its possible to compile, not even if the priority class exist
        /// </summary>
        /// <param name="plc">The PLCInfo from which the data is taken</param>
        /// <returns>True if everything is OK else False</returns>
        MakeState CanCompile(VELVOTROInfo plc, IMakeLogging log);

        /// <summary>
        /// This makes no sense and should not be used since a second MakeBlock workflow is needed and started to compile blocks.
        /// Therefore, the IBlockCompileSupport interface must be passed as a parameter to IMakeContext at the start of the Make Block workflow.
        /// </summary>
        bool DoMakeCompileBeforeDownload { get; set; }

        /// <summary>
        /// Creates an IECPLFeedbackContext 
        /// </summary>
        /// <returns>The context</returns>
        IIecplFeedbackContext CreateIIecplFeedbackContext(IMakeLogging logger = null);

        /// <summary>
        /// Suspends notifications for the given PLCInfo
        /// This means that there will be no external notifications for cleared downloadstate
        /// </summary>
        /// <param name="plc">The PLCInfo for which the notifications should be suspended</param>
        void SuspendNotificationsForTarget(VELVOTROInfo plc);

        /// <summary>
        /// Causes notifications for the given PLCInfo, that have been suspended by calling SuspendsNotificationsForTarget to be sent
        /// or to be discarded.
        /// </summary>
        /// <param name="plc">The PLCInfo for which the notifications should be treated.</param>
        /// <param name="sendNotifications">Indicates if the suspended notifications should be send or discarded.</param>
        void ResumeNotificationsFor(VELVOTROInfo plc, bool sendNotifications);

        /// <summary>
        /// Determines whether the given block needs to be recompiled due to binding constrains
        /// Only used during MakePlcSw Process
        /// </summary>
        /// <param name="plusCodeBlock">The PLus code block to check</param>
        /// <returns>True when compiling is needed due to binding constrains</returns>
        bool NeedCompileDueToBinding(IPlusCodeBlock plusCodeBlock);

        /// <summary>
        /// Tries to regenerate deleted user data blocks to allow any potential compilation of code blocks.
        /// Only used during MakePlcSw Process
        /// </summary>
        /// <param name="codeBlock">The code block for which the necessary user data blocks need to be recreated because they have been deleted.</param>
        /// <returns>The number of user data blocks, which have been regenerated by the compiler.</returns>
        (int, List<BlockLogicError>) RecreateReferencedButDeletedUserDB(ICodeBlock codeBlock);

        /// <summary>
        /// Determines whether the given user data block dataBlock can be recreated in the given blockLogic step. 
        /// </summary>
        /// <param name="dataBlock">The udb to check</param>
        /// <param name="codeBlock">The code block that references the udb to check</param>
        /// <returns>TRUE when the given user data block dataBlock is recreatable and in the given block logic step. </returns>
        bool IsDbRecreatable(IDataBlock dataBlock, ICodeBlock codeBlock);

        /// <summary>
        /// Updates the instance data blocks referenced through the given ident manager.
        /// </summary>
        void UpdateReferencedIDBs(IIdentManager im);

        /// <summary>
        /// Updates the software checksum of the global configuration with the IDB checksums of
        /// the compiled IDBs
        /// </summary>
        /// <param name="makeMode">The mode of the make process</param>
        void UpdateGlobalSWChecksum(IMakeMode makeMode);

        #endregion
    }

    /// <summary>
    /// Supports the compilation of SIMATIC Plus and SIMATIC Classic blocks
    /// </summary>
    public interface IBlockCompileSupportLibraryType
    {
        /// <summary>
        /// Checks the call of the given block against the called libary type 
        /// </summary>
        /// <param name="block">The block to handel</param>
        bool CheckLibraryTypeForUserBlockCalls(IIECPLObject block, IMakeContext makeContext);

        /// <summary>
        /// Checks each library usage of the given block and recreates it, if the Filepath has been changed.
        /// Only used during MakePlcSw Process.
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        MakeState RecreateDependenciesForLibraryTypeInstances(ICoreObject block, IMakeContext makeContext);

    }

    /// <summary>
    /// Supports the compilation of SIMATIC Plus and SIMATIC Classic blocks
    /// </summary>
    public interface IBlockCompileSupportPostCompile
    {
        /// <summary>
        /// Checks consistency of all obs including missing and not required obs
        /// </summary>
        /// <param name="makeContext"></param>
        /// <param name="obInstances"></param>
        MakeState CheckObConsistency(IMakeContext makeContext, IEnumerable<ICodeBlock> obInstances);
 
        /// <summary>
        /// Checks the blocks Consistency
        /// </summary>
        /// <param name="block">Check against this block</param>
        /// <param name="log">to this MakeLoggings</param>
        /// <returns>True if the block is consistent and could be compiled else False</returns>
        bool CheckConsistencyOnCompile(IIECPLObject block, IMakeLogging log);

    }

    /// <summary>
    /// Supports the compilation of SIMATIC Plus and SIMATIC Classic blocks by exposing additional functionality to the public
    /// </summary>
    public interface IBlockCompileSupportProtectedCompiler
    {
        /// <summary>
        /// Creates a CalleeListPatcher for the given IIECPLObject
        /// </summary>
        /// <param name="block">The IIECPLobject from which the CalleeListPatcher should be created</param>
        /// <returns>The CalleeListPatcher</returns>
        Compiler.Service.ICalleeListPatcher CreateCalleeListPatcher(IBlock block);

        /// <summary>
        /// Patches the block name to the immediate Long data table.
        /// </summary>
        /// <param name="plusCodeBlock">The block containing the information.</param>
        void PatchBlockNameToImmediateLongTable(IPlusCodeBlock plusCodeBlock);

        /// <summary>
        /// Adapts the block name in all debug info of the given block, if the block number has changed
        /// </summary>
        /// <param name="block">The block in which to adapt the debug info</param>
        void AdaptDebugInfo(ICodeBlock block, IDictionary<IIECPLObject, int> changedNumbers);

        /// <summary>
        /// Converts a given UID and IIdent into a IECPL error
        /// </summary>
        /// <param name="uid">The UID of the IIdent</param>
        /// <param name="ident">The erroneous IIdent</param>
        /// <param name="state">The state of the erroneous IIdent</param>
        /// <returns>The error message</returns>
        PlcLanguages.PLInterface.ErrorInfo GetErrorInfoFromUnitIdentState(int uid, IIdent ident, IdentStates state);

        /// <summary>
        /// Gets the current family key for the given block from the IdentState
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        byte[] GetFamilyKey(IPlusCodeBlock block);

        /// <summary>
        /// Recodes the given Plusblock complies to the recoding rules
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        bool Recode(IPlusCodeBlock block);

        /// <summary>
        /// Checks if the Familykey for the call on the given block is the same as from its callers
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        bool CheckCalleeList(IPlusCodeBlock block);

        /// <summary>
        /// Patches the block name in immediate long table to the cdb for classic code blocks after some change of the block in cdbs
        /// </summary>
        /// <param name="codeBlock"></param>
        /// <returns></returns>
        bool PatchClassicKHPBlockIfNeeded(IBlock codeBlock);
    }

    /// <summary>
    /// Supports the import and export of SIMATIC Plus and SIMATIC Classic blocks
    /// </summary>
    public interface IBlockGeneralSupport
    {
        /// <summary>
        /// Creates debug info for the given block
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        IDebugBlockInformation CreateDebugInfo(ICodeBlock block);

        /// <summary>
        /// If the Block Logic has to be newly created and at Make time the block had no Logic before, then Instance supervisions must be created additionally.
        /// This Method creates Instance supervisions if necessary.
        /// </summary>
        /// <param name="dataBlock"></param>
        void CreateInstanceSupervisionsIfNecessary(IDataBlock dataBlock);

        /// <summary>
        /// Checks the familykey of the given block and its destinations if binding is possible or the family names are equal
        /// </summary>
        /// <param name="block">The block to check</param>
        /// <returns>True if it will work</returns>
        bool CheckBindingCapability(IBlock block);

        /// <summary>
        /// Checks the existense of all blocks for the copy protection
        /// </summary>
        /// <param name="block">The block to check</param>
        /// <returns>True if its possible</returns>
        bool CheckCopyProtection(IBlock block);

        /// <summary>
        /// Exports the binary of the given block
        /// </summary>
        /// <param name="block"></param>
        void ExportBinary(IBlock block);

        /// <summary>
        /// Indicates whether the current code block can be compiled with KHP
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        bool CanActivateKhpOnClassicCodeBlock(ICodeBlock block);
    }
    #endregion
}
