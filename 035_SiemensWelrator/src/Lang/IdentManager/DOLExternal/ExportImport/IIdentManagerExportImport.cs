using System;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport
{
    /// <summary>
    /// Interface for a service that exports/imports idents from/to xml.
    /// </summary>
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse()]
    public interface IIdentManagerExportImport
    {
        /// <summary>
        /// Gets the xml fragment of an ident.
        /// </summary>
        /// <param name="writer">The output xml writer.</param>
        /// <param name="refId">The reference id of the ident.</param>
        /// <param name="compileUnitId">The uid of the compile unit where the ident is stored or 0 if the ident is stored at interface level.</param>
        /// <param name="uId">The uid of the reference.</param>
        /// <param name="flags">Settings for the import process.</param>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "CreateXmlforSingleProgramObjectReference_WithXRefLocation", UseCaseDescription = "As a client I want to create xml for a single reference of a program object with specified xref location.", Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences", RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
        void GetXmlForIdent(XmlWriter writer, int refId, int compileUnitId, int uId = -1, ImportExportFlags flags = ImportExportFlags.None);

        /// <summary>
        /// Gets the xml fragment of a list of idents.
        /// </summary>
        /// <param name="writer">The output xml writer.</param>
        /// <param name="refIds">List of reference ids of program objects.</param>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "CreateXmlforaListofProgramObjectReferences", UseCaseDescription = "As a client I want to create xml for a list of program object references.", Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences", RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
        void GetXmlForIdents(XmlWriter writer, List<int> refIds);

        /// <summary>
        /// Gets the xml fragment of all known online idents.
        /// </summary>
        /// <param name="writer">The output xml writer.</param>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "CreateXmlforAllOnlineProgramObjectReferences", UseCaseDescription = "As a client I want to create xml for all online program object references.", Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences", RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
        void GetXmlForIdentsOnline(XmlWriter writer);

        /// <summary>
        /// Gets the xml fragment of all known online idents used by block interface service.
        /// </summary>
        /// <param name="writer">The output xml writer.</param>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "CreateXmlforAllOnlineProgramObjectReferences_UsedByBlockInterfaceService", UseCaseDescription = "As a client I want to create xml for all online program object references used by block interface service.", Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences", RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
        void GetXmlForBisIdentsOnline(XmlWriter writer);

        /// <summary>
        /// Gets the reference id and uid of an exported xml fragment.
        /// </summary>
        /// <param name="reader">The input xml reader.</param>
        /// <param name="compileUnitRefId">The reference id of the compile unit where the ident is stored or 0 if the ident is stored at interface level.</param>
        /// <param name="uIdOffset">The offset off the uid.</param>
        /// <param name="refId">[Out] The reference id of an ident in a processing unit.</param>
        /// <param name="uId">[Out] The uid of a storage.</param>
        /// <param name="flags">Settings for the import process.</param>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "CreateSingleProgramObjectReferenceFromXml_ForImport_AndCopyPaste_ForNetWorkParts", UseCaseDescription = "As a client I want to create a single program object reference from xml for import and for copy/paste, if network parts are copied.", Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences", RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
        void GetIdentRefIdUidForXml(XmlReader reader, int compileUnitRefId, int uIdOffset, out int refId, out int uId, ImportExportFlags flags);

        /// <summary>
        /// Gets the reference id and uid of an exported xml fragment.
        /// </summary>
        /// <param name="reader">The input xml reader.</param>
        /// <param name="compileUnitRefId">The reference id of the compile unit where the ident is stored or 0 if the ident is stored at interface level.</param>
        /// <param name="uIdOffset">The offset off the uid.</param>
        /// <param name="refId">[Out] The reference id of an ident in a processing unit.</param>
        /// <param name="uId">[Out] The uid of a storage.</param>
        /// <param name="updateInfo">[Out] the information about the updated ident.</param>
        /// <param name="flags">Settings for the import process.</param>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "CreateSingleProgramObjectReferenceFromXml_ForImport_AndCopyPaste_ForNetWorkParts_WithUpdateInfo", UseCaseDescription = "As a client I want to create a single program object reference from xml for import and for copy/paste, if network parts are copied. Also I want to get Information about updated references.", Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences", RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
        void GetIdentRefIdUidForXml(XmlReader reader, int compileUnitRefId, int uIdOffset, out int refId, out int uId, out OperandUpdateInfo? updateInfo, ImportExportFlags flags);

        /// <summary>
        /// Gets the reference ids of an exported xml fragment.
        /// </summary>
        /// <param name="externalXml">The xml string.</param>
        /// <param name="flags">Settings for the import process.</param>
        /// <returns>A collection of ident reference ids.</returns>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "CreateProgramObjectReferencesFromXml_ForImport_AndCopyPaste_ReferencesOnly", UseCaseDescription = "As a client I want to create program object references from xml for copy/paste if only references are copied (ident container)", Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences", RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
        IList<int> GetIdentsForXml(string externalXml, ImportExportFlags flags);

        /// <summary>
        /// Gets the reference ids of an exported xml fragment in online case.
        /// </summary>
        /// <param name="externalXml">The xml string.</param>
        /// <param name="updateInfos">[Out] Information about the updated idents.</param>
        /// <param name="flags">Settings for the import process.</param>
        /// <returns>A collection of ident reference ids.</returns>
        [ReaderMode_NoAllowed]
        [UseCase(UseCaseName = "CreateProgramObjectReferencesFromXml_Online_WithUpdateInfo", UseCaseDescription = "As a client I want to create program object references from xml in online case with Information about updated references.", Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences", RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
        IList<int> GetIdentsForXmlOnline(string externalXml, out IList<OperandUpdateInfo> updateInfos, ImportExportFlags flags = ImportExportFlags.None);

        /// <summary>
        /// Gets the count of idents in an xml.
        /// </summary>
        /// <param name="externalXml">The xml fragment of the idents.</param>
        /// <returns>
        /// The number of Idents in the xml
        /// </returns>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "GetNumberOfProgramObjectReferencesFromXml", UseCaseDescription = "As a client I want to determine the number of program object references in the external xml.", Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences", RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
        int GetNumberofIdentsForXml(string externalXml);

        /// <summary>
        /// Gets the access path for ident in xml.
        /// </summary>
        /// <param name="externalXml">The xml fragment of the ident.</param>
        /// <returns>
        /// The access paths of the ident.
        /// </returns>
        [ReaderMode_CallAllowed]
        [UseCase(UseCaseName = "GetAccessPathsOfProgramObjectReferencesFromXml", UseCaseDescription = "As a client I want a list of access paths of the program object references in the xml.", Requirement = "XmlExportImportFunctinality_ForProgramObjectReferences", RequirementDescription = "Provide a set of functinality to handle xml export and import references of program objects.")]
        IList<string> GetIdentPathsForXml(string externalXml);
    }
    
    /// <summary>
    /// Contains the known values for identxml exports.
    /// 
    /// ImportExportAbsolute : This flag selects absolute identifier if the entity is both available as absolut or symbolic. The choice is ignored for entities that are only one of both.
    /// ImportExportSymbolic : This flag selects symbolic identifier if the entity is both available as absolut or symbolic. The choice is ignored for entities that are only one of both.
    /// ImportExportUndef : This flag override absolut and symbolic distinction and serializes the symbolic identifier without any verification
    /// ImportExportOnline : If this flag is set every PO that has not already been resolved against the online project is automatically resolved.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    [Flags()]
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse()]
    public enum ImportExportFlags
    {
        /// <summary>
        /// Zero means no bit is set, so this is also the default value of the enum. Because it is
        /// zero, a test such as flags.HasFlag(ImportExportUndef) is true for every value, so code
        /// must compare against it with equality instead. The type summary describes it as
        /// serializing the symbolic identifier without verification and overriding the absolute and
        /// symbolic choice.
        /// </summary>
        ImportExportUndef = 0x0000,
        /// <summary>
        /// Each member below holds its own single bit, so the values can be combined with a bitwise
        /// OR. For example, Symbolic | Online gives 0x0005. This bit picks the symbolic identifier
        /// only for entities that exist in both absolute and symbolic form. Entities that have only
        /// one form ignore it.
        /// </summary>
        ImportExportSymbolic = 0x0001,
        /// <summary>
        /// This bit picks the absolute identifier for entities that exist in both forms. It is a
        /// separate bit from Symbolic, so nothing in the type stops both from being set at once.
        /// Code that reads these flags has to decide which one wins.
        /// </summary>
        ImportExportAbsolute = 0x0002,
        /// <summary>
        /// When this bit is set, every program object that has not yet been resolved against the
        /// online project is resolved automatically.
        /// </summary>
        ImportExportOnline = 0x0004,
        /// <summary>
        /// This is a single bit with the value 8. It can be combined with any of the other members.
        /// </summary>
        InheritLibVersion = 0x0008,
        /// <summary>
        /// This is a single bit with the value 16. It can be combined with any of the other
        /// members.
        /// </summary>
        UnlinkedImport = 0x0010,
        /// <summary>
        /// This is a single bit with the value 32. It can be combined with any of the other
        /// members.
        /// </summary>
        CopyPaste = 0x0020,
        /// <summary>
        /// This is the highest defined bit, with the value 64. All defined members OR-ed together
        /// give 0x007F. New members must use a bit that is not yet taken, or they will collide with
        /// existing flags when combined.
        /// </summary>
        ImportExportRecreateStates = 0x0040,
        NoExtended = 0x0080,
        CreateXrefs = 0x0100,
        Idents = 0x0200,
        // Members the PLC languages name that this copy lacked (values follow the last one; those the regeneration and
        // import test with HasFlag have free bits of their own, and None, which the serializers pass, is ImportExportUndef).
        CopyPasteFormatVersion1 = 0x800,
        CreateLinksUnconvertible = 514,
        DiscardHistoryVersions = 0x1000,
        Embedded = 516,
        FKeepLocalNumbers = 0x2000,
        FRegenerationContextIsOnlineTarget = 0x4000,
        ImportIdents = 519,
        MarkMissingInstructionsAsPartiallyDefined = 0x8000,
        None = ImportExportUndef,
        OnlineUpload = 522,
        OnlyDirectIdents = 523,
        RenumberUIds = 524,
        TriggerCompilation = 525,
        Upload = 526,
        UseLatestVersions = 0x10000,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        KeepConnectors = 1024,
        Online = 528,
        CheckForOverwrite = 529,
        ForceSameNameResolution = 530,
    }
}
