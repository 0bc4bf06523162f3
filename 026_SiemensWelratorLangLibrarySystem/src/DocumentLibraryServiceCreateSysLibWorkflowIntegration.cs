using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;
using DlcBase = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase;
using Toolbox = Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// <para>
    /// Implementation of the system library creation workflow integration interface. This implementation is used to interact with the document library service during
    /// system library creation workflow.
    /// </para>
    /// </summary>
    class DocumentLibraryServiceCreateSysLibWorkflowIntegration : DlcBase, IDocumentLibraryServiceCreateSysLibWorkflowIntegration
    {
        /// <summary>
        /// Holds the outcome of creating the service in Attach. Every public method that uses the
        /// service returns this result when it has errors, without using the service.
        /// </summary>
        Result m_Result;
        IDocumentLibraryService m_DocumentLibraryService;

        protected override void Attach()
        {
            base.Attach();

            (m_Result, m_DocumentLibraryService) = WorkingContext.DlcResolver.Get<IDocumentLibraryServiceFactory>().Create();
            // After a failed creation the overwrite step is skipped, so the service is never
            // passed on in an incomplete state.
            if (m_Result.HasErrors)
            {
                return;
            }

            IOverwriteSystemLibraryCreation overwrite =
                WorkingContext.DlcResolver.Get<IOverwriteSystemLibraryCreation>();

            overwrite.Overwrite(m_DocumentLibraryService);
        }

        /// <summary>
        /// <para>
        /// Imports the content of a library file into the existing document library.
        /// </para>
        /// </summary>
        /// <param name="fileInfo">
        /// <para>
        /// The file containing the library content (any library file).
        /// </para>
        /// </param>
        /// <param name="libraryDirectory">
        /// <para>
        /// The path of the directory containing the referenced files.
        /// </para>
        /// </param>
        /// <param name="libraryName">
        /// <para>
        /// The library name the given file belongs to.
        /// </para>
        /// </param>
        /// <returns>
        /// <para>
        /// A created <see cref="Result"/> instance. The <see cref="Result"/> indicates,
        /// if the import of the file has been successful or not.
        /// </para>
        /// </returns>
        public Result HandleLibraryFile(IFileInfoWrapper fileInfo, string libraryDirectory, string libraryName)
        {
            // Argument problems are reported as error results rather than exceptions. They are
            // checked before the stored creation result, so they take precedence over it.
            if (!fileInfo.Exists)
            {
                return Result.CreateError("The file does not exist: " + fileInfo.FullName);
            }

            if (string.IsNullOrEmpty(libraryName))
            {
                return Result.CreateError("Library name is not set");
            }

            if (string.IsNullOrEmpty(libraryDirectory))
            {
                return Result.CreateError("LibraryDirectory is not set");
            }

            if (m_Result.HasErrors)
            {
                return m_Result;
            }

            var libraryFile = new LibraryFile(fileInfo, libraryDirectory, libraryName);

            // The creation result is copied rather than added to, so messages from one import do
            // not build up in the shared m_Result.
            Result importResult = m_Result.CreateCopy().Add(m_DocumentLibraryService.Import(libraryFile));

            return importResult;
        }
        /// <summary>
        /// <para>
        /// If external library elements are used within the project they have to be imported into the system library.
        /// After all files are imported the element names are validated and then the content is exported.
        /// </para>
        /// </summary>
        /// <param name="lcsResourceManager">
        /// <para>
        /// The PLC library generation resource manager. It will be used to check if the elements which are currently imported
        /// exist already in the project and are already generated in the project. 
        /// </para>
        /// </param>
        /// <returns>
        /// <para>The created <see cref="Result"/> instance. The <see cref="Result"/> indicates, if the operation has been successful or not.</para>
        /// </returns>
        public Result DoAfterAllLibraryFilesAreHandled(ILCSResourceManagerPrivate lcsResourceManager)
        {
            if (lcsResourceManager == null)
            {
                throw new ArgumentNullException(nameof(lcsResourceManager));
            }

            if (m_Result.HasErrors)
            {
                return m_Result;
            }
            ISplDocumentServiceTiaFactory splDocSvcTiaFactory = WorkingContext.DlcResolver.Get<ISplDocumentServiceTiaFactory>();

            ISplDocumentService splDocSvc = splDocSvcTiaFactory.CreateGlobalService(DocumentServiceFeatures.None);

            ILibraryDirectory directoryForExport = new DocumentServiceLibraryDirectory(splDocSvc); 

            var result = m_Result
                .CreateCopy();

            // The name check runs before the export so that a clash stops the export entirely. For
            // example, an external library element named A-Like fails when a project library
            // already uses that display name.
            if (SharedServices.FeatureToggles.FeatureNamedValueTypesPlcLibraryOnline.IsFeatureEnabled())
            {
                //check if there are duplicate elements when writing the system library
                //this check needs to be done before the actual export of new elements to make this check meaningful
                //it checks each object to be exported if another object with the same (display) name is already contained within the system library
                //if a PLC Library `A-Like`, resp. `A-Emu` is used in a project which already has a (not external) project library using the same (display) name
                //`A-Like`, resp. `A-Emu`, this function will return an error
                var libraryElementNameCheck = new LibraryElementNameCheck(lcsResourceManager);
                var checkResult = m_DocumentLibraryService.ValidateElementNameAlreadyUsed(libraryElementNameCheck);
                result.Add(checkResult);
                if (result.HasErrors)
                {
                    return result;
                }
            }

            // Export writes through the hash store, matching the hash validator used when the
            // library is loaded.
            IHashStore hashStorage = WorkingContext.DlcResolver.Get<IHashStore>();

            Result exportResult = m_DocumentLibraryService.Export(directoryForExport, hashStorage);
            
            return result 
                .Add(exportResult);
        }
        /// <summary>
        /// <para>
        /// Gets the library name from the library project.xml file.
        /// </para>
        /// </summary>
        /// <param name="libProj">
        /// <para>The library project XML file of the global library (e.g. PLC Library simulator).</para>
        /// <para>The xml content is expected to fulfill the IxsaLor library project XML schema.</para>
        /// </param>
        /// <returns>
        /// <para>The library name as defined in the library.</para>
        /// </returns>
        public string GetLibraryName(SecureXmlDocument libProj)
        {
            if (libProj == null)
            {
                throw new ArgumentNullException(nameof(libProj));
            }

            XmlNodeList node = libProj.GetElementsByTagName("LibraryName");

            // Only the first LibraryName element is read. Null is returned when the element is
            // missing.
            return node[0]?.InnerText;
        }

        /// <summary>
        /// <para>
        /// Determines whether a specified system library element is an external library element or not.
        /// </para>
        /// </summary>
        /// <param name="fullyQualifiedName">
        /// <para>
        /// The fully qualified name of the library element which will be tested.
        /// </para>
        /// </param>
        /// 
        /// <returns>
        /// <para>
        /// <c>true</c> if the specified system library element is an external library element; otherwise <c>false</c>.
        /// </para>
        /// </returns>
        /// <exception cref="ArgumentException">
        /// <para>
        /// Thrown if the specified fully qualified name is either <c>null</c> or an empty string.
        /// </para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>
        /// Thrown if the system library could not be build.
        /// </para>
        /// </exception>
        public bool IsExternalElement(string fullyQualifiedName)
        {
            if (string.IsNullOrEmpty(fullyQualifiedName))
            {
                throw new ArgumentException("Fully qualified name cannot be null or empty.", nameof(fullyQualifiedName));
            }

            (Result result, ISystemLibrary library) = m_DocumentLibraryService.GetSystemLibrary();

            if (result.HasErrors)
            {
                throw new InvalidOperationException("Failed to create the system library: " + result);
            }

            var element = library.TryGetElement(new LibraryIdentifier(fullyQualifiedName));

            var internalElement = element as ISystemLibraryElementInternal;

            // Elements that are not found, or that do not implement the internal interface, count
            // as not external.
            return internalElement != null && internalElement.IsExternal;
        }

        public bool DisplayVersionsAreEqual(string left, string right)
        {
            // If either string fails to parse, the versions are reported as not equal, even when
            // both strings are identical.
            return LibraryDisplayVersion.TryParse(left, ParsingFlags.LeadingVOptional, out LibraryDisplayVersion leftVersion)
                && LibraryDisplayVersion.TryParse(right, ParsingFlags.LeadingVOptional, out LibraryDisplayVersion rightVersion)
                && leftVersion.Equals(rightVersion);
        }
    }
}
