using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.MemberClasses;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.DOL;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using static Siemens.Welrator.PlcLanguages.BlockLogic.LVSDefines;
using Siemens.Welrator.PlcLanguages.PLInterface;

#pragma warning disable 1591
// ReSharper disable once CheckNamespace

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
    /// <summary>
    /// Name of CrossReference dlc.
    /// </summary>
    public static class DlcId
    {
        /// <summary>
        /// Name of DLC which may provide a interface comparison
        /// </summary>
        public const string BlockInterfaceCompare = "BlockInterface.InterfaceComparer";

        /// <summary>
        /// Name of DLC which may provide a interface incompatible information
        /// </summary>
        public const string TextualInterfaceCompare = "TextualInterface.InterfaceComparer";

        /// <summary>
        /// Name of DLC that provides CrossReference services.
        /// </summary>
        public const string IdentManagerProgramXRef = "PlcLanguages.IdentManager.ProgramXRefService";

        /// <summary>
        /// DLC name under which the SPL transaction manager is looked up.
        /// </summary>
        public const string SplTransactionManager = "Siemens.Welrator.Lang.SharedServices.Transactions.SplTransactionManager";
    }

    /// <summary>
    /// A library element part that also carries information about the part. Is used by ElementContainer
    /// class to identify the librarypart.
    /// </summary>
    public interface IIdentifiedPlcLibraryElementPart
    {
        /// <summary>
        /// Describes which library part this is, so the ElementContainer can find it.
        /// </summary>
        PlcLibraryPartInformation PartInformation
        {
            get;
        }

        ICoreObject Part
        {
            get;
        }
    }

    /// <summary>
    /// Flags, so both problems can be reported at once (0x03).
    /// </summary>
    [Flags]
    public enum DependencyCheckType
    {
        None = 0x00,
        CallToUserBlockFound = 0x01,
        WrongDependency = 0x02,
        // Members the PLC languages name that this copy lacked (values follow the last one; the three the make and library
        // types test as bits have bits of their own).
        CheckNamespaceOfTargetArtifactBlock = 0x8,
        CheckPackageAndProvider = 4,
        InstanceMismatch = 0x10,
        PlatformDisabled = 0x20,
        Undefined = 7,
    }

    /// <summary>
    /// Internal library service operations on instruction libraries.
    /// </summary>
    public interface VELVOTROLibraryServiceInternal : VELVOTROLibraryService
    {
        /// <summary>
        /// This boolean determines whether the 'IsInvalidVersionId' method of the Extension Framework for comparison with the "InvalidVersionID" field will be invoked.
        /// </summary>
        /// <remarks>
        /// This is a 'smell' and it is only needed in one situation. The PlcLibraryService is created based on an VELVOTROInfo which is used to query the cooresponding entry from the AddinManager, but the VELVOTROInfo might be a new artifical creation. This happens in the situation where the user is currently connected against noflash 627 and switch to the same 627f. This causes the DebugEngineWrapper to be asked for instructions, because the VELVOTROInfo has not changed but the lvs manager has. The lvs manager asks the lvs service for instructions that should be part ot the build-in libary and the service uses the VELVOTROInfo to get the correct build-in library structure. Because an VELVOTROInfo instance is used to query a state structure in the lvs server, the PLCLibraryService acts as a proxy that wants to be current and the state structures has a flag which represents whether we are running with the outdated instructions (i.e. from the build-in libary of 627 noflash).
        /// </remarks>
        bool DisableInvalidVersionIdLookup
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a target access instance for use with this PlcLibraryService instance.
        /// </summary>
        /// <param name="plc">The VELVOTROInfo that represents the configured PLC of the VelvoTroLibraryService</param>
        /// <returns>The VelvoTroLibTargetAccess instance</returns>
        VelvoTroLibTargetAccess CreateTargetAccessor(VELVOTROInfo plc);

        /// <summary>
        /// Compares an element version against the library for this controller and part.
        /// </summary>
        VersionCheckResult CheckElementVersion(ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid, string partName);

        /// <summary>
        /// Returns true and sets the out values for the first conflicting dependency found.
        /// </summary>
        bool GetFirstVersionConflictOfDependantElements(
            ICoreObject controllerTarget, Guid typeGuid, Guid versionGuid, out string conflictingLdtName, out string neededDisplayVersion, string partName = null);

        /// <summary>
        /// Returns the TypeOfCompiler names the code block is available for.
        /// </summary>
        List<string> GetTypeOfCompilerForCodeBlock(string codeBlockName, IGenericInterfaceData genIf, string versionGuid, ICoreObject controllerTarget);

        /// <summary>
        /// Lists the types allowed for a template parameter, optionally filtered by a second
        /// parameter and a code block.
        /// </summary>
        List<ISplSwType> GetTemplateParameterTypes(IGenericInterfaceData genIf, string templateParameterName1,
            string templateParameterName2, string templateParameterTyp2, string filterCodeBlock,
            ICoreObject controllerTarget, string typeOfCompiler, ICoreObject libraryElement);

        /// <summary>
        /// Lists the operations allowed for a template operation of the code block.
        /// </summary>
        List<string> GetTemplateOperations(IGenericInterfaceData genIf, string templateOperationName,
            string codeBlockName, string typeOfCompiler, string versionGuid, ICoreObject controllerTarget);

        /// <summary>
        /// Returns the private compiler kinds of the interface.
        /// </summary>
        List<string> GetPrivateCompiler(IGenericInterfaceData genIf, ICoreObject controllerTarget);

        /// <summary>
        /// The parameter and operation lists are matched by position, so they must be the same
        /// length and order.
        /// </summary>
        int GetTemplateCardinality(IGenericInterfaceData genIf, string templateCardinalityName,
            List<string> paramName, List<ISplSwType> paramType,
            IList<string> operationName, IList<string> operationType, string typeOfCompiler,
            ICoreObject controllerTarget);

        /// <summary>
        /// The parameter and operation lists are matched by position, as for
        /// GetTemplateCardinality.
        /// </summary>
        XmlNode GetReferenceNode(IGenericInterfaceData genIf, IList<string> paramName,
            IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType,
            string typeOfCompiler, ICoreObject controllerTarget);

        /// <summary>
        /// Whether ENO can be switched off for this instruction on this controller.
        /// </summary>
        bool GetIsEnoDeactivateableFromPLCArray(IGenericInterfaceData genIf, ICoreObject controllerTarget);

        /// <summary>
        /// Whether the instruction has EN and ENO.
        /// </summary>
        bool GetEnEno(IGenericInterfaceData genIf, ICoreObject controllerTarget);

        /// <summary>
        /// Resolves the named part of a PNV instruction proxy for this controller.
        /// </summary>
        ICoreObject GetPartFromPnvInstructionProxy(ICoreObject instruction, string partName, ICoreObject controllerTarget);

        /// <summary>
        /// This method finds a <c>ICoreObject</c> which represents the perfect match for the provided information.
        /// </summary>
        /// <param name="interfaceModifiedId">The timestamp of this specific library element</param>
        /// <param name="extFamily">The external family (as provided by LDT) of this library element</param>
        /// <param name="extName">The external name (as provided by LDT) of this library element</param>
        /// <param name="extProducer">The external producer (as provided by LDT) of this library element</param>
        /// <param name="extVersion">The external display version (as provided by LDT) of this library element</param>
        /// <param name="controllerTarget">Represents the controller for which the instruction shall be looked for</param>
        /// <param name="projectVersion">Represents the version of the project for which the instruction shall be looked for</param>
        /// <returns>The library element (if available), otherwise null</returns>
        ICoreObject FindLibraryElementPart(long interfaceModifiedId, string extFamily,
            string extName,
            string extProducer, string extVersion, ICoreObject controllerTarget, Version projectVersion);

        /// <summary>
        /// Returns the best matching library element parts for all requested library element part partinformations that
        /// are provided in the method call.
        /// </summary>
        /// <param name="partInformation">The collection of partininformations for the requested lib elements</param>
        /// <param name="controllerTarget">Represents the controller for which the instruction shall be looked for</param>
        /// <param name="projectVersion">Represents the project version for which the instruction shall be looked for</param>
        /// <returns>The collection library element part information. If there is none to be returned, this is empty, but never <c>null</c></returns>
        IList<IIdentifiedPlcLibraryElementPart> FindLibraryElementParts(IList<PlcLibraryPartInformation> partInformation,
            ICoreObject controllerTarget, Version projectVersion);

        /// <summary>
        /// Resolves the part of an IEC instruction by block class and number for this controller.
        /// </summary>
        ICoreObject GetPartFromIECPLInstruction(ICoreObject instruction, BlockClass bt,
            int number, ICoreObject controllerTarget);

        /// <summary>
        /// Determines whether the specified instruction call belongs to a special type group of library instructions.
        /// In detail these are CiR functions and system redundancy functions. The state of these library elements in the project is individual for
        /// each project and must not changed presetted profile information of another project unintentionally. Therefore this detection is used.
        /// </summary>
        /// <param name="instructionProxy">The CodeBlock contained</param>
        /// <returns>
        ///   <c>true</c> if the specified instruction proxy is an costumer forbidden for an auto profile change otherwise, <c>false</c>.
        /// </returns>
        bool IsCostumerForbiddenInstructionCall(ICoreObject instructionProxy);

        /// <throws cref="Exception">If any error occurs</throws>
        void ProjectProfileChanged(ICoreObject project, bool profiled, bool doNotification, IProfileChangedHandler handler);

        /// <summary>
        /// Returns Array of IPartInformationNode that describes the structure of information in a given pnv version
        /// </summary>
        /// <param name="libraryPlcFamily">hardwareVariant</param>
        IPartInformationNode[] GetPartInformationForInstruction(Guid versionGuid, string libraryPlcFamily);

        /// <summary>
        /// Mixes patches into the common pnv.
        /// </summary>
        /// <param name="typeGuid">The type-guid of the needed pnv library element</param>
        /// <param name="controllerTarget">The target for which the pnv element is needed.</param>
        /// <returns>The merged library element or <c>null</c> if there is no block in the library with the given guid </returns>
        VELVOTROLibraryElement GetConflictFreeSfx(Guid typeGuid, ICoreObject controllerTarget);

        /// <summary>
        /// Retrieves the conflict free pnvs for a COI.
        /// </summary>
        /// <param name="type">The block class (FC, FB, DB, UDT, etc.)</param>
        /// <param name="number">The block number</param>
        /// <param name="controllerTarget">The ControllerTarget to use in the PLCLibraryService</param>
        /// <returns>The merged library element or <c>null</c> if there is no block </returns>
        VELVOTROLibraryElement GetConflictFreePlcSfx(BlockClass type, int number, ICoreObject controllerTarget);

        /// <summary>
        /// Checks if the library element belongs to the plc associated to the lib service and the instruction
        /// proxy (communcation instructions are not availbale for all plcs).
        /// </summary>
        /// <returns>True if this instruction part is available for the controller instance</returns>
        bool IsPartAvailableForPLC(ICoreObject instructionProxy, ICoreObject part, ICoreObject controllerTarget);

        /// <summary>
        /// Gets a IGenericInterfaceData object for a version guid of a library element. The information is queried from the respective EF interface
        /// </summary>
        /// <param name="versionGuid">version guid of an library element</param>
        /// <returns>IGenericInterfaceData with informations provided from the PNV</returns>
        IGenericInterfaceData GetGenericInterface(Guid versionGuid);

        /// <summary>
        /// After a share() after the furter disconnecting, when the dependencies of the shared part must
        /// be recreated to retrieve the "new" ones.
        /// </summary>
        void RecreateDependencies(ICoreObject part);

        /// <summary>
        /// Updates all elements of the given target to the expected libVersion
        /// of the plc. The typeSignatures will not be checked.<br/>
        /// <b>This is not relevant for the open source PLC SDK.</b>
        /// </summary>
        CommandResult UpdatePlcToLatestVersion(ICoreObject controllerTarget);

        /// <summary>
        /// Resets the number storage of the given controller target
        /// </summary>
        void ResetNumberStorage(ICoreObject controllerTarget);

        /// <summary>
        /// Adapts the version of the parent of a DB. A DB from the PLC will be kept as long as possible.
        /// Otherwise a new element will be taken from the library.
        /// </summary>
        ICoreObject AdaptVersionOfDBParent(ICoreObject block, ICoreObject controllerTarget,
            IFeedbackContext feedbackContext);

        /// <summary>
        /// This method checks all CodeBlocks in the part, whether any call-instruction in this CodeBlock
        /// is connected to the Library-PNV. All Calls that are not in the ElementContainer will be created.
        /// </summary>
        bool PerformRenumberingInPnv(ICodeBlock partInPnv, int newNum);

        /// <summary>
        /// Checks whether the specified library element matches the import declarations of the datablock client.
        /// used to decide whether to import an element from library or to check if required std datablock can be created.
        /// </summary>
        /// <returns>true, if specified library element matches type,number and context (in case value is not 0)</returns>
        bool MatchesImportInformation(ICoreObject libraryBlock, DatablockType datablockType, int number,
            string targetContext, ICoreObject controllerTarget);

        /// <summary>
        /// Checks whether the given library type already exists in the given project.
        /// </summary>
        ICoreObject LibraryTypeAlreadyExists(ICoreObject scope, ICoreObject projectLibraryType);

        /// <summary>
        /// Copies the given OB into the given parent folder
        /// </summary>
        /// <param name="libraryOB">The source OB inside a given library</param>
        /// <returns>The created OB</returns>
        ICodeBlock CopyOrganisationblock(ICoreObject parentFolder, ICoreObject libraryOB,
            ProgrammingLanguage language, uint pip, NameObjectCollection initialValues);

        /// <summary>
        /// Retrieves list of SFC FC numbers from corresponding pnv
        /// keys contains numbers of corresponding sfc fcs
        /// value contains CoreObjects of sfc fcs in the lib for corresponding device
        /// </summary>
        Dictionary<int, ICoreObject> GetSFCList(ICoreObject controllerTarget);

        /// <summary>
        /// This method retrieves a memberwise merged(from all pnvs) dictionary resembling SFBList from logic library
        /// Mapping between the number and a list of {type guid, pnv path} tuples pointing at pnvs whose element numbers coincide.
        /// </summary>
        Dictionary<int, ICoreObject> GetSFBList(ICoreObject controllerTarget);

        /// <summary>
        /// Obtains system library dependencies of system library shared blocks (sfc/std libs). Gets ent-ENO dependency for a given instruction.
        /// There's basically one case where we employ this method - <see cref="LibraryStdBlock.LibraryProlog"/>.
        /// Conceptually it serves little difference from <see cref="VELVOTROLibraryService.GetDependencies(Siemens.Automation.ObjectFrame.ICoreObject,Siemens.Automation.ObjectFrame.ICoreObject)"/>,
        /// but is implemented largely differently, doesn't take nviewe-i messages into account and doesn't take contexts into account.
        /// </summary>
        /// <param name="projSysLibElement">The library instruction which dependencies are needed (a shared system library instruction,
        /// a shared part of it in the project i.e. a class loaded in StdBlock mode)</param>
        /// <returns>The library instruction's dependency (ent,ENO instruction) or null, if it doesn't have any.</returns>
        ICoreObject GetSystemLibraryInstructionDependencies(ICoreObject projSysLibElement, string originalPartName);
    }
}
