using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Compiler.Classic;

/// <summary>
/// Creates, imports, locates and rewires F-blocks and the safety main call in caller OBs.
/// </summary>
public interface IFailsafeBlockManager
{
    /// <summary>
    /// Gets the location of F-blocks for safety program
    /// </summary>
    /// <param name="cpu">Failsafe CPU object</param>
    /// <returns>IFolder object for F-block location</returns>
    IFolder GetFolderForProgramBlocks(IUnspecificCpu cpu);

    /// <summary>
    /// Gets the location of F-blocks for safety program
    /// </summary>
    /// <param name="cpu">Failsafe CPU object</param>
    /// <returns>IFolder object for F-block location</returns>
    [SuppressMessage("ApiDesign", "RS0030: Symbols marked with ObsoleteAttribute must not be used")]
    [Obsolete("Use FOM!")]
    ICoreObject GetFolderForProgramBlocks(ICoreObject cpu);

    /// <summary>
    /// Gets folder for safety ressource of a cpu
    /// </summary>
    /// <param name="cpu">unspecific CPU object</param>
    /// <returns>Folder to store the safety resources in</returns>
    IFolder GetFolderForSafetyResources(IUnspecificCpu cpu);

    /// <summary>
    /// Gets the location of F-blocks for safety program
    /// </summary>
    /// <param name="cpu">Failsafe CPU object</param>
    /// <returns>IFolder object for F-block location</returns>
    IFolder GetFolderForCompilerBlocks(IUnspecificCpu cpu);

    /// <summary>
    /// Get (import)F-program block for safety program
    /// </summary>
    /// <param name="cpu">Failsafe CPU object</param>
    /// <param name="folder">Folder to import the block in</param>
    /// <param name="blockName">Name of the block</param>
    /// <param name="type">Type of the block</param>
    /// <param name="nr">Number of the block</param>
    /// <returns>block name for safety program(null if operation failed)</returns>
    IOfflineBlockBase GetOrImportBlock(IFCpu cpu, IFolder folder, string blockName, BlockClass type, int nr);

    /// <summary>
    /// Get (import)F-program block for safety program form type library
    /// </summary>
    IOfflineBlockBase GetOrImportBlock(IFCpu parent, IFolder folder, string blockName, BlockClass type, int nr,
        string versionGuid);

    /// <summary>
    /// Same inputs as the type library overload, but yields the image block.
    /// </summary>
    IOfflineBlockBase GetOrImportImageBlock(IFCpu parent, IFolder folder, string blockName, BlockClass type, int nr,
        string versionGuid);

    /// <summary>
    /// Creates a new default IDB
    /// </summary>
    /// <param name="folder">Folder to create the IDB in</param>
    /// <param name="fb">FB which the IDB uses for interface when it gets linked</param>
    /// <param name="number">number of the new block</param>
    /// <param name="name">name of the IDB to be created</param>
    /// <param name="headerName"> Header name of the block</param>
    /// <param name="familyName">catalog entry for block in project</param>
    /// <param name="author">author of the block</param>
    /// <returns> the new IDb</returns>
    IFDataBlock CreateIDB(IFolder folder, IFFunctionBlock fb, int number, string name, string headerName,
        string familyName, string author);

    /// <summary>
    /// Create a new code block of type FC,FB or OB
    /// </summary>
    /// <param name="folder">Folder to create the Block in</param>
    /// <param name="blkType">type of the block</param>
    /// <param name="number">number of the block</param>
    /// <param name="lang">Programming language of the block</param>
    /// <param name="name">name of the block (symbol name)</param>
    /// <param name="headerName">header name of the block</param>
    /// <param name="family">catalog entry for block in project</param>
    /// <param name="author">author of the block</param>
    /// <param name="knowHow">whether know how protection is set</param>
    /// <returns> the new code block </returns>
    IOfflineBlockBase CreateCodeBlock(IFolder folder, BlockClass blkType, int number,
        ProgrammingLanguage lang, string name, string headerName, string family, string author, bool knowHow);

