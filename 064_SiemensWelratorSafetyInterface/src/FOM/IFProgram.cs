using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UserProjectManagement.BL;
using Siemens.Automation.UserProjectManagement.BL.Differences;
using Siemens.Welrator.Lang.BuildOrderManagement;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.Experts.Program;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.OfflineServices;
using Siemens.Welrator.Safety.Interface.Overview.Network;
using Siemens.Welrator.Safety.Interface.SafetyFilesService;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Represents an F-Program of an F-CPU. It groups all the failsafe logic of one F-CPU. Each F-CPU will have at most one failsafe program.
  /// </summary>
  [DigitalSignValidRange]
  public interface IFProgram : IFCompileStates, IHasFcpu
  {
    /// <summary>
    /// Gets the object representing the logic blocks in the Control Blocks folder
    /// </summary>
    /// <value>The Control Blocks.</value>
    [DigitalSignValidRange(ExclusiveMinimumVersion = 1_01_00)]
    [KeyClassified(ProtectionCategory.ObjectProperty)]
    IFProgramControlBlocks ControlBlocks { get; }

    /// <summary>
    /// Gets the object representing the user created logic blocks in the Frame Blocks folder
    /// </summary>
    [DigitalSignValidRange(ExclusiveMinimumVersion = 1_01_00)]
    [KeyClassified(ProtectionCategory.ObjectProperty)]
    IFProgramFrameLogicBlocks FrameLogicBlocks { get; }

    /// <summary>
    /// Gets the Runtimegroups.
    /// </summary>
    /// <value>The Runtimegroups.</value>
    IEnumerable<IFRuntimegroup> Runtimegroups { get; }

    /// <summary>
    /// Callers may upcast the elements of this collection.
    /// </summary>
    [UpcastCollection(Supported = true)]
    IEnumerable<IFBlock> UsedFBlocks { get;}

    /// <summary>
    /// Gets all FBlocks contained in the program structure
    /// </summary>
    IEnumerable<IFBlock> GetAllFBlocks();

    /// <summary>
    /// Extension blocks are listed separately from the ones that GetAllFBlocks returns.
    /// </summary>
    IEnumerable<IFBlockExtension> GetAllFExtensionBlocks();

    /// <summary>
    /// Marked as not for use by end users.
    /// </summary>
    [MisusePotential(Risk.NotUser)]
    IBlockNumbersFinder GetBlockNumbersFinder(IBlockService blockService);
    
    /// <summary>
    /// Finds a data member of the program.
    /// </summary>
    /// <param name="fullPath">Must be in the form "db.fdm.fdm" for all non-Elsa sources or in the form "db$variablename$fdm$fdm", where db must be the name of the failsafe data block, variablename may be e.g. "x0" for a peripheral address 0.0, and the final group of fdm are the names of the data members of the data block inbetween the variablename and the final fdm.</param>
    /// <param name="fDataMember">The fData member.</param>
    bool TryFindDataMember(string fullPath, out IFDataMember fDataMember);

    /// <summary>
    /// Test this before reading Password.
    /// </summary>
    bool HasPassword { get; }

    IPassword Password { get; set; }

    /// <summary>
    /// True only when every used F-block is up to date.
    /// </summary>
    bool UsedFBlocksAreUpToDate { get; }

    /// <summary>
    /// Kept apart from OverallSignature, which comes from IFCompileStates.
    /// </summary>
    [KeyClassified(ProtectionCategory.ObjectProperty)]
    uint OverallSystemSignature { get; set; }

    /// <summary>
    /// Indicates, whether the OverallSignature of the program is valid or not.
    /// </summary>
    /// <value>Whether the OverallSignature of the program is valid or not.</value>
    /// <remarks>
    /// Executing a build or check consistency operation from the menu will store the signature into the IFProgram 
    /// and make this property return true. Also, Compiling and verifying an entire system (no partial compilation and 
    /// check consistency) will cause this property to be true.
    /// </remarks>
    bool HasValidOverallSignature { get; }

    /// <summary>
    /// Gets a value indicating whether this instance has valid compilation info.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance has valid compilation info; otherwise, <c>false</c>.
    /// </value>
    bool HasCompilationInfo { get; }

    /// <summary>
    /// Only valid when HasCompilationInfo is true.
    /// </summary>
    IFailsafeCompilation CompilationInfo { get; }

    /// <summary>
    /// Gets a list of ids of the objects used during the last compilation operation.
    /// </summary>
    IEnumerable<ObjectId> UsedObjectsFromLastCompile { get; }

    /// <summary>
    /// Holds the used objects that relate to block numbers, stored alongside the full list.
    /// </summary>
    [MisusePotential(Risk.NotUser)]
    IEnumerable<ObjectId> UsedObjectsBlockNumberRelatedFromLastCompile { get; }

    /// <summary>
    /// Gets a list of the type-ids of the objects used during the last compilation operation.
    /// </summary>
    IEnumerable<TypeId> UsedTypesFromLastCompile { get; }

    /// <summary>
    /// Gets the used library GUIDs from last compile.
    /// </summary>
    Dictionary<Guid, HashSet<Guid>> UsedLibraryGuidsFromLastCompile { get; }

    /// <summary>
    /// Stores the used objects info.
    /// </summary>
    /// <param name="usedObjectIds">The used object ids.</param>
    /// <param name="usedTypeIds">The used type ids.</param>
    /// <param name="usedLibraryGuids">The used library GUIDs.</param>
    [MisusePotential(Risk.NotUser)]
    void StoreUsedObjectsInfo(IEnumerable<ObjectId> usedObjectIds, IEnumerable<ObjectId> usedObjectIdsBlockNumberRelated,
      IEnumerable<TypeId> usedTypeIds, Dictionary<Guid, HashSet<Guid>> usedLibraryGuids, IEnumerable<string> usedNvts);

    /// <summary>
    /// Stores the used objects info.
    /// </summary>
    /// <param name="collector">The used objects collector for this program and its signature.</param>
    [MisusePotential(Risk.NotUser)]
    void StoreUsedObjectsInfo(IUsedObjectsCollector collector);

    /// <summary>
    /// Gets the combined version numbers of all user failsafe blocks from the last compilation as string
    /// </summary>
    string VersionOfUsedObjectsFromLastCompile { get; }

    /// <summary>
    /// Gets a list of environment-specific ids of the object we user during the last compilation operation
    /// </summary>
    /// <remarks>
    /// This IFProgram needs to be constructed from an persistence environment with CheckConsistencyType.FunctionVersionCheck for this property to return valid values
    /// </remarks>
    /// <value>The detailed description of used function (blocks) as identified by unique-id, -block-number and -type-name.</value>
    IEnumerable<string> UsedFunctionVersionsFromLastCompile { get; }

    /// <summary>
    /// Gets the used NVTs of the failsafe program
    /// </summary>
    /// <value>
    /// The detailed description of used NVTs as identified by unique-id and -block-number
    /// </value>
    IEnumerable<string> UsedNvtsFromLastCompile { get; }

    /// <summary>
    /// Stores a list of environment-specific ids of the objects we user during the last compilation operation
    /// </summary>
    /// <param name="usedFunctionVersions">the environment specific ids</param>
    [MisusePotential(Risk.NotUser)]
    void StoreUsedFunctionVersions(IEnumerable<string> usedFunctionVersions);

    /// <summary>
    /// Gets or sets the Function Version Identification of the failsafe program
    /// </summary>
    /// <value>
    /// The Function Version Identification
    /// </value>
    [DigitalSignValidRange(Protection = Interface.FOM.KnowHowProtection.KnowHowProtectionTagType.ReadProtection)]
    uint FunctionVersionIdentification { get; set; }

    /// <summary>
    /// Gets the safety version as set after the last successful compilation.
    /// May be null if never compiled or the last compilation wasn't successful.
    /// </summary>
    /// <value>
    /// The safety version
    /// </value>
    Version SafetyVersion { get; }

    /// <summary>
    /// Creates the compilation info.
    /// </summary>
    /// <returns></returns>
    [Obsolete("Create a new FailsafeCompilation by means of FailsafeCompilationService.Create(); instead")]
    IFailsafeCompilation CreateCompilationInfo();

    /// <summary>
    /// Blocks the compiler generated, as opposed to blocks the user wrote.
    /// </summary>
    IEnumerable<IFBlock> GetCompilerGeneratedBlocks();

    /// <summary>
    /// Each tuple holds four fields: a string, an int, a short and a string.
    /// </summary>
    IEnumerable<Tuple<string, int, short, string>> GetFailsafeVersionElements();

    /// <summary>
    /// Takes tuples in the same form that GetFailsafeVersionElements returns.
    /// </summary>
    void SetFailsafeVersions(IEnumerable<Tuple<string, int, short, string>> failsafeVersions);

    /// <summary>
    /// Whether the program was taken over by a migration; the migration sets it once the blocks are in their folders.
    /// </summary>
    bool ComesFromMigration { get; set; }
  }
}
