using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.DAC
{
    /// <summary>
    /// Base for all block builders (see concrete implementation)
    /// </summary>
    /// <remarks>
    /// Suggested usage:
    /// 1. construct an object via the builder factory, and ask the object for the data to be written into it.
    /// 2. with these data you can create your ICoreObject.
    /// 5. set this ICoreObject into the object
    /// </remarks>
    internal abstract class BlockBuilder
    {
        /// <summary>
        /// Setup attributes of the block header in the specified dictionary
        /// </summary>
        /// <param name="initialAttributeSets">
        /// The dictionary to be set up with attributes of 'PlcHeaderData'.
        /// </param>
        /// <param name="initialValues">
        /// The existing or preset attribute values
        /// </param>
        public static void SetupHeader(PEDictionary<Type, PEDictionary<string, object>> initialAttributeSets, NameObjectCollection initialValues)
        {
            // Set initial values
            PEDictionary<string, object> headerInit = new PEDictionary<string, object>();
            // Only header values that are present are copied; a missing key leaves the attribute
            // out instead of setting null.
            string strValue = (string)initialValues["HeaderAuthor"];
            if (strValue != null)
            {
                headerInit.Add("HeaderAuthor", strValue);
            }
            strValue = (string)initialValues["HeaderFamily"];
            if (strValue != null)
            {
                headerInit.Add("HeaderFamily", strValue);
            }
            strValue = (string)initialValues["HeaderName"];
            if (strValue != null)
            {
                headerInit.Add("HeaderName", strValue);
            }
            strValue = (string)initialValues["HeaderVersion"];
            if (strValue != null)
            {
                headerInit.Add("HeaderVersion", strValue);
            }
            // The header set is registered only when at least one value exists, so an empty
            // dictionary is never added.
            if (headerInit.Count > 0)
            {
                initialAttributeSets.Add(typeof(VelvoTroHeaderData), headerInit);
            }
        }

        /// <summary>
        /// Creates a Dictionary with initial values for the timestamps according to the current date and time
        /// </summary>
        /// <param name="time">the current date and time</param>
        /// <param name="internalData">the internal data object if it already exists</param>
        public static PEDictionary<string, object> SetupTimeStampData(DateTime time, InternalData internalData = null)
        {
            // Capacity for the eight timestamp entries below, plus one.
            PEDictionary<string, object> timeStampAttributes = new PEDictionary<string, object>(9);
            //an existing internal data object contains the original backups of the timestamps
            //initial set this values, so that aren't overwritten anytime later by ImportInternalData.
            //If a timestamp is not backuped in the internal data object, it is initialized with the current time.
            if (internalData != null)
            {
                var originalData = internalData.Timestamps;
                // Backed-up timestamps win over the current time so a later internal data import
                // does not overwrite them; missing optional ones fall back to time.
                timeStampAttributes.Add("CodeModified", originalData.ContainsKey("CodeModified") ? originalData["CodeModified"] : time);
                // Always equal to CodeModified, whichever source it came from.
                timeStampAttributes.Add("LoadRelevantModified", timeStampAttributes["CodeModified"]);
                // Modified and InterfaceModified are read without a presence check, so the backup
                // must contain them or the lookup fails.
                timeStampAttributes.Add("Modified", originalData["Modified"]);
                timeStampAttributes.Add("InterfaceModified", originalData["InterfaceModified"]);
                timeStampAttributes.Add("ParameterModified", originalData.ContainsKey("ParameterModified") ? originalData["ParameterModified"] : time);
                // OMSpTypeModified is never restored and always takes the given time.
                timeStampAttributes.Add("OMSpTypeModified", time);
                timeStampAttributes.Add("StructureModified", originalData.ContainsKey("StructureModified") ? originalData["StructureModified"] : time);
                // 10.7.2021, BUGFIX(AP11818): set OffsetRelevantModified to same value as InterfaceModified. Otherwise, after first compile, timestamp OffsetRelevantModified will be change
                // compared to original value.
                timeStampAttributes.Add("OffsetRelevantModified", originalData["InterfaceModified"]);
            }
            else
            {
                // A new block without backup gets the same time in every timestamp.
                timeStampAttributes.Add("CodeModified", time);
                timeStampAttributes.Add("LoadRelevantModified", time);
                timeStampAttributes.Add("Modified", time);
                timeStampAttributes.Add("InterfaceModified", time);
                timeStampAttributes.Add("ParameterModified", time);
                timeStampAttributes.Add("OMSpTypeModified", time);
                timeStampAttributes.Add("StructureModified", time);
                timeStampAttributes.Add("OffsetRelevantModified", time);
            }
            return timeStampAttributes;
        }

        /// <summary>
        /// Create a Dictionary with initial values for the configuration for service VelvoTroMakeConfiguration
        /// </summary>
        /// <param name="language">needed to determinated the responsible client for ProDiag blocks</param>
        /// <param name="isPlusCodeBlock">needed to set plus standard configuration</param>
        /// <returns>Prefilled Dictionary</returns>
        internal static PEDictionary<string, object> SetupMakeDataInitializer(ProgrammingLanguage language = ProgrammingLanguage.NotSpecified, bool isPlusCodeBlock = false)
        {
            // Plus code blocks additionally include dependent read-only objects in the make level.
            MakeLevel level = MakeLevel.AllCoreAttributesExceptContentAndOptional | MakeLevel.DependentCoreObjects | (isPlusCodeBlock ? MakeLevel.DependentReadOnlyObjects : MakeLevel.None);
            PEDictionary<string, object> makeDataInitializer = new PEDictionary<string, object>()
            {
                {"Level", level},
                {"SeqIndex", (ushort)2}
            };
            //needed for blocks using  brivobex+ functionality
            if ((language == ProgrammingLanguage.ST) || (language == ProgrammingLanguage.Uni))
            {
                // ST and Uni blocks are assigned to the ProDiag client.
                makeDataInitializer.Add("ResponsibleClient", "ProDiag");
            }
            return makeDataInitializer;
        }

        /// <summary>
        /// Set all initial values in the provided block object that are parameterized, except the interface and ExternalSources
        /// </summary>
        /// <remarks>
        /// To be called only for new blocks -> ignore IChangedInfo
        /// </remarks>
        /// <param name="block">
        /// The block object ("business logic") to be initialized
        /// </param>
        /// <param name="initialValues">
        /// A name - object collection with initial values.
        /// </param>
        /// <param name="activateSignatureUsage">
        /// trigger call to ActivateSignatureUsage, that set initial values for IsStructureVerified and
        /// IsInterfaceVerified in MemoryLayoutSignature.
        /// </param>
        /// <param name="setPrefRenumbered">
        /// Whether the block should be set as preferably renumbered if AutoNumber is true. <br/>
        /// Intended to be possibly set to false for OMS DBs since we decided to only implement this for OM but not IS. <br/>
        /// For priorly created and released (e.g. from a libraries version) block instances data set via initialValues overrules this param.
        /// </param>
        internal static void SetFinalData(ICoreObject block, NameObjectCollection initialValues, bool activateSignatureUsage, bool setPrefRenumbered = true)
        {
            // Title and comment are applied before renumbering and signature activation.
            SetTitle(block, initialValues);
            SetComment(block, initialValues);
            if (setPrefRenumbered)
            {
                // Blocks created by the UI are not marked for renumbering here.
                if (initialValues["CreatedByUI"] == null)
                {
                    SetPreferablyRenumbered(block);
                }
            }
            if (activateSignatureUsage)
            {
                ActivateSignatureUsage(block, initialValues);
            }
        }

        /// <summary>
        /// Trigger call to ActivateSignatureUsage, that set initial values for IsStructureVerified and IsInterfaceVerified in MemoryLayoutSignature
        /// </summary>
        internal static void ActivateSignatureUsage(ICoreObject block, NameObjectCollection initialValues)
        {
            //in case of OverwriteSignature we should not use ActivateSignatureUsage because our values in the initialValues are to be used
            if (initialValues["OfName"] != null)
            {
                return;
            }
            // Assumes the block provides the signature reset service.
            IMemoryLayoutSignatureReset mls = block.GetService<IMemoryLayoutSignatureReset>();
            mls.ActivateSignatureUsage();
        }

        private static void SetTitle(ICoreObject block, NameObjectCollection initialValues)
        {
            string title = (string)initialValues["Title"];

            if (!string.IsNullOrEmpty(title))
            {
                ICoreAttributes attributeSet = block.GetAttributeSet<ICoreAttributes>();
                // The title is written into the block's Comment core text attribute.
                CoreTextAttribute titleAttribute = attributeSet.Comment;
                ICoreObject category = titleAttribute.GetCategory(block);
                // A text without category gets one first so the language-specific entry can be
                // stored.
                if (category == null)
                {
                    category = CommentUtilities.GetOrCreateCategory(block.Context, false);
                    titleAttribute.UseCategory(category);
                }
                titleAttribute[CommentUtilities.CurrentProjectLanguage(block.Context)] = title;
                // The attribute is written back so the change takes effect on the attribute set.
                attributeSet.Comment = titleAttribute;
            }
        }

        /// <summary>
        ///     Sets the Comment if not empty
        /// </summary>
        /// <param name="block"> Block which feature should be changed.</param>
        /// <param name="initialValues">A name - object collection with initial values.</param>
        private static void SetComment(ICoreObject block, NameObjectCollection initialValues)
        {
            string comment = (string)initialValues["Comment"];
            if (!String.IsNullOrEmpty(comment))
            {
                // The comment is set through a newly created categorized text on the block, not
                // through the attribute set.
                ICoreText desc = CommentUtilities.CreateCategorizedCoreText(block, true);
                desc[CommentUtilities.CurrentProjectLanguage(block.Context)] = comment;
            }
        }

        /// <summary>
        ///     Sets the UsingNamespace if True
        /// </summary>
        /// <param name="block"> Block which feature should be changed.</param>
        /// <param name="initialValues">A name - object collection with initial values.</param>
        private static void SetNamespaceUsage(ICoreObject block, NameObjectCollection initialValues)
        {
            object value;
            if ((value = initialValues["HasNamespace"]) != null)
            {
                // Only true is written; a false value leaves the attribute untouched.
                if ((bool)value)
                {
                    INamespaceElementAttributes nameSpaceElementAttributeSet =
                        block.GetAttributeSet<INamespaceElementAttributes>();
                    nameSpaceElementAttributeSet.HasNamespace = (bool)value;
                }
            }
        }

        /// <summary>
        /// Sets the property <i>PreferablyRenumbered</i> which causes a block to be renumbered in order to be compilable, if the number is already used.<br/>
        /// <br/>
        /// Should be set on:<br/>
        /// - Creation of a new block, when not reading the block from Step7 legacy or S7P-file.<br/>
        /// - Opening of a version of an existing block from a S7P-file.<br/>
        /// Should not happen on:<br/>
        /// - Reading of an existing block from Step7 legacy or S7P-file but just loading; in this case this attribute needs restoring from the file (see MigrationExportData).<br/>
        /// </summary>
        /// <param name="coreObject">block object</param>
        public static void SetPreferablyRenumbered(ICoreObject coreObject)
        {
            var coreObjType = coreObject.GetObjectType();

            // Only auto-numbered blocks of the four listed types are marked; others are ignored.
            if (coreObject.GetAttributeSet<IGeneralBlockSourceData>().AutoNumber)
            {
                var objectTypeId = coreObjType.Id;
                if (objectTypeId == CodeBlockData.TypeId ||
                    objectTypeId == UserTypeData.TypeId ||
                    objectTypeId == DataBlockData.TypeId ||
                    objectTypeId == TechnologicalDataBlockData.TypeId)
                {
                    coreObject.SetIECPLExpandoData("PreferablyRenumbered", true);
                }
            }
        }

        /// <summary>
        /// Determines whether only symbolic access is supported according to the initial values. <br/>
        /// Default in the AddNew functions or when the initial value is not of a supported type <br/>
        /// or none of the mentioned fall back cases of the switch statement applies is true.
        /// </summary>
        /// <param name="initialValues">initialvalues as pass by user</param>
        /// <returns>the value to pass to the basic constructor of BlockBuilder</returns>
        public static bool DeterminateOnlySymbolicAccess(NameObjectCollection initialValues)
        {
            var onlySymbolicAccess = initialValues?["OnlySymbolicAccess"];

            // A missing value, or missing initial values, defaults to symbolic-only access.
            if (onlySymbolicAccess == null)
            {
                return true; // default for DBs in the AddNew functions as well as none-DB blocks and special DBs
            }
            if (onlySymbolicAccess is bool access)
            {
                return access;
            }
            // Strings are parsed case-insensitively, e.g. "false" gives false; any other type or
            // unparsable text defaults to true.
            if (Boolean.TryParse(onlySymbolicAccess as string, out bool parsedAccess))
            {
                return parsedAccess;
            }
            else
            {
                return true; // default for wrong typed parameters, e.g. float values or unparsable Strings
            }
        }
    }
}