    /// <summary>
    /// Create a default idb for an safety main block of a specific CPU
    /// </summary>
    /// <param name="parent">Cpu that is linked to the safetyrelated block paket</param>
    /// <param name="safetyMainIdb">Number of the instance data block</param>
    /// <param name="safetyMainBlk">Number of the code block</param>
    /// <returns></returns>
    IFInstanceDataBlock CreateDefaultSafetyMainIDB(IUnspecificCpu parent, int safetyMainIdb,
        IFCodeBlock safetyMainBlk);

    /// <summary>
    /// Creates a default safety main block for a specific CPU
    /// </summary>
    /// <param name="cpu">The target CPU</param>
    /// <param name="safetyMainNr">Number of the safety main</param>
    /// <param name="safetyMainType">Block type in which the safety main should be generated</param>
    /// <returns></returns>
    IFCodeBlock CreateDefaultSafetyMain(IUnspecificCpu cpu, int safetyMainNr, BlockClass safetyMainType);

    /// <summary>
    /// Creates default FailSave_OB for fail safe compilation(all other reasons but CPU local or safety related controller)
    /// </summary>
    /// <param name="cpu">The cpu to use for the failsafeOB block creation</param>
    /// <param name="callerNr">Block number for Caller OB</param>
    /// <returns>The created block</returns>
    IOfflineBlockBase CreateDefaultFailsafeOB(IFCpu cpu, int callerNr);

    /// <summary>
    /// creates a new fast local global db
    /// </summary>
    /// <param name="parent">proeject folder</param>
    IFDataBlock CreateFGlobDB(IFolder parent);
    /// <summary>
    /// The Write, Change and Remove methods edit the safety main call inside the caller OB. Each
    /// returns a bool, and the Change overloads differ by which of the code block and IDB are
    /// replaced.
    /// </summary>
    bool WriteSafetyMainCall2OB(IOfflineBlockBase callerBlk, IFCodeBlock safetyMainBlk,
        IFInstanceDataBlock safetyMainIdbBlk);

    /// <summary>
    /// Replaces only the code block and keeps the old IDB.
    /// </summary>
    bool ChangeSafetyMainCallInOB(IOfflineBlockBase callerBlk, IFCodeBlock safetyMainBlkOld,
        IFInstanceDataBlock safetyMainIdbOld, IFCodeBlock safetyMainBlkNew);

    /// <summary>
    /// Replaces the code block and the IDB together.
    /// </summary>
    bool ChangeSafetyMainCallInOB(IOfflineBlockBase callerBlk,
        IFCodeBlock safetyMainBlkOld, IFInstanceDataBlock safetyMainIdbOld,
        IFCodeBlock safetyMainBlkNew, IFInstanceDataBlock safetyMainIdbNew);

    /// <summary>
    /// Replaces only the IDB and keeps the code block.
    /// </summary>
    bool ChangeSafetyMainIDBInOB(IOfflineBlockBase callerBlk, IFCodeBlock safetyMainBlkOld,
        IFInstanceDataBlock safetyMainIdbOld, IFInstanceDataBlock safetyMainIdbNew);

    bool RemoveSafetyMainCallFromOB(IOfflineBlockBase callerBlk, IFCodeBlock safetyMainBlk,
        IFInstanceDataBlock safetyMainIdbBlk);

    /// <summary>
    /// Informs the manager that an F-CPU has been removed.
    /// </summary>
    void FCpuRemoved(IFCpu cpu);
    IFCodeBlock GetCopyOfBlock(IFCodeBlock source);
    /// <summary>
    /// correctFolder and blkInProject steer how an existing project block is mapped to the given
    /// name and number.
    /// </summary>
    IOfflineBlockBase GetRenamedBlockObject(IFolder folder, string name, int nr,
        bool correctFolder, IOfflineBlockBase blkInProject);
}
