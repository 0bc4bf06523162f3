using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  [System.FlagsAttribute]
  public enum ConsistencyCheckResult : long
  {
    None                      = 0,
    /// <summary>
    /// Flags combine, so a result may carry several reasons at once; the comments rank them from
    /// Prio1, the most build-relevant, down to Prio4, which needs no build.
    /// </summary>
    ExternalStructureModified = 0x00000001, //Prio1: external variables have been modified --> compile this block and all calling blocks.
    LocalStructureModified    = 0x00000002, //Prio1: local variables have been modified
    BlockNameModified         = 0x00000008, //Prio2: block name has been modified
    BlockNumberModified       = 0x00000010, //Prio2: block number has been modified
    TargetTagTimeStamps       = 0x00000020, //Prio3: tag timestamp changed
    CompileStatus             = 0x00000040, //Prio4: compile status, no relevance
    LibraryTimestamp          = 0x00000080, //Prio4: Library timestamp, no relevance
    CodePageInformation       = 0x00000100, //Prio4: Codepage, e.g. "@cd1250@cd0@", no relevance
    /// <summary>
    /// Each value is a distinct bit, so the values must stay powers of two for flag tests to work;
    /// note that 0x00000004 is not used.
    /// </summary>
    BlocksOffsetDatabaseTimestamp = 0x00000200,
    ObEvents                  = 0x00000400, //Prio4: Persistent OB event modifications, no relevance
    KHPIsEmpty                = 0x00000800,
    KHPOutOfDate              = 0x00001000,
    MemoryResetWithExtensionMemory = 0x00002000,
    BlockHeaderAttributes     = 0x00004000,
    TagErrorExpandoAttribute  = 0x00008000,
    ControllerTargetChanged   = 0x00010000,
    /// <summary>
    /// Highest bit in use; a new flag needs the next free power of two, 0x00040000.
    /// </summary>
    NotMakeRelevant           = 0x00020000,
    // Members the PLC languages name that this copy lacked (the next free bits).
    NotAnalyzed = 262144,
    CoreMemoryExceeded = 524288,
    OtherMakeClient = 1048576,
    CodeState = 2097152,
    PrepareMemoryReset = 4194304,
    InterfaceState = 8388608,
    SysLibModified = 16777216,
    CodePage = 33554432,
    TimeStamps = 67108864,
    InvalidPassword = 134217728,
    OBCorrupted = 268435456,
    IncorrectAttributes = 536870912,
    TagErrorReason = 1073741824,
    TargetVersion = 2147483648,
  }

  /// <summary>
  /// MakeService interface.
  /// </summary>
  public interface IMakeService : IDisposable
  {
    #region complete service

    /// <summary>
    /// Make complete user project.
    /// </summary>
    /// <param name="controllerTarget">Controller target.</param>
    void Initialize(ICoreObject controllerTarget);

    /// <summary>
    /// Restricts the make scope to the given items of the controller.
    /// </summary>
    void Initialize(ICoreObject controllerTarget, IList<ICoreObject> items);

    /// <summary>
    /// Same as above; the flag marks a scope that comes from a library upload.
    /// </summary>
    void Initialize(ICoreObject controllerTarget, IList<ICoreObject> items, bool isLibraryUpload);

    void Reinitialize(ICoreObject controllerTarget);

    /// <summary>
    /// Objects that share an address, found while the service was initialized.
    /// </summary>
    IList<ICoreObject> GetDuplicates();

    IList<IMakeServiceItem> GetBlocksToCompile(IList<ICoreObject> scopeObjects, bool prepareMemoryReset);

    IList<IMakeServiceItem> GetBlocksFromSelection(IList<ICoreObject> scopeObjects, bool prepareMemoryReset);

    /// <summary>
    /// Like GetBlocksFromSelection, but returned in compile order.
    /// </summary>
    IList<IMakeServiceItem> GetBlocksSortedFromSelection(IList<ICoreObject> scopeObjects, bool prepareMemoryReset);

    IList<IMakeServiceItem> GetAllBlocksForRebuild(ICoreObject controllerTarget, bool doCompile, bool prepareMemoryReset);

    IList<IMakeServiceItem> GetCodeBlocksForCalleeListCheck(ICoreObject controllerTarget, IList<ICoreObject> scopeObjects);

    /// <summary>
    /// Orders the given objects so that dependencies come before the blocks that use them.
    /// </summary>
    IList<ICoreObject> SortBlocksToCompile(IList<ICoreObject> scopeObjects);

    /// <summary>
    /// Gets the blocks with a given block class and number
    /// </summary>
    /// <param name="addressType"> the address type <see cref="BlockClass"> </see> </param>
    /// <param name="addressNumber"> block number </param>
    /// <returns></returns>
    ICoreObject[] GetBlocksByAddress(BlockClass addressType, ushort addressNumber);

    /// <summary>
    /// Gets the compiled blocks counter
    /// </summary>
    /// <returns>A make service counter.</returns>
    MakeServiceCounter GetMakeServiceCounter();

    #endregion
  }
}
