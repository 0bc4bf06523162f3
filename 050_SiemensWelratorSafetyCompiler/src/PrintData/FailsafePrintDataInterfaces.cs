/*
 * Public contracts for failsafe print data: a factory builds an engine from a controller target,
 * and the engine exposes general data, runtime groups, parameters, the global DB, the block table,
 * last-compile versions and two matrices. Libraries hold elements and elements hold parts, and
 * each level grows by an Add method taking an ICoreObject.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.PrintData {
  /// <summary>
  /// Write-only: entries go in as five strings and nothing reads them back through this interface;
  /// IFailsafePrintDataEngine.GetCpuComMatrix returns the CpuComMatrix class, not this interface.
  /// </summary>
  public interface ICpuComMatrix {
    void AddComData(string typeKey, string primaryKey, string secondaryKey, string parameterName, string parameterValue);
  }

  public interface IDataAccessDataset {
    string SymbolicName { get; }
    string AbsolutName { get; }
    IFRuntimegroup Runtimegroup { get; }
    int Network { get; }
    IFBlock FBlock { get; }
    bool HasFBlock { get; }
  }

  /// <summary>
  /// DataAccesses is typed as a mutable List rather than a read-only view; the engine's
  /// StandardDataAccessMatrix has this type.
  /// </summary>
  public interface IDataAccessMatrix {
    void AddDataAccess(IDataAccessDataset dataAccessDataset);
    List<IDataAccessDataset> DataAccesses { get; }
  }

  /// <summary>
  /// IFailsafePrintDataLibrary.AddElement returns the element it adds, and AddPart returns the new
  /// part, so a caller can use it without searching Parts.
  /// </summary>
  public interface IFailsafeLibraryElement {
    string ElementName { get; }
    string UsedVersion { get; }
    List<IFailsafeLibraryPart> Parts { get; }
    IFailsafeLibraryPart AddPart(ICoreObject core);
  }

  public interface IFailsafeLibraryPart {
    string Name { get; }
    string Checksum { get; }
    string InitialValueChecksum { get; }
  }

  /// <summary>
  /// Drivers appear per runtime group in UsedDrivers; log address and monitoring time arrive as
  /// strings, not numbers.
  /// </summary>
  public interface IFailsafePrintDataDriver {
    string LogAddress { get; }
    string MonitoringTime { get; }
    bool ChannelPassivation { get; }
  }

  /// <summary>
  /// Init returns a bool and takes a controller target, the same kind of input that the factory's
  /// CreatePrintDataEngine takes.
  /// </summary>
  public interface IFailsafePrintDataEngine {
    bool Init(ICoreObject controllerTarget);
    IFailsafePrintDataGeneral GeneralData { get; }
    List<IFailsafePrintDataRuntimegroup> Runtimegroups { get; }
    List<IFailsafePrintDataParameter> PrintParameter { get; }
    IFailsafePrintParamGlobDB GlobDB { get; }
    string Step7VersionOfLastCompile { get; }
    string SafetyVersionOfLastCompile { get; }
    string SafetySystemVersionOfLastCompile { get; }
    short GetSafetyVersionTypeOfLastCompile();
    IFailsafeBlockTable BlockTable { get; }
    CpuComMatrix GetCpuComMatrix();
    Dictionary<IFBlockExtension, List<int>> BlockRtgMap { get; }
    IDataAccessMatrix StandardDataAccessMatrix { get; }
  }

  /// <summary>
  /// Both this factory and IFailsafePrintDataGeneral.GetUsedPrintDataLibraries yield library lists
  /// from a block table; only the factory method also takes the general data.
  /// </summary>
  public interface IFailsafePrintDataFactory {
    IFailsafePrintDataEngine CreatePrintDataEngine(ICoreObject controllerTarget);
    List<IFailsafePrintDataLibrary> CreatePrintDataLibraries(IFailsafePrintDataGeneral failsafePrintDataGeneral, IFailsafeBlockTable blockTable);
  }

  public interface IFailsafePrintDataGeneral {
    List<IFailsafePrintDataLibrary> GetUsedPrintDataLibraries(IFailsafeBlockTable failsafeBlockTable);
    uint SignatureFromLastCompile { get; }
    uint SignatureOverAllBlocksInBlockFolder { get; }
    uint PlainFunctionalOverallSignature { get; }
    uint PlainFunctionalSoftwareSignature { get; }
    uint PlainFunctionalHardwareSignature { get; }
    uint CommunicationAddressSignature { get; }
    DateTime TimestampLastCompile { get; }
    FailsafeConsistencyState ProgramConsistencyState { get; }
    bool IsProgramConsistent { get; }
    FailsafeProgramProtectionState FailsafeProgramProtectionState { get; }
    Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration.UmacMode UmacMode { get; }
    IEnumerable<string> FailsafeHostingSoftwareUnits { get; }
    string UsedCompileWorkflowAddIn { get; }
  }

  public interface IFailsafePrintDataLibrary {
    Guid Guid { get; }
    List<IFailsafeLibraryElement> UsedLibElements { get; }
    IFailsafeLibraryElement AddElement(ICoreObject element);
  }

  /// <summary>
  /// TypeKey takes one of the three FailsafePrintParameterTypeKey values; parameter name, value and
  /// runtime group are MultiLanguageString, while the called block, network and callee names are
  /// plain strings.
  /// </summary>
  public interface IFailsafePrintDataParameter {
    FailsafePrintParameterTypeKey TypeKey { get; }
    string NameOfCalledBlock { get; }
    string UsedInBlockNetworkName { get; }
    string CalleeName { get; }
    IOfflineBlockBase UsedInBlock { get; }
    int UsedInBlockNetwork { get; }
    MultiLanguageString UsedInRuntimegroup { get; }
    IOfflineBlockBase CalledBlock { get; }
    MultiLanguageString ParameterName { get; }
    MultiLanguageString ParameterValue { get; }
    string CalleeInstruction { get; }
  }

  public interface IFailsafePrintDataRuntimegroup {
    string Name { get; }
    List<IFailsafePrintDataDriver> UsedDrivers { get; }
    List<IFailsafePrintDataStandardTag> StandardTags { get; }
  }

  public interface IFailsafePrintDataStandardTag {
    IIdent Ident { get; }
  }

  /// <summary>
  /// GetParamInfo returns a bool and gives absolutName as an out value, so a caller checks the
  /// result before using the name.
  /// </summary>
  public interface IFailsafePrintParamGlobDB {
    IFailsafeBlockListElement Block { get; }
    bool GetParamInfo(string symbolicName, out string absolutName);
  }
}
