/*
 * Imports a block document as a new version of a library type. GetCurrentInstance resolves the
 * file to import and picks a parser from its extension. The parser yields a name, and the type's
 * versions are then searched for an instance with that name inside the target's folder.
 * CreateNewInstance imports the objects through the import support provider and keeps the first
 * one. If the type has a default version that is not an IDocumentUserLibraryElement, the imported
 * block must match it in block type, language and fail-safe settings. GetVersionDetails merges the
 * provider's transfer messages into the caller's result and adds a success or failure message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers;
using Siemens.Welrator.Lang.Model.Blocks;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// Supports the import of block document as a version object with supported formats (e.g. AWL, BRIVOBEX, ...)
    /// </summary>
    internal class CreateVersionFromDocumentHandler : ByCopyCreateVersionFromDocumentSupport
    {
        private readonly IDocumentImportSupportProvider m_DocumentImportSupportProvider;
        private readonly IImportParserProvider m_ImportParserProvider;

        /// <summary>
        /// The providers are stored without null checks, so a null provider fails only when first
        /// used.
        /// </summary>
        public CreateVersionFromDocumentHandler(ITypeObject typeObject, IDocumentImportSupportProvider documentImportSupportProvider, IImportParserProvider importParserProvider) : base(typeObject)
        {
            m_DocumentImportSupportProvider = documentImportSupportProvider;
            m_ImportParserProvider = importParserProvider;
        }

        public override IInstanceObject GetCurrentInstance(DirectoryInfo directoryPath, string filename, IBrowsable targetEnvironment)
        {
            var documentHandlerFactory = m_DocumentImportSupportProvider.DocumentHandlerFactory;
            var docValidator = documentHandlerFactory.CreateImportDocumentValidator();

            // The validator decides which file in the directory, for the given name, is imported.
            var validFile = docValidator.GetImportSupportedFile(directoryPath, filename);

            // The format comes from the file extension; for example, "Pump.awl" gives "AWL".
            var importParser = m_ImportParserProvider.GetImportParser(GetExportFormat(validFile));

            // A null parser means no parser is registered for that extension. This is reported
            // with the MultipleMandatoryFileExtensions key and the file name.
            if (importParser == null)
            {
                throw new DocumentHandlerException("FeedbackOpenness", "Openness_Feedback_MultipleMandatoryFileExtensions", filename);
            }

            // The parsed name is matched against instance names. A null or empty name makes
            // GetInstanceObject return null.
            var typeName = importParser.Parse(validFile.FullName);

            return GetInstanceObject(typeName, targetEnvironment);
        }

        /// <inheritdoc/>
        public override CreateVersionDetails CreateNewInstance(DirectoryInfo directoryPath, string filename, IBrowsable targetEnvironment, NameObjectCollection additionalParams,
            VersionCreateTransferResult transferResult)
        {
            var documentHandlerFactory = m_DocumentImportSupportProvider.DocumentHandlerFactory;

            var (objectList, libTypeInfo, baseTransferResult) = m_DocumentImportSupportProvider.GetImportedObjects(directoryPath,
                filename, targetEnvironment, additionalParams, documentHandlerFactory.CreateVersionFromDocumentsValidatorProvider());

            // Only the first imported object is considered, and any further objects are ignored
            // here.
            var availableObject = objectList.FirstOrDefault();

            // An empty import still yields details. The null instance marks the result
            // SuccessfulWithErrors and adds the failure message.
            if (availableObject == null)
            {
                return GetVersionDetails(null, transferResult, baseTransferResult);
            }

            availableObject.TryGetService<ICoreObject>(out var currentCoreObject);
            currentCoreObject.TryGetService<IInstanceObject>(out var instanceObject);

            // The default version is the baseline that the imported block must be compatible with.
            var existingVersion = GetBaseVersion();

            // The compatibility check is skipped when there is no default version or it is a
            // document user library element. In that case, any imported instance is accepted.
            if (existingVersion != null && existingVersion is not IDocumentUserLibraryElement)
            {
                var existingVersionCoreObject = VersionCoreObjectProviderForExport.GetRequiredCoreObjectForExport(existingVersion);

                if (!CheckInstanceEquality(currentCoreObject, existingVersionCoreObject))
                {
                    // The message argument is the type's name, read through the name attribute
                    // adapter.
                    throw new DocumentHandlerException("FeedbackOpenness", "Openness_Feedback_FileContentIsNotCompatible",
                        (string)TypeObject.GetAdapter("Siemens.Automation.ObjectFrame.ICoreAttributes.Name").PropertyValue);
                }
            }
            return GetVersionDetails(instanceObject, transferResult, baseTransferResult);
        }

        /// <summary>
        /// Compares block type, then language compatibility, then fail-safe state, and returns
        /// false at the first mismatch.
        /// </summary>
        private bool CheckInstanceEquality(ICoreObject newInstanceType, ICoreObject existingInstanceType)
        {
            IIECPLObject newInstanceIECPLObject = IecplUtilities.GetIECPLObject(newInstanceType);
            IIECPLObject existingInstanceIECPLObject = IecplUtilities.GetIECPLObject(existingInstanceType);
            if (newInstanceIECPLObject.Blocktype != existingInstanceIECPLObject.Blocktype)
            {
                return false;
            }

            // Both languages are converted to the block handling enum so the comparison uses one
            // set of values.
            ProgrammingLanguage newInstanceBlockLanguage = newInstanceType.GetAttributeSet<IGeneralBlockSourceData>().BlockLanguage.ToBlockHandlingLanguage();
            ProgrammingLanguage existingInstanceBlockLanguage = existingInstanceType.GetAttributeSet<IGeneralBlockSourceData>().BlockLanguage.ToBlockHandlingLanguage();
            var isBlockLanguageCompatible = CheckIfBlockLanguageCompatible(newInstanceBlockLanguage, existingInstanceBlockLanguage);

            if (!isBlockLanguageCompatible)
            {
                return false;
            }

            var newInstanceFailsafeness = newInstanceType.GetAttributeSet<IFailSafe>();
            var existingInstanceFailsafeness = existingInstanceType.GetAttributeSet<IFailSafe>();
            // If both blocks lack the fail-safe attribute set, they are compatible. If only one
            // lacks it, they are not.
            if (existingInstanceFailsafeness == null && newInstanceFailsafeness == null)
            {
                return true;
            }
            if (existingInstanceFailsafeness == null || newInstanceFailsafeness == null)
            {
                return false;
            }
            // BrivobexFailsafe blocks compare fail-safe compliance, while every other language compares
            // the IsFailSafe flag.
            if (existingInstanceBlockLanguage == ProgrammingLanguage.BrivobexFailsafe)
            {
                // The existing version's language decides which flag is compared. For example, an
                // existing Brivobex block and a new BrivobexFailsafe block pass the language
                // check, and then IsFailSafe is compared.
                return (existingInstanceFailsafeness.IsFailsafeCompliant == newInstanceFailsafeness.IsFailsafeCompliant);
            }
            return (existingInstanceFailsafeness.IsFailSafe == newInstanceFailsafeness.IsFailSafe);
        }

        /// <summary>
        /// Brivobex and BrivobexFailsafe are treated as interchangeable. Every other language must match
        /// exactly.
        /// </summary>
        private bool CheckIfBlockLanguageCompatible(ProgrammingLanguage newInstanceBlockLanguage, ProgrammingLanguage existingInstanceBlockLanguage)
        {
            if (newInstanceBlockLanguage == ProgrammingLanguage.Brivobex || newInstanceBlockLanguage == ProgrammingLanguage.BrivobexFailsafe)
            {
                if (existingInstanceBlockLanguage == ProgrammingLanguage.Brivobex || existingInstanceBlockLanguage == ProgrammingLanguage.BrivobexFailsafe)
                {
                    return true;
                }
            }
            // Covers every pair outside the Brivobex family, and also a Brivobex-family language
            // paired with any other language.
            return (newInstanceBlockLanguage == existingInstanceBlockLanguage);
        }

        /// <summary>
        /// Mutates the caller's transfer result, creating its message list if it is null. The base
        /// state and messages are copied first. A null instance then forces SuccessfulWithErrors,
        /// overriding whatever state was copied.
        /// </summary>
        private CreateVersionDetails GetVersionDetails(IInstanceObject instanceObject, VersionCreateTransferResult versionCreateTransferResult, BaseTransferResult baseTransferResult)
        {
            if (versionCreateTransferResult.Messages == null)
            {
                versionCreateTransferResult.Messages = new List<string>();
            }

            if (baseTransferResult != null)
            {
                // The base state is applied before the instance check so that a failed creation
                // below can still override it.
                versionCreateTransferResult.State = baseTransferResult.State;
                var messages = baseTransferResult.Messages;

                if (messages != null &&
                    messages.Count > 0)
                {
                    versionCreateTransferResult.Messages.AddRange(messages);
                }
            }

            var libVersionComment = string.Empty;
            Siemens.Automation.CommonServices.Library.LibraryVersion libVersion = null;
            string messageKey;
            if (instanceObject == null)
            {
                messageKey = "Openness_FeedBack_InstanceCreationFail";
                versionCreateTransferResult.State = TransferResultState.SuccessfulWithErrors;
            }
            else
            {
                messageKey = "Openness_FeedBack_InstanceCreationSuccess";
                libVersionComment = "New version added";
                // Every successful import is proposed as version 0.0.1 with a fixed comment. A
                // failed one leaves both the comment empty and the version null.
                libVersion = new Siemens.Automation.CommonServices.Library.LibraryVersion(0, 0, 1);
            }

            var feedbackMessageKey = new MultiLanguageString(messageKey, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic._Implementation.Openness.FeedbackOpenness");

            // The feedback text is rendered with the invariant culture, whatever the user's UI
            // language.
            var feedbackMessage = feedbackMessageKey.ToString(CultureInfo.InvariantCulture);

            // Adding feedback message on UI
            versionCreateTransferResult.Messages.Add(feedbackMessage);

            var createVersionDetail = new CreateVersionDetails
            {
                InstanceObject = instanceObject,
                LibraryVersionComment = libVersionComment,
                LibraryVersion = libVersion
            };

            return createVersionDetail;
        }

        private string GetExportFormat(FileInfo file)
        {
            // The text after the first dot of the extension, upper-cased: ".brivobex" becomes "BRIVOBEX". An
            // empty extension throws an IndexOutOfRangeException.
            return file.Extension.Split('.')[1].ToUpper(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the instance object from input <paramref name="instanceName"/>.
        /// </summary>
        /// <param name="instanceName"> Source instance name for which instance object to be get from </param>
        /// <param name="targetEnvironment">target browsable in TIA</param>
        /// <returns>
        /// null , in case of instance creation fail
        /// Instance object on which <paramref name="instanceName"/> is being updated, in case of instance creation success.
        /// </returns>
        private IInstanceObject GetInstanceObject(string instanceName, IBrowsable targetEnvironment)
        {
            // Missing input returns null instead of throwing, and callers receive null as "no
            // instance found".
            if (string.IsNullOrEmpty(instanceName) || targetEnvironment == null)
            {
                return null;
            }

            targetEnvironment.TryGetService<ICoreObject>(out var ownerCoreObject);
            if (ownerCoreObject == null)
            {
                return null;
            }

            // Only instances inside the folder obtained from the owner's target are searched.
            var targetFolder = ownerCoreObject.GetTarget().GetService<IBrowsable>();
            var typeObjectVersions = TypeObject.GetVersions();

            // Get Targeted Instance objects
            foreach (var version in typeObjectVersions)
            {
                // Versions are walked in the order GetVersions returns them. The first instance
                // whose name matches exactly, case-sensitively, wins, even if later versions also
                // contain one.
                var instanceObjects = version.GetInstancesInside(targetFolder);

                foreach (var instanceObject in instanceObjects)
                {
                    if (instanceObject.CoreObject.GetName() == instanceName)
                    {
                        return instanceObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first version marked as default, or null when no version is.
        /// </summary>
        private IVersionObject GetBaseVersion()
        {
            IVersionObject version = null;
            var versions = TypeObject.GetVersions();

            foreach (var v in versions)
            {
                if (v.IsDefaultVersion())
                {
                    version = v;
                    break;
                }
            }
            return version;
        }
    }
}
