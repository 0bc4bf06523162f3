using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
  /// <summary>
  /// internal-CB interface for LibraryContentService Services not exposed to external code.
  /// </summary>
  interface ILCSResourceManagerPrivate : ILCSResourceManagerInternal
  {
    ISysLibResourceManagerPrivate SysLibResourceManagerInternal { get; set; }

    IDictionary<Guid, InternalElementNode> VersionGuidCommonLibInfoInternalElementNodeHt { get; }

    IEnumerable<PlcInfoContainer> GetPlcInfos();

    /// <summary>
    /// Outer key is the PLC, inner key the name, value the type guid.
    /// </summary>
    IDictionary<string, IDictionary<string, Guid>> PlcNameHtTypeGuidHt(LibraryElementNamespace libNamespace);

    IDictionary<string, IDictionary<string, Guid>> PlcClassicNameHtTypeGuidHt(LibraryElementNamespace libNamespace);

    /// <summary>
    /// Names that map to more than one type guid, grouped per PLC.
    /// </summary>
    IDictionary<string, IDictionary<string, List<Guid>>> PlcDuplicateClassicNameHtTypeGuidHt(LibraryElementNamespace libNamespace);

    LcsResourceManager.TypeInfoContainer GetTypeInfo(string plc, Guid typeGuid);

    /// <summary>
    /// Retrieves <see cref="PlcInfoContainer"/> associated with <paramref name="plc"/>.
    /// </summary>
    /// <param name="plc">Versioned target plc name.</param>
    /// <returns><see cref="PlcInfoContainer"/></returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="plc"/> is null.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when <paramref name="plc"/> is invalid. I.e. PLC Info for given target plc doesn't exist.</exception>
    PlcInfoContainer GetPlcInfo(string plc);

    /// <summary>
    /// Tries find type guid by name and plc.
    /// </summary>
    /// <param name="typeName">Type name.</param>
    /// <param name="plc">Versioned PLC.</param>
    /// <param name="searchFailsafeFirst">If <c>true</c> search result will be preffered from fail-safe library.
    /// If <c>false</c>, will be preferred from standard library.</param>
    /// <returns><see cref="LcsResourceManager.TypeInfoContainer"/> if found; otherwise <c>null</c>.</returns>
    LcsResourceManager.TypeInfoContainer LookupTypeInfoByName(string typeName, string plc, bool searchFailsafeFirst);

    /// <summary>
    /// Retrieves type guid associated with <paramref name="blockType"/> and <paramref name="number"/>.
    /// </summary>
    /// <param name="blockType">Block type to search for.</param>
    /// <param name="number">Block number to search for.</param>
    /// <param name="controllerTarget">ControllerTarget to determine fail-safe or standard block number.</param>
    /// <returns>Returns the type id of the matching element.</returns>
    PlcLibElementTypeId GetTypeGuidByBlockTypeAndNumber(BlockClass blockType, int number, ICoreObject controllerTarget);

    /// <summary>
    /// Retrieves required version of eSystem of given <paramref name="versionId"/>, that supports pointed library and its version.
    /// </summary>
    /// <param name="versionId">Library element version guid.</param>
    Version RequiredESVersion(PlcLibElementVersionId versionId);

    /// <summary>
    /// Process the Instruction_Set ( -> add to Library) - CB legacy private
    /// </summary>
    void Read_Instruction_Set(XmlReader reader);

    /// <summary>
    /// Process the Instruction_Set ( -> add to Library) - CB legacy private
    /// </summary>
    void Read_Instruction_Set(XmlReader reader, string palette);

    /// <summary>
    /// Indicates result of the version-change checks of the dependencies of the elements.
    /// </summary>
    /// <returns>returns the version number of the first found change. Or an empty string if all relevant versions are unchanged</returns>
    string CheckDependantElementsForNewElementVersions();

    /// <summary>
    /// Removes classic names that are not unique from the given map, changing it in place.
    /// </summary>
    void ClearNotUniqueClassicNames(IDictionary<string, IDictionary<string, Guid>> plcClassicNameHtTypeGuidHt);

    void WriteLibrarySummary(XmlWriter writer, Dictionary<Guid, Guid> libGuidGenGuidHt, List<string> metaListInSysLib);
    void WriteOptimizedContent(XmlTextWriter writer);

    /// <summary>
    /// Lookup is limited to the given PLC and library namespace.
    /// </summary>
    Guid GetTypeGuidByName(string searchName, string plc, LibraryElementNamespace libNamespace);
  }
}
