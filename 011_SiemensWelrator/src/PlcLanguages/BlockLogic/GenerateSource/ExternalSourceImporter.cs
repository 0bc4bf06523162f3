using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
/// <summary>
    /// Implementation of IExternalSourceImporter for controller targets of generic types.
    /// Takes into account name validation and provides generic description of the creation of the corresponding external source objects.
    /// </summary>
    internal class ExternalSourceImporter : IExternalSourceImporter
    {
        /// <summary>
        /// Imports a batch of files after checking every one first, so a bad file or a refused
        /// conflict stops the batch before anything is created.
        /// </summary>
        private readonly ExternalSourceNameValidator m_NameValidator;
        private INameConflictResolver m_NameConflictResolver;

        private IExternalSourceTarget m_Target;
        private IFeedbackContext m_FeedbackContext;

        /// <summary>
        /// Used for all conflicting sources in one call; Rename stays in effect unless the resolver
        /// returns another choice.
        /// </summary>
        private ImportBehaviour m_ImportBehavior = ImportBehaviour.Rename;
        private List<object> m_ImportedObjects = new List<object>();

        internal INameConflictResolver NameConflictResolver
        {
            get { return m_NameConflictResolver; }
            set { m_NameConflictResolver = value; }
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="target">
        /// Target providing information about the place (folder) at which external sources are created and a factory needed to create alternative source objects. 
        /// </param>
        /// <param name="nameService">
        /// name service needed to 
        /// a) exclude naming duplications and
        /// b) to create a source object if no specialized factory is provided.
        /// </param>
        /// <param name="feedbackContext">
        /// Feedback context
        /// </param>
        public ExternalSourceImporter(IExternalSourceTarget target, IExternalSourceNameService nameService, IFeedbackContext feedbackContext)
        {
            m_NameValidator = new ExternalSourceNameValidator(nameService);
            m_Target = target;
            m_FeedbackContext = feedbackContext;
        }

        /// <see cref="IExternalSourceImporter.Import(IList{KeyValuePair{string, string}})"/>
        public IList<IExternalSource> Import(IList<KeyValuePair<string, string>> externalSourcesToImport)
        {
            // Every path and name is validated up front; an exception here leaves the project
            // unchanged.
            List<ExternalSourceImportParameter> importParameters = new List<ExternalSourceImportParameter>();

            foreach (var pair in externalSourcesToImport)
            {
                string filePath = pair.Key;
                string desiredName = pair.Value;
                importParameters.Add(CreateImportParameter(filePath, desiredName));
            }

            List<IExternalSource> result = new List<IExternalSource>();

            foreach (ExternalSourceImportParameter parameter in importParameters)
            {
                if (parameter.AlreadyExists)
                {
                    // The user is asked once, at the first conflicting name, and that choice
                    // applies to every later conflict in the batch.
                    if (m_NameConflictResolver.ResolveNameConflict())
                    {
                        m_ImportBehavior = m_NameConflictResolver.ImportBehaviour;

                        // Catching Open -> Replace with the same name, but outside of context, but inside same scope (e.g. FB with the same name but inside other unit or AWL folder is inside OB)
                        if (m_ImportBehavior == ImportBehaviour.Replace &&
                            IsAnyConflictOutsideContext(importParameters))
                        {
                          m_FeedbackContext.TitleMultiLanguageString = new MultiLanguageString("BL_OBJECT_UNSUPPORTED_TITLE_TEXT", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic");
                          m_FeedbackContext.Log("FeedbackBlocklogic", "BL_REPLACE_EXTERNAL_SOURCE_OUTSIDE_CONTEXT_NOT_SUPPORTED", DisplayStrategy.Blocking);
                          return result;
                        }
                    }
                    else
                    {
                        // then don't continue
                        return result;
                    }
                    // entering the optionally chosen conflict resolving behaviours (e.g. Overwrite, Rename Source Import)
                    break;
                }
            }

            foreach (ExternalSourceImportParameter parameter in importParameters)
            {
                IExternalSource externalSource = Import(parameter);
                result.Add(externalSource);
            }

            return result;
        }

        private IExternalSource Import(ExternalSourceImportParameter parameter)
        {
            string filePath = parameter.FilePath;
            string desiredName = parameter.DesiredName;
            bool alreadyExists = parameter.AlreadyExists;

            IExternalSource externalSource;

            // Replace overwrites the existing object's file; otherwise a new object is created
            // and, on a conflict, renamed so the names stay unique.
            if (alreadyExists && m_ImportBehavior == ImportBehaviour.Replace)
            {
                externalSource = this.m_Target.OverwriteExternalSource(desiredName, filePath);
            }
            else
            {
                externalSource = this.m_Target.CreateSourceInstance(filePath);
                externalSource.Name = desiredName;

                if (alreadyExists && m_ImportBehavior == ImportBehaviour.Rename)
                {
                    externalSource.SetUniqueName();
                }
            }

            // Set for both new and replaced sources so the subtype always matches the imported
            // file.
            externalSource.FileExtension = parameter.FileExtension;

            m_ImportedObjects.Add(externalSource.Instance);

            return externalSource;
        }

        /// <summary>
        /// Checks the file and the desired name and creates the import parameter.
        /// </summary>
        private ExternalSourceImportParameter CreateImportParameter(string filePath, string desiredName)
        {
            if (!System.IO.File.Exists(filePath))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_FileNotExist",
                    new List<MultilingualText>{(MultilingualText)filePath}.ToArray());
            }

            // The extension is lower-cased and stripped of its dot, e.g. "Main.BRIVOBEX" gives "brivobex".
            string fileExtension = Path.GetExtension(filePath).ToLowerInvariant().TrimStart('.');
            if (!IsValidExternalSourceFileExtension(fileExtension, m_Target.IsTargetSupportsAwl))
            {
              throw new UserException("FeedbackOpenness", "Openness_FeedBack_ExtensionNotSupported",
                  new List<MultilingualText>{(MultilingualText)fileExtension}.ToArray());
            }

            // The name is trimmed before validation, so surrounding spaces cannot make a duplicate
            // look unique.
            desiredName = desiredName.Trim();

            bool alreadyExists = false;

            ExternalSourceValidationResult nameValidationResult = m_NameValidator.Validate(desiredName);
            // A taken name is not an error here; the conflict is resolved later. Any other failed
            // validation throws.
            if (nameValidationResult == ExternalSourceValidationResult.NameNotUnique)
            {
                alreadyExists = true;
            }
            else if (nameValidationResult != ExternalSourceValidationResult.Valid)
            {
                ExternalSourceResourceManager.ThrowUserException(nameValidationResult);
            }

            return new ExternalSourceImportParameter { DesiredName = desiredName, FilePath = filePath, FileExtension = fileExtension, AlreadyExists = alreadyExists };
        }

        private bool IsAnyConflictOutsideContext(List<ExternalSourceImportParameter> importParameters)
        {
            foreach (ExternalSourceImportParameter item in importParameters)
            {
                if (item.AlreadyExists && m_Target.IsExternalSourceExistsUnderPlcOrAnotherUnit(item.DesiredName))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsValidExternalSourceFileExtension(string fileExtension, bool isTargetSupportsAwl)
        {
            // .awl is accepted only when the target supports AWL; brivobex, db and udt are always
            // accepted.
            return (fileExtension.Equals("awl") && isTargetSupportsAwl) ||
                fileExtension.Equals("brivobex") ||
                fileExtension.Equals("db") ||
                fileExtension.Equals("udt");
        }

        /// <summary>
        /// Imported external source objects
        /// </summary>
        public System.Collections.Generic.IEnumerable<object> ImportedObjects
        {
            // Yields lazily from the live list, so sources imported later in the batch also
            // appear.
            get 
            {
                foreach (var item in m_ImportedObjects)
                {
                    yield return item;
                }
            }
        }

        internal struct ExternalSourceImportParameter
        {
            public string FilePath;
            public string FileExtension;
            public string DesiredName;
            public bool AlreadyExists;
        }
    }
}
