/*
 * Base for builders that turn a PLC-language object's header into document attributes and resource
 * parts. The constructor resolves an MLC mapper from the object's working context. Subclasses
 * implement PrepareContent and call the Add* helpers, which fill AttributeDictionary with S7_
 * keys. For the title and comment, the helpers also add a culture-keyed resource part to the given
 * content under the mapped MLC id.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// It is intended to build block specific document content attribute sections (i.e. Function Header Data) from given (IEC-)PLC language object.
    /// </summary>
    internal abstract class IecplObjectAttributesBuilder : IContentBuilder
    {
        /// <summary>
        /// Used only for the title and comment, whose texts go into the resource document rather
        /// than the attributes.
        /// </summary>
        private readonly IMlcMapper m_MlcMapper;


        /// <inheritdoc />
        public abstract string PrepareContent(IResourceDocumentContent resourceDocumentContent);

        /// <summary>
        /// Gets the (IEC-)PLC language object.
        /// </summary>
        protected IIECPLObject BusinessLogicObject { get; }

        /// <summary>
        /// Starts empty and collects name/value pairs in the order the Add* helpers are called.
        /// </summary>
        protected PEDictionary<string, string> AttributeDictionary { get; }

        internal IecplObjectAttributesBuilder(IIECPLObject businessLogicObject)
        {
            this.BusinessLogicObject = businessLogicObject;
            AttributeDictionary = new PEDictionary<string, string>();
            var workingContext = BusinessLogicObject.GetWorkingContext();
            var mlcEnvironmentFactory = workingContext.DlcResolver.Get<IMlcEnvironmentFactory>();
            // The object is cast to IBusinessLogicObject to reach its core object, so it must
            // implement that interface as well.
            m_MlcMapper = mlcEnvironmentFactory.GetMlcMapper(workingContext, ((IBusinessLogicObject)BusinessLogicObject).CoreObject);
        }

        protected void AddHeaderTitle(IResourceDocumentContent resourceDocumentContent)
        {
            var mlcId = m_MlcMapper.GetMlcId("S7_BlockTitle", MlcContextType.MlcCacheForWorkingMemory);

            // Without an MLC id, neither a resource part nor an attribute is added, so the title
            // is left out of the output.
            if (string.IsNullOrEmpty(mlcId))
                return;

            var resourceDocumentContentPart = ResourceDocumentHelper.CreateResourceDocumentContentPart(mlcId, BusinessLogicObject.Header.TitleDictionary);
            resourceDocumentContent.AddResourceDocumentPart(resourceDocumentContentPart);

            // The attribute value is the MLC id, not the title text; the per-culture texts live in
            // the resource part under that id.
            AttributeDictionary.Add("S7_BlockTitle", mlcId);
        }

        protected void AddHeaderComment(IResourceDocumentContent resourceDocumentContent)
        {
            var mlcId = m_MlcMapper.GetMlcId("S7_BlockComment", MlcContextType.MlcCacheForWorkingMemory);

            // Same rule as the title: without an MLC id, the comment is left out entirely.
            if (string.IsNullOrEmpty(mlcId))
                return;

            var resourceDocumentContentPart = ResourceDocumentHelper.CreateResourceDocumentContentPart(mlcId, BusinessLogicObject.Header.CommentDictionary);
            resourceDocumentContent.AddResourceDocumentPart(resourceDocumentContentPart);

            AttributeDictionary.Add("S7_BlockComment", mlcId);
        }

        /// <summary>
        /// Adds the block number attribute, unless the number is assigned automatically.
        /// </summary>
        protected void AddBlockNumber()
        {
            // With auto numbering, no S7_BlockNumber is written. Example: AutoNumber false and
            // Number 12 add S7_BlockNumber = "12".
            if (!BusinessLogicObject.AutoNumber)
            {
                var number = BusinessLogicObject.Number;
                AttributeDictionary.Add("S7_BlockNumber", number.ToString());
            }
        }

        /// <summary>
        /// Adds the unit attribute
        /// </summary>
        protected void AddUnitAttribute()
        {
            var unitCodeElement = BusinessLogicObject.UnitCodeElement;
            // Nothing is added when there is no unit code element, no unit, or only the default
            // unit.
            if (unitCodeElement?.Unit != null && !unitCodeElement.Unit.IsDefaultUnit)
            {
                // Access qualifiers other than Shared and NotShared add no S7_UnitAccess entry.
                if (unitCodeElement.AccessQualifier == Automation.DomainModel.UnitElementAccess.Shared)
                {
                    AttributeDictionary.Add("S7_UnitAccess", "Published");
                }
                else if (unitCodeElement.AccessQualifier == Automation.DomainModel.UnitElementAccess.NotShared)
                {
                    AttributeDictionary.Add("S7_UnitAccess", "Unpublished");
                }
            }
        }

        protected void AddSymbolicAttribute()
        {
            // Written for every caller, as upper-case "TRUE" or "FALSE".
            var localOnlySymAccessSet = BusinessLogicObject.OnlySymbolicAccess ? "TRUE" : "FALSE";
            AttributeDictionary.Add("S7_Optimized", localOnlySymAccessSet);
        }

        protected void AddBlockHeaderAttributes()
        {
            // Each header field is added only when non-empty, so absent fields leave no key.
            // HeaderName goes under S7_UserDefinedId.
            if (!string.IsNullOrEmpty(BusinessLogicObject.Header.Author))
                AttributeDictionary.Add("S7_Author", BusinessLogicObject.Header.Author);

            if (!string.IsNullOrEmpty(BusinessLogicObject.Header.Family))
                AttributeDictionary.Add("S7_Family", BusinessLogicObject.Header.Family);

            if (!string.IsNullOrEmpty(BusinessLogicObject.Header.Version))
                AttributeDictionary.Add("S7_Version", BusinessLogicObject.Header.Version);

            if (!string.IsNullOrEmpty(BusinessLogicObject.Header.HeaderName))
                AttributeDictionary.Add("S7_UserDefinedId", BusinessLogicObject.Header.HeaderName);
        }
    }
}
