using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryInfo;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DlcBase = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase;
using Toolbox = Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// <para>
    /// Implementation of the system library merge workflow integration interface. This implementation is used to interact with the document library service during
    /// system library merge workflow.
    /// </para>
    /// </summary>
    class DocumentLibraryServiceMergeSysLibWorkflowIntegration : DlcBase, IDocumentLibraryServiceMergeSysLibWorkflowIntegration
    {
        /// <summary>
        /// Holds the outcome of creating the service in Attach. Every public method returns it
        /// unchanged when it has errors.
        /// </summary>
        Result m_Result;
        IDocumentLibraryService m_DocumentLibraryService;

        protected override void Attach()
        {
            base.Attach();

            (m_Result, m_DocumentLibraryService) = WorkingContext.DlcResolver.Get<IDocumentLibraryServiceFactory>().Create();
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
        /// Imports the content of a library with validation.
        /// </para>
        /// </summary>
        /// <param name="workingContext">
        /// <para>
        /// The working context for the operation.
        /// </para>
        /// </param>
        /// <returns>
        /// <para>
        /// A created <see cref="Result"/> instance. The <see cref="Result"/> indicates,
        /// if the import of the file has been successful or not.
        /// </para>
        /// </returns>
        public Result HandleLibrary(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            if (m_Result.HasErrors)
            {
                return m_Result;
            }

            // Services are resolved from the working context that was passed in, not from this
            // DLC's own context, unlike in DoAfterAllLibrariesAreHandled.
            ISplDocumentServiceTiaFactory splDocSvcTiaFactory = workingContext.DlcResolver.Get<ISplDocumentServiceTiaFactory>();

            ISplDocumentService splDocSvc = splDocSvcTiaFactory.CreateGlobalService(DocumentServiceFeatures.None);

            ILibraryDirectory directoryForImport = new DocumentServiceLibraryDirectory(splDocSvc);

            IHashValidator hashValidator = workingContext.DlcResolver.Get<IHashValidator>();

            // The creation result is copied before the import result is added, so repeated calls
            // do not collect messages in m_Result.
            return m_Result.CreateCopy().Add(m_DocumentLibraryService.ImportAndValidateConsistency(directoryForImport, hashValidator));
        }
        /// <summary>
        /// <para>
        /// If external library elements are used within the project they have to be imported into the system library.
        /// After all libraries are imported the element names are validated and then the content is exported.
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
        public Result DoAfterAllLibrariesAreHandled(ILCSResourceManagerPrivate lcsResourceManager)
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

            // The duplicate name check has to run before the export so that a clash returns early
            // and nothing is written.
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

            IHashStore hashStorage = WorkingContext.DlcResolver.Get<IHashStore>();

            // The export records content hashes in the hash store, and later imports check them
            // with the hash validator.
            Result exportResult = m_DocumentLibraryService.Export(directoryForExport, hashStorage);
            
            return result 
                .Add(exportResult);
        }
    }
}
