using Siemens.Automation.DomainModel;
using Siemens.Automation.FrameApplication.Platform.UI.ObjectFramePresentation;
using Siemens.Automation.Multiuser.UI.Framework.ObjectReferencing;
using Siemens.Automation.Multiuser.UI.Framework.Services;
using Siemens.Automation.OnlineAccess.OnlineBasics;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.Lang.DOL.DlcDocInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Types;
using Siemens.Welrator.Lang.NamedValueTypes.Internal;
using Siemens.Welrator.Lang.Platform.Internal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.EnvironmentKind;
using Siemens.Welrator.PlcLanguages.HeaderEditor.HeaderEditorInterface;
using Siemens.Welrator.PlcLanguages.LibraryScopeUpdate.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.TargetPlatform.IecplTargetPlatform;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.Hooking;
using Siemens.Welrator.Reporting.Basics;
using Siemens.Welrator.RuntimeManagement.Basics;
using Siemens.Welrator.Safety.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.HeaderEditor.Interface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInternal.DlcInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Interface;
using Siemens.Welrator.PlcLanguages.Loader.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>Provides miscellaneous helper methods</summary>
    public static class InternalUtilities
    {
        /// <summary>
        /// Returns true if the object is fail-safe visible for PCL otherwise fail-safe hidden
        /// </summary>
        /// <param name="coreObject"></param>
        /// <returns></returns>
        public static bool IsFailsafeObject(this Automation.ObjectFrame.ICoreObject coreObject)
        {
            // Returns false when the classifier service cannot be loaded, because the
            // null-conditional comparison is then false.
            return coreObject != null && coreObject.LoadDlc<Siemens.Welrator.Safety.Interfaces.IClassifier>("Siemens.Welrator.Safety.Tia.FClassifier.FailsafeClassifierService")?.IsInDomain(coreObject) == ClassifierResult.ERROR_NONE;
        }

        /// <summary>
        /// Returns 'true' if the given CoreObject is a fail-safe UDT.
        /// </summary>
        public static bool IsFailSafeUDT(this ICoreObject userDataType)
        {
            if (userDataType == null)
                return false;
            // Only UDT objects are asked for the fail-safe attribute set; other types return false
            // without touching it.
            return userDataType.IsTypeOf(UserTypeData.FullName) && userDataType.GetAttributeSet<IFailSafe>().IsFailsafeCompliant;
        }

        /// <summary>
        /// Returns true if a block is coded fail-safe and otherwise false.
        /// <para>Invalid coded fail-safe blocks are reported as coded fail-safe, too.</para>
        /// </summary>
        /// <param name="block">the current block</param>
        /// <returns>true: block is coded fail-safe; false: block is not coded fail-safe</returns>
        public static bool IsCodedFailsafeBlock(this IBlock block)
        {
            return GetFSystemProperty(block, "CodedFBlock");
        }

        /// <summary>
        /// Provides service that checks the class or property ("classifier") of an object in different conditions
        /// as defined by an engineering system addin.
        /// <para>Currently the conditions used are a list of domains (FStandard, FTypeLibrary, ...) or a property like CodedFBlock.</para>
        /// </summary>
        /// <param name="block">Block to check</param>
        /// <param name="propertyName">The name of the property that you want to get from the block.</param>
        /// <param name="defaultValue">Value that is returned when there is no property defined.</param>
        /// <returns>Indicating if the block has a property or not.</returns>
        public static bool GetFSystemProperty(this IBlock block, string propertyName, bool defaultValue = false)
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));

            // During project import the classifier is not consulted, so every property reads as
            // the default value.
            if (GlobalContext.CurrentContext == OperationContext.ProjectImport)
                return defaultValue;

            var classifier = block.DlcLocater().GetCommonService<IClassifier>();
            // Any classifier result other than ERROR_NONE, including an unknown property name,
            // yields the default rather than an error.
            if (classifier.HasDomainProperty(block, propertyName) != ClassifierResult.ERROR_NONE)
                return defaultValue;
            var result = classifier.GetDomainPropertyValue(block, propertyName);
            // The property value is cast to bool; a classifier that returns another type throws
            // InvalidCastException here.
            return (bool)result;
        }

        /// <summary>
        /// Checks whether the suppression of the synchronization of the XRef database with the project or the project library is necessary.
        /// <para>Background: Special handling for failsafe block</para>
        /// <para><i><b>Hint</b>: This is the reason for the internal method <see cref="InternalUtilities.GetFSystemProperty"/>.
        /// This method provides operation context specific values by the help of the operation context.
        /// Be aware that the requested property may not only depend on context dependent properties of the block.
        /// 
        /// For example fail-safe code blocks have as context dependent property that they should not be synced with the XRef database
        /// until further preconditions are fulfilled.</i></para>
        /// </summary>
        /// <param name="block">the block that is checked</param>
        /// <returns>true: a sync with the XRef database has to be suppressed, false: not</returns>
        public static bool SuppressionOfXRefDataBaseSynchronizationForFailsafeBlockNecessary(this IBlock block)
        {
            return GetFSystemProperty(block, "XRefDataBaseSynchronizationSuppression");
        }

        /// <summary>
        /// Provides service that checks the class or property of an object in different conditions
        /// as defined by an engineering system addin.
        /// <para>Currently the conditions used are a list of domains (FStandard, FTypeLibrary, ...) or a property like CodedFBlock.</para>
        ///</summary>
        public static T GetFSystemProperty<T>(IClassifier classifier, IIdent ident, string propertyName, T defaultValue = default(T))
        {
            if (classifier == null)
                throw new ArgumentNullException(nameof(classifier));

            if (ident == null)
                throw new ArgumentNullException(nameof(ident));

            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException(nameof(propertyName));

            if (classifier.HasDomainProperty(ident, propertyName) != ClassifierResult.ERROR_NONE)
                return defaultValue;
            // The stored value must be exactly T or a boxed form of it; a mismatch throws
            // InvalidCastException.
            return (T)classifier.GetDomainPropertyValue(ident, propertyName);
        }

        /// <summary>
        /// Provides service that checks the class or property of an object in different conditions
        /// as defined by an engineering system addin.
        /// <para>Currently the conditions used are a list of domains (FStandard, FTypeLibrary, ...) or a property like CodedFBlock.</para>
        ///</summary>
        public static bool HasFSystemProperty(IBlock block, string propertyName)
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));

            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException(nameof(propertyName));

            var classifier = block.DlcLocater().GetCommonService<IClassifier>();
            return classifier.HasDomainProperty(block, propertyName) == ClassifierResult.ERROR_NONE;
        }

        /// <summary> Use SetControllerTargetChanged only during design 
        /// <para>and NATIVE operations. </para></summary>
        /// <param name="block">The IIECPLObject block.</param>
        /// <param name="modified">Controller-target changed = true.</param>
        public static void SetControllerTargetChanged(IIECPLObject block, bool modified = true)
        {
            // Only code blocks carry compile information; other objects are left unchanged.
            if (block is ICodeBlock)
                block.GetLanguageService<IUpdateCompileInformation>()?.SetControllerTargetChanged(modified);
        }

        /// <summary>
        /// Returns the block type.
        /// </summary>
        public static BlockClass GetBlockTypeFromTRef(ICoreObject tRef)
        {
            if (tRef == null)
                throw new ArgumentNullException(nameof(tRef));

            // Only the part before the first dot is parsed, so a subtype such as "FB.x" yields the
            // FB class; a missing subtype parses the empty string.
            var blockTypeRaw = tRef.GetCoreSubtype() ?? string.Empty;
            var tokens = blockTypeRaw.Split('.');
            // Split always returns at least one token, so the length test only guards the
            // whitespace check.
            if (tokens.Length > 0 && !string.IsNullOrWhiteSpace(tokens[0]))
                blockTypeRaw = tokens[0];
            return EnumConverter.Parse<BlockClass>(blockTypeRaw);
        }

        /// <summary>
        /// Checks, if the IECPL for the given target is disabled. The reason why the IECPL can be 
        /// disabled is not specified here, but can have different reasons. In TIA only devices from
        /// the ET200 family are disabled with S7-PLCSIM activated.
        /// </summary>
        /// <param name="targetObject">The TargetObject to check the CPLStatus for.</param>
        /// <returns>true if the IECPL is disabled, false if the IECPL is enabled.</returns>
        public static bool IsIECPLDisabled(ICoreObject targetObject)
        {
            ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(targetObject);
            // A target without target info is treated as disabled.
            return targetInfo == null || !targetInfo.IsSupported;
        }

        /// <summary>
        /// Checks whether the block is assigned to a PLC that is a operation mode redundancy secondary
        /// </summary>
        /// <param name="target">Block</param>
        /// <returns>true iff it belongs to a PLC that is a operation mode redundancy secondary, false otherwise</returns>
        [Obsolete("Please use target.GetTargetInfo().HSystem == HSystem.PLC2 instead")]
        public static bool IsHsystemSecondaryPLC(ICoreObject target)
        {
            var hSystemInformation = target.GetWorkingContext().DlcManager.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.HSystemInformation") as IHSystemInformation;
            var parent = target.GetParent();
            // Redundancy id 2 marks the secondary PLC of an H system; a target without a parent is
            // never secondary.
            if (parent != null && hSystemInformation.IsHSystem(parent) && hSystemInformation.GetRedundancyId(target) == 2)
                return true;
            return false;
        }

        /// <summary>
        /// Resets this objects properties page description
        /// </summary>
        /// <param name="iecplObject">the to be reset object</param>
        public static void ResetPropertyPageDescription(this IIECPLObject iecplObject)
        {
            if (iecplObject is IBlockBaseInternal block)
                block.ResetPropertyPageDescription();
            else if(iecplObject is IInternalUserDataType udt)
                udt.ResetPropertyPageDescription();
        }

        internal const string c_VersionString = "2100";
        private const string c_EditionBasic = "STEP 7 Basic";
        private const string c_EditionProfessional = "STEP 7 Professional";

        internal const string c_ProfessionalLicenseKeyID = "S7PRO1";
        private const string c_BasicLicenseKeyID = "S7BASC";

        private static bool? s_ProfessionalEditionIsInstalled;

        /// <summary>
        /// Returns true iff the given target is compatible with the current edition.
        /// </summary>
        public static bool IsTargetValidInCurrentEdition(VELVOTROInfo swTarget)
        {
            if (swTarget?.ControllerTarget is null)
                throw new ArgumentNullException(nameof(swTarget));

            // Targets in the 1500 range pass without any edition check.
            if (swTarget.PlcScope == PlcScope.Range1500)
                return true;

            // The edition check runs once per process and is cached in a static field; later calls
            // ignore the passed target's services, and the answer is not refreshed if installed
            // products change.
            if (!s_ProfessionalEditionIsInstalled.HasValue)
            {
                var productVersionService = swTarget.ControllerTarget.LoadDlc<Automation.CommonServices.ReleaseManagement.IProductVersionService>("Siemens.Automation.CommonServices.ReleaseManagement.ProductVersionService");
                var versions = productVersionService.GetOverviewProductVersions();

                // Any installed product whose id starts with the Professional prefix counts as the
                // Professional edition.
                s_ProfessionalEditionIsInstalled = versions.Any(version => version.Id.StartsWith("Siemens.Welrator.STEP7.Professional"));
            }

            return s_ProfessionalEditionIsInstalled.Value;
        }

        /// <summary>
        /// Filters the relevant cu's for the scope
        /// </summary>
        /// <param name="scopeObject">On this scope the shown cu's are filtered</param>
        /// <param name="licenseInformation">default is <c>null</c></param>
        /// <returns>true if it is a valid license information</returns>
        public static bool GetRequiredLicenseInformation(ICoreObject scopeObject, out RequiredLicenseInformation licenseInformation)
        {
            var scopeTarget = scopeObject;
            if (!scopeObject.IsTypeOf(ControllerTargetData.FullName))
                scopeTarget = scopeObject.GetTarget();

            // Objects with no controller target yield a default licence record and true, so
            // CheckLicense then asks the licence manager with default key and version values.
            if (scopeTarget == null)
            {
                licenseInformation = default(RequiredLicenseInformation);
                return true;
            }

            // A target with no version info maps to an empty subtype, which falls to the default
            // case and throws.
            var subType = IecplUtilities.GetTargetInfo(scopeTarget)?.VersionInfo?.SubType ?? string.Empty;
            switch (subType)
            {
                // S71200 CPUs
                case "S71200.CPU":
                case "S71200G2.CPU":
                    // Only S7-1200 families need the Basic licence; every other listed family
                    // needs Professional.
                    licenseInformation = new RequiredLicenseInformation(c_BasicLicenseKeyID, c_VersionString, c_EditionBasic);
                    break;
                // ET200SP CPU
                case "ET200SP.CPU":
                case "BlockFileSystem":
                // PC CPUs
                case "PC.CPU":
                // S71500-classes
                case "S71500.CPU":
                // ET200S CPU (ET200S is treated as S71500 compatible target class)
                case "ET200S.CPU":
                // ET200Pro CPU (ET200Pro is treated as S71500 compatible target class)
                case "ET200Pro.CPU":
                // S7300/S7400-classes
                case "S7300.CPU":
                case "S7400.CPU":
                    licenseInformation = new RequiredLicenseInformation(c_ProfessionalLicenseKeyID, c_VersionString, c_EditionProfessional);
                    break;
                // Unknown subtypes throw rather than return false, so callers checking licences
                // for new controller families must extend this switch.
                default:
                    throw new InvalidOperationException("invalid context '" + subType + "'");
            }
            return true;
        }

        /// <summary>
        /// Checks the related engineering-license for PC. Test whether the required license exists.
        /// </summary>
        /// <param name="workingContext">ICoreObject-workingcontext-property</param>
        /// <param name="scopeObject"> Gets the scopeObject.</param>
        /// <returns>true iff the required licence information exist</returns>
        public static bool CheckLicense(Automation.Basics.IWorkingContext workingContext, ICoreObject scopeObject)
        {
            if (workingContext == null)
                throw new ArgumentNullException(nameof(workingContext));

            if (scopeObject == null)
                throw new ArgumentNullException(nameof(scopeObject));

            if (!GetRequiredLicenseInformation(scopeObject, out var licenseInformation))
                return false;

            // Unlike the disassembler check, a missing licence manager here is an internal error
            // and throws.
            var licenseManager = workingContext.TryLoadDlc<Automation.Basics.Licensing.ILicenseManager>("Siemens.Automation.Basics.LicenseManager");
            if (licenseManager == null)
            {
                throw new PLInternalException("The LicenseManager-DLC could not be loaded!");
            }

            byte result;
            // ShowError lets the licence manager report grant failures itself, in addition to the
            // feedback shown below.
            var grantModes = Automation.Basics.Licensing.LicenseGrantModes.LocalLicense | Automation.Basics.Licensing.LicenseGrantModes.ShowError;
            var grantResult = licenseManager.GrantLicense(System.Globalization.CultureInfo.CurrentCulture, licenseInformation.Key, licenseInformation.Version, null, null, null, null, grantModes, out result);
            if (grantResult != 0)
            {
                licenseManager.ShowLicenseFeedback(licenseInformation.EditionName, grantResult);
                return false;
            }

            // A nonzero result with grantResult 0 reports feedback but does not return early, so
            // the bit test below still decides.
            if (result != 0)
            {
                licenseManager.ShowMissingLicenseFeedback(licenseInformation.EditionName);
            }

            // Bit 7 (128) of the grant result byte decides the outcome; other nonzero bits only
            // raise the missing-licence feedback and still return true.
            return (result & 128) == 0;
        }

        /// <summary>
        /// Checks the license for Openness.
        /// </summary>
        /// <returns>Returns true, if the required licenses (openness and professional) exist.</returns>
        public static bool CheckLicenseOpenness(Automation.Basics.IWorkingContext workingContext, ICoreObject scopeObject)
        {
            if (workingContext == null)
                throw new ArgumentNullException(nameof(workingContext));

            if (scopeObject == null)
                throw new ArgumentNullException(nameof(scopeObject));

            if (!GetRequiredLicenseInformation(scopeObject, out var licenseInformation))
                return false;

            if (!workingContext.DlcResolver.TryGet<Automation.Basics.Licensing.ILicenseManager>(out var licenseManager))
                throw new PLInternalException("The LicenseManager-DLC could not be loaded!");

            var grantModes = Automation.Basics.Licensing.LicenseGrantModes.Checkout | Automation.Basics.Licensing.LicenseGrantModes.PreferNetwork | Automation.Basics.Licensing.LicenseGrantModes.CollectInCommonForBaselibrariesAndBasesoftware;

            var grantResult = licenseManager.GrantLicense(System.Globalization.CultureInfo.CurrentCulture, licenseInformation.Key, licenseInformation.Version, null, null, null, null, grantModes, out byte licenseResult);
            // Any nonzero licenseResult already returns false here, so the bit-7 test below only
            // runs when licenseResult is 0 and then always yields true.
            if (grantResult != 0 || licenseResult != 0)
                return false;

            return (licenseResult & 128) == 0;
        }

        private static bool? s_DisassemblerLicense;

        /// <summary>
        /// Checks the license for the disassembler.
        /// </summary>
        /// <returns>Returns true, if the required license exist.</returns>
        public static bool CheckLicenseDisassembler(Automation.Basics.IWorkingContext workingContext)
        {
            if (workingContext == null)
                throw new ArgumentNullException(nameof(workingContext));

            // The outcome is cached for the process after the first successful manager load,
            // including a false result, so a licence added later is not seen until restart.
            if (s_DisassemblerLicense.HasValue)
                return s_DisassemblerLicense.Value;

            workingContext.DlcResolver.TryGet<Automation.Basics.Licensing.ILicenseManager>("Siemens.Automation.Basics.LicenseManager", out Automation.Basics.Licensing.ILicenseManager licenseManager);
            // A missing licence manager returns false without caching, so a later call retries.
            if (licenseManager == null)
                return false;

            const string LICENSE_KEY_DISASSEMBLER  = "S7TEST";
            const string LICENSE_VERSION_DISASSEMBLER = "1500";

            var grantModes = Automation.Basics.Licensing.LicenseGrantModes.CollectInCommonForBaselibrariesAndBasesoftware | Automation.Basics.Licensing.LicenseGrantModes.ShowError;
            // The licence counts only when both the grant call and the result byte are 0.
            s_DisassemblerLicense = licenseManager.GrantLicense(System.Globalization.CultureInfo.CurrentCulture, LICENSE_KEY_DISASSEMBLER, LICENSE_VERSION_DISASSEMBLER, null, null, null, null, grantModes, out byte licenseResult) == 0 && licenseResult == 0;
            return s_DisassemblerLicense.Value;
        }

        /// <summary>
        /// Returns 'true' if the given CoreObject is a ControllerTarget.
        /// </summary>
        public static bool IsControllerTarget(this ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");

            return coreObject.IsTypeOf(ControllerTargetData.FullName);
        }

        /// <summary>
        /// Returns 'true' if the given CoreObject is a Cardreader.
        /// </summary>
        public static bool IsCardReaderTarget(this ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");

            return coreObject.IsTypeOf(CardReaderSlotData.FullName);
        }

        /// <summary>
        /// Checks if the given coreObject is either
        /// - a controller target or
        /// - a cardreader target
        /// and throws an ArgumentException in all other cases.
        /// </summary>
        /// <param name="argument">The argument that has to be checked.</param>
        /// <param name="argumentName">The name of the argument within the context of the using method.</param>
        public static void CheckArgumentIsControllerOrCardReaderTarget(this ICoreObject argument, string argumentName)
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName);

            if (!argument.IsControllerTarget() && !argument.IsCardReaderTarget())
                throw new ArgumentException("This argument must be a controller or cardreader target, but is '" + argument.GetObjectType().Name + "'.", argumentName);
        }

        /// <summary>
        /// Checks if the given controller target is an IPI (integrated plc interface) controller target
        /// </summary>
        public static bool IsIPIControllerTarget(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
                throw new ArgumentNullException(nameof(controllerTarget));

            // Matches on the object type name of the controller target, so any object type whose
            // name contains this text counts.
            var target = controllerTarget.GetTarget() ?? controllerTarget;
            return target.GetObjectType().Name.Contains("IPIControllerTargetData");
        }

        /// <summary>
        /// Checks if CompileUnit is encrypted.
        /// </summary>
        /// <param name="compileUnit">Compile unit to check.</param>
        public static bool IsEncryptedCU(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
                throw new ArgumentNullException(nameof(compileUnit));

            var xmlReader = compileUnit.XmlReader;
            // Skips the XML declaration and whitespace so the check sees the root element; this
            // advances the compile unit's shared reader.
            xmlReader.MoveToContent();
            return xmlReader.IsStartElement("EncryptedData");
        }

        /// <summary>
        /// Returns a dictionary of Controller Targets and their software objects (like Program block and data blocks).
        /// <para>
        /// If multiple specific object types are interesting, the parameter "objectTypes" can be spcified with an array of full type names.
        /// Then only those objects are fetched. (default: null; means all software objects)
        /// </para>
        /// </summary>
        /// <param name="scopeObjects">Scope list to fetch software objcts out of.</param>
        /// <param name="objectTypes">Software object types to fetch. (default: null; means all software objects)</param>
        /// <returns>Dictionary of so objects.</returns>
        public static IDictionary<ICoreObject, IList<ICoreObject>> GetSoftwareObjects(IList scopeObjects, string[] objectTypes = null)
        {
            if (scopeObjects == null)
                return null;

            // Build dict of controller targets who have so objects with their so objects. If so objects are not node -> null is key
            var values = scopeObjects.OfType<ICoreObject>().ToList();
            // Null or no core objects in the list yields null rather than an empty dictionary, so
            // callers must test for null.
            if (values.Count == 0)
                return null;

            var treeDict = new Automation.Basics.Collections.Generic.PEDictionary<ICoreObject, IList<ICoreObject>>();

            // Build dictionary of target to software object mapping
            foreach (var item in values)
            {
                ICoreObject ct = item.GetTarget();
                // Objects without a controller target are dropped and never appear in the result.
                if (ct != null)
                {
                    if (treeDict.ContainsKey(ct))
                        treeDict[ct].Add(item);
                    else
                        treeDict.Add(ct, new List<ICoreObject> { item });
                }
            }

            var dataModelTreeDict = new Automation.Basics.Collections.Generic.PEDictionary<ICoreObject, IList<ICoreObject>>();
            // Type metadata is taken from the first object, assuming all scope objects share one
            // context.
            var metaInfo = values[0].Context.Meta;

            // now, enumerate so objects of next level if any are selected exclusivly on a controller target
            // else enumerate so objects in depth
            foreach (var kvp in treeDict)
            {
                IList<ICoreObject> oILInfo;
                // if only controller target is selected - also enumerate next level
                if (kvp.Value.Count == 1 && kvp.Value[0].IsTypeOf(ControllerTargetData.FullName))
                {
                    var ct = kvp.Value[0];
                    // Without explicit types, code blocks, data blocks and UDTs are fetched, the
                    // same default as the folder walk below.
                    var soObjectTypes = objectTypes != null ? objectTypes.Select(type => metaInfo.GetObjectType(type)).ToArray() : new[] { metaInfo.GetObjectType(CodeBlockData.FullName), metaInfo.GetObjectType(DataBlockData.FullName), metaInfo.GetObjectType(UserTypeData.FullName) };

                    // The linked-object collection is disposed right after copying, so the list
                    // must be materialised inside the using block.
                    using (ICoreObjectCollection coreCol = ct.GetLinkedObjects(ControllerTargetData.SWObjectsBelongingToMe, soObjectTypes, Automation.ObjectFrame.GetLinkedObjectsFlags.GetChildObject | Automation.ObjectFrame.GetLinkedObjectsFlags.GetParentObject))
                    {
                        oILInfo = new List<ICoreObject>(coreCol.ToArray());
                    }
                }
                else
                {
                    oILInfo = new List<ICoreObject>();
                    foreach (var db in kvp.Value)
                        GetAllSoftwareObjectsOf(db, ref oILInfo, objectTypes);
                }

                dataModelTreeDict.Add(kvp.Key, oILInfo);
            }

            return dataModelTreeDict;
        }

        /// <summary>
        /// Retrieve the objects of a scope object.
        /// </summary>
        /// <param name="scopeObject">Scope object to retrieve all so objects</param>
        /// <param name="refList">reference to list to fill so objects</param>
        /// <param name="objectTypes">Software object types to fetch. (default: null; means all software objects)</param>
        private static void GetAllSoftwareObjectsOf(ICoreObject scopeObject, ref IList<ICoreObject> refList, string[] objectTypes = null)
        {
            var type = scopeObject.GetObjectType();

            // Fetch only specific object types if specified
            if ((objectTypes != null && objectTypes.Contains(type.FullName))
                || (objectTypes == null && (type.IsTypeOf(CodeBlockData.FullName)
                || type.IsTypeOf(DataBlockData.FullName)
                || type.IsTypeOf(UserTypeData.FullName))))
            {
                refList.Add(scopeObject);
            }
            else if(type.IsTypeOf(FolderData.FullName))
            {
                foreach (var child in scopeObject.EnumerateLinkedObjects(FolderData.AggregatedElements))
                {
                    GetAllSoftwareObjectsOf(child, ref refList, objectTypes);
                }
            }
        }

        /// <summary>
        /// Performs the timestamp comparison either on full precision or on a precision that's reachable online.S7 for example does not support the 
        /// milliseconds.
        /// </summary>
        /// <param name="d1">The first timestamp.</param>
        /// <param name="d2">The second timestamp.</param>
        /// <param name="compareExactOnPlusPLC">Exact comparison for + devices.</param>
        /// <returns><c>True</c> if the timestamps are identical with the precision specified, otherwise <c>False</c>.</returns>
        public static bool CompareTimeStampsWithOnlinePrecision(DateTime d1, DateTime d2, bool compareExactOnPlusPLC)
        {
            if (compareExactOnPlusPLC)
                return d1 == d2;

            // Non-exact comparison ignores milliseconds, sub-millisecond ticks and DateTimeKind.
            return d1.Date == d2.Date && d1.Hour == d2.Hour && d1.Minute == d2.Minute && d1.Second == d2.Second;
        }

        /// <summary>
        /// Extension method retrieving DLCService via IECPLObject and casting to interface has. If the IECPL object is null, null is returned.
        /// </summary>
        /// <typeparam name="TService">DLC interface type.</typeparam>
        /// <param name="bl">IECPL Object</param>
        /// <returns>DLC Interface or null.</returns>
        public static TService GetLanguageService<TService>(this IIECPLObject bl) where TService : class
        {
            // The object must implement ILanguageServiceProvider, else the cast throws; a service
            // of the wrong type also throws on the final cast.
            return (TService)(bl != null ? ((ILanguageServiceProvider)bl).GetLanguageService(typeof(TService)) : null);
        }

        /// <summary>
        /// Returns the category of an IECPL-object
        /// </summary>
        /// <param name="coreObject">The querried core object.</param>
        /// <param name="throwOnError"><c>true</c>: An exception is thrown if the core object could not be cast appropriately. <c>false</c>: the value <see cref="Category.Undef"/> is returned in this case.</param>
        /// <returns>Category of the block.</returns>
        public static Category GetTypeCategory(this ICoreObject coreObject, bool throwOnError = true)
        {
            // Objects matching no branch, such as a project object without a standard block flag,
            // stay Undef.
            var kind = Category.Undef;

            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            var type = Siemens.Welrator.PlcLanguages.EnvironmentKind.SPLCoreObjectEnvironment.GetCoreObjectEnvironmentType(coreObject);

            // Master copy takes priority over every other environment flag.
            if (type.HasFlag(SPLCoreObjectEnvironmentType.MasterCopy))
            {
                kind = Category.MasterCopy;
            }
            else if (type.HasFlag(SPLCoreObjectEnvironmentType.Library) && type.HasFlag(SPLCoreObjectEnvironmentType.UserLibraryType))
            {
                kind = Category.UserLibraryType;
            }
            else if (type.HasFlag(SPLCoreObjectEnvironmentType.Project))
            {
                if (type.HasFlag(SPLCoreObjectEnvironmentType.InstanceOfUserLibraryType))
                {
                    kind = Category.InstanceOfUserLibraryType;
                }
                else if (type.HasFlag(SPLCoreObjectEnvironmentType.InstanceOfSystemLibraryType))
                {
                    kind = Category.InstanceOfSystemLibraryElement;
                }
                else if (type.HasFlag(SPLCoreObjectEnvironmentType.StandardBlock))
                {
                    kind = Category.Standard;
                }
            }
            else if (type.HasFlag(SPLCoreObjectEnvironmentType.SystemLibraryType))
            {
                kind = Category.SystemLibraryElement;
            }
            return kind;
        }

        /// <summary>
        /// Computes the compatibility version from the CoreObject given.
        /// </summary>
        /// <param name="coreObject">Project, library or library master copy object.</param>
        /// <returns>The compatibility version of the object.</returns>
        public static Version GetCompatibilityVersion(this ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            IFeatureSetProvider fsp;
            var target = coreObject.GetTarget();

            // A controller target has no target of its own, so it is used as its own target.
            if (target == null && coreObject.IsTypeOf(ControllerTargetData.FullName))
                target = coreObject;

            if (target != null)
            {
                // Assumes target info exists for every target; a missing one throws
                // NullReferenceException.
                fsp = IecplUtilities.GetTargetInfo(target).FeatureSetProvider;
            }
            else if (coreObject.IsTypeOf(ProjectData.FullName) ||
                     coreObject.IsTypeOf(LibraryData.FullName) ||
                     coreObject.GetEnvironment().IsTypeOf(LibraryMasterCopyData.FullName) ||
                     coreObject.GetEnvironment().IsTypeOf(IECPLInstructionData.FullName) ||
                     coreObject.GetEnvironment().IsTypeOf(IECPLLibraryTypeData.FullName))
            {
                fsp = coreObject.LoadDlc<IFeatureSetProvider>("PlcLanguages.BlockLogic.FeatureSetProvider");
            }
            else
                throw new InvalidOperationException(string.Format("GetCompatibilityVersion - can't provide compatiblity version of context object {0} with environment object {1}", coreObject, coreObject.GetEnvironment()));

            return fsp.GetFeatureSet<IProjectCompatibilityFeatureSet>().ProjectVersion();
        }

        /// <summary>
        /// Returns the 'know how protection' status of the specified object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check.</param>
        /// <returns><c>True</c> if <see cref="coreObject"/> is know how protected, and false otherwise.</returns>
        public static bool IsKnowHowProtected(this ICoreObject coreObject)
        {
            // Relies on the protection enum being ordered, so KnowHow and every stronger mode
            // count as protected.
            return coreObject is not null && coreObject.GetCoreProtection() >= Siemens.Automation.ObjectFrame.ProtectionMode.KnowHow;
        }

        /// <summary>
        /// Returns the 'write protection' status of the specified object.
        /// </summary>
        /// <param name="coreObject">CoreObject to check.</param>
        /// <returns><c>True</c> if <see cref="coreObject"/> is write protected, and false otherwise.</returns>
        public static bool IsWriteProtected(ICoreObject coreObject)
        {
            // A null object reports as write protected.
            return coreObject is null || coreObject.GetIECPLExpandoData("WriteProtection", false);
        }

        /// <summary>
        /// Flags the block so that the make renumbers it, rather than another block, where its number is taken
        /// (the make reads and clears the flag).
        /// </summary>
        public static void SetPreferablyRenumbered(this ICoreObject block)
        {
            block.SetIECPLExpandoData("PreferablyRenumbered", true);
        }

        /// <summary>
        /// Sets the protection mode and (possibly) password for the specified object (and its children).
        /// </summary>
        /// <param name="coreObject">CoreObject to set the mode for.</param>
        /// <param name="mode">The mode to set.</param>
        /// <param name="password">The (possible) password to set.</param>
        public static void SetProtection(this ICoreObject coreObject, Automation.ObjectFrame.ProtectionMode mode, string password = null)
        {
            var coreAttributes = coreObject.GetCoreAttributes();
            // Any nonzero mode counts as know-how protection.
            coreAttributes.IsKnowHowProtected = mode != 0;
            coreAttributes.Protection = mode;
            if (mode == 0)
            {
                // A password is never cleared when protection stays on and no new password is
                // given.
                coreAttributes.Password = null;  // to make sure that a new password is set if Protection changes back to mode 2
            }
            else if (password != null)
            {
                coreAttributes.Password = password;
            }
        }

        /// <summary>
        /// Converts block attribute to string.
        /// </summary>
        public static string AsString(this Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute attribute)
        {
            return EnumConverter.ToString(attribute);
        }

        /// <summary>
        /// Converts block type to string.
        /// </summary>
        public static string AsString(this BlockClass blockType)
        {
            return EnumConverter.ToString(blockType);
        }

        /// <summary>
        /// Converts scope to string.
        /// </summary>
        public static string AsString(this PlcScope scope)
        {
            return EnumConverter.ToString(scope);
        }

        /// <summary>
        /// This method tells if some Openness mode is active by throwing no exception.
        /// Quit copied from ObjectFrame.Extensions.CoreObjectExtentions.GetOpennessModeActive (2013)
        /// </summary>
        /// <param name="dlcLocater"></param>
        public static bool IsOpennessModeActive(this DlcLocater dlcLocater)
        {
            var engineeringState = ServiceContainer.GetStandardService<Siemens.Automation.Openness.State.IEngineeringState>(dlcLocater.WorkingContext);
            return engineeringState?.ExternalApplicationMode ?? false;
        }

        /// <summary>
        /// Returns the CoreObject of the top level TO DB (e.g. for synchronized axes).
        /// </summary>
        /// <param name="technologicalDataBlock">PLC tag table</param>
        /// <returns>the TO DB or null, if the TO DB is not a technological OD DB</returns>
        public static Automation.ObjectFrame.ICoreObject GetTopLevelTechnologicalObject(this Automation.ObjectFrame.ICoreObject technologicalDataBlock)
        {
            // Recurses up the parent chain until an object has no parent TO; each call throws if
            // an ancestor is not a TO data block.
            var parent = technologicalDataBlock.GetParentLevelTechnologicalObject();
            if (parent != null)
                return parent.GetTopLevelTechnologicalObject();

            return technologicalDataBlock;
        }

        /// <summary>
        /// Returns the CoreObject of the parent level TO DB (e.g. for synchronized axes) for a given TO DB.
        /// </summary>
        /// <param name="technologicalDataBlock">PLC tag table</param>
        /// <exception cref="ArgumentException">Is thrown if the input parameter is no technological OD DB.</exception>
        /// <returns>the TO DB or null, if the TO DB is at the top level</returns>
        public static Automation.ObjectFrame.ICoreObject GetParentLevelTechnologicalObject(this Automation.ObjectFrame.ICoreObject technologicalDataBlock)
        {
            if (technologicalDataBlock == null)
                throw new ArgumentNullException(nameof(technologicalDataBlock));

            if (!technologicalDataBlock.IsTypeOf(TechnologicalDataBlockData.FullName))
                throw new ArgumentException("technologicalDataBlock has to be an TO data block!");

            var bracketGroupRelationId = Automation.ObjectFrame.Meta.RelationId.Undefined;
            // Online and offline TO data blocks use different relations to reach their parent
            // group.
            if (technologicalDataBlock.IsScopeNotOffline())
                bracketGroupRelationId = OnlineTechnologicalDataBlockData.ChildToParentBracketGroupForSwObjects;
            else
                bracketGroupRelationId = TechnologicalDataBlockData.ChildToParentBracketGroupForSwObjects;

            var parentObjects = technologicalDataBlock.GetFirstLinkedObject(bracketGroupRelationId);

            // Returns null when no bracket group link exists, which marks the top level.
            return parentObjects?.GetParent();
        }

        /// <summary>
        /// Helper method to get the default feedbackContext.
        /// </summary>
        /// <param name="workingContext">WorkingContext property of CoreObject.</param>
        /// <returns>The defaultFeedbackContext.</returns>
        [Obsolete("Please try to use direct access to IFeedbackService.DefaultContext (e.g. VELVOTROInfo.Services.Feedback.DefaultContext). The FeedBack service is a singleton in PE")]
        public static Automation.CommonServices.IFeedbackContext GetDefaultFeedbackContext(this Automation.Basics.IWorkingContext workingContext)
        {
            if (workingContext == null)
                throw new ArgumentNullException(nameof(workingContext));

            return workingContext.GetCommonService<Siemens.Automation.CommonServices.IFeedbackService>().DefaultContext;
        }
        /// <summary>
        /// Provides a method, which sends the information about creation (occurs when a block is inserted) of a block to the defined service.
        /// </summary>
        /// <param name="block">Block, which is inserted.</param>
        /// <param name="hookingContext">The context of hooking.</param>
        public static bool ExecuteCreateHook(this IBlockBase block, HookingContext hookingContext)
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));

            var dlcLocater = block.DlcLocater();
            string serviceId = dlcLocater.GetCommonService<ICompilerDescriptionService>().GetCreateHook(block, hookingContext);
            var createHookApplied = false;

            // An empty service id means no registered hook; the unregistered hooks below still
            // run.
            if (!string.IsNullOrEmpty(serviceId))
            {
                var createHook = dlcLocater.TryLoadDlc<IIECPLCreateHook>(serviceId);
                // A service id naming a DLC that cannot be loaded or cast also lands here.
                if (createHook == null)
                    throw new InvalidOperationException("DLC with serviceId '" + serviceId + "' doesn't implement interface IIECPLCreateHook");

                createHook.OnCreate(block, hookingContext);
                createHookApplied = true;
            }
            // The unregistered hook always runs after the registered one, then the block state is
            // invalidated so both hooks' changes are seen.
            ExecuteNotOfficiallyRegisteredCreateHooks(block, hookingContext);
            block.ObjectState.Invalidate();

            // True reports only the registered hook; the unregistered one does not affect the
            // result.
            return createHookApplied;
        }

        private static void ExecuteNotOfficiallyRegisteredCreateHooks(IBlockBase block, HookingContext hookingContext)
        {
            // at the moment it's necessary that the multiInstanceSupport is informed
            // about creation to initialize additional properties like visibility and observability
            // BEWARE: Can't use OFFICIAL IIECPLCreateHook.OnCreate because the service has to have
            // an ORDERING given by the compilerDescription.xml.
            // This hook is not applied on "OnImport" which is necessary for import with TypeUpdate.
            // (see FB 73524)
            var cc = IEPCLExtensions.DlcLocater(block);
            // Missing service is skipped silently.
            cc.TryLoadDlc<IIECPLCreateHook>("Siemens.Welrator.Tech.MultiInstanceSupport.DOL.MultiInstanceService")?.OnCreate(block, hookingContext);
        }

        /// <summary>
        /// Tries to resolve subType, fwVersion and basic data of a cardreader object.
        /// </summary>
        /// <param name="cardReader">The cardreader object.</param>
        /// <param name="subType">Target <c>subType</c></param>
        /// <param name="configObjectTypeName">The name of the welrator memory card resolved from the cardreader.</param>
        /// <param name="configObjectTypeVersion">The version of the welrator memory card resolved from the cardreader.</param>
        /// <param name="orderNumber">The order number of the welrator memory card resolved from the cardreader.</param>
        /// <param name="fwVersion">The firmware version of the welrator memory card resolved from the cardreader.</param>
        /// <returns>A value indicating whether resolving the data was successful.</returns>
        [Obsolete("Please use PlcVersionInfo.TryCreateOnlineFromHcwn instead")]
        public static bool ResolveCardReaderData(ICoreObject cardReader, out string subType, out string configObjectTypeName, out string configObjectTypeVersion, out string orderNumber, out string fwVersion)
        {
            // Every out value stays null for non-card-reader objects and when the card query
            // fails.
            var success = false;
            subType = null;
            configObjectTypeName = null;
            configObjectTypeVersion = null;
            orderNumber = null;
            fwVersion = null;

            if (cardReader.IsTypeOf(CardReaderSlotData.FullName))
            {
                if (IecplUtilitiesFacade.Instance.IsWelratorMemoryCardContext(cardReader))  // SiMemory card
                {
                    var workingContext = cardReader.GetWorkingContext();
                    var hwcnBasicsFacade = workingContext.GetCommonService<IHwcnBasicsFacade>();

                    // The call writes its result back into this collection under
                    // "ConfigObjectTypeInfo", read below.
                    var parameterCollection = new Automation.Basics.NameObjectCollection(4)
                    {
                        { "CardReaderObject", cardReader }
                    };

                    hwcnBasicsFacade.CallMethod("GetConfigObjectTypeInfoFromSDCard", "IECPL", parameterCollection, out object success1);
                    if ((bool)success1)
                    {
                        var typePropertyService = workingContext.LoadDlc<ITypePropertyService>("Siemens.Welrator.HwConfiguration.Basics.Meta.TypePropertyService");

                        var configObjectTypeInfo = (IConfigObjectTypeInfo)(parameterCollection["ConfigObjectTypeInfo"]);
                        configObjectTypeName = configObjectTypeInfo.Name;
                        configObjectTypeVersion = configObjectTypeInfo.Version.ToString();

                        // Each property is optional; a missing one leaves its out value null while
                        // success stays true.
                        if (typePropertyService.TryGetProperty<string>(configObjectTypeInfo, "FwVersion", out string ffs))
                        {
                            fwVersion = ffs;
                        }

                        if (typePropertyService.TryGetProperty<string>(configObjectTypeInfo, "OrderNumber", out ffs))
                        {
                            orderNumber = ffs;
                        }
                        if (typePropertyService.TryGetProperty<string>(configObjectTypeInfo, "Subtype", out ffs))
                        {
                            subType = ffs;
                        }
                        success = true;
                    }
                }
                else if (IecplUtilitiesFacade.Instance.IsMicroMemoryCardContext(cardReader))  // Micro memory card
                {
                    // Card types without readable data get a fixed family subtype and a
                    // placeholder order number.
                    subType = "S7300.CPU";
                    orderNumber = "6ES7 3XX-XXXXX-XXXX";
                    success = true;
                }
                else  // FEPROM card
                {
                    subType = "S7400.CPU";
                    orderNumber = "6ES7 4XX-XXXXX-XXXX";
                    success = true;
                }
            }

            return success;
        }
    }
}
