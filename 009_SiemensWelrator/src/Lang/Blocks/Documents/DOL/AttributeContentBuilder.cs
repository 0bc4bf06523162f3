/*
 * Collects the block-level attributes of a data block, UDT or other block into one dictionary and
 * hands it to the attribute-order helper, which returns the attribute text for the declaration.
 * PrepareContent runs the steps in a fixed order: title and comment (subject to feature toggles),
 * block number, fail-safe flag, unit access and data-block-only attributes. Title and comment are
 * not written inline. Each one gets an ID from the MLC mapper, its language texts are added as a
 * part of the shared resource document content, and only the ID goes into the dictionary.
 */
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.Blocks.Documents.DACPrivate;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using IIECPLObject = Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.SharedServices;
using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// Attribute content builder class that provides methods and not only the attribute content for a DOL type/block
    /// </summary>
    internal class AttributeContentBuilder : IContentBuilder
    {
        /// <summary>
        /// Block being exported; every attribute value is read from it or from its core object.
        /// </summary>
        private readonly IIECPLObject m_BusinessLogicObject;
        /// <summary>
        /// Attribute name to value map filled by PrepareContent; nothing clears it, so a second
        /// call on the same instance adds the same keys again.
        /// </summary>
        private readonly PEDictionary<string, string> m_AttributeDictionary;
        private readonly ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;
        private readonly IAttributeOrder m_AttributeOrder;
        private readonly IDocumentFactory m_DocumentFactory;

        internal AttributeContentBuilder(IIECPLObject businessLogicObject, IDocumentFactory documentFactory)
        {
            m_AttributeDictionary = new PEDictionary<string, string>();
            m_BusinessLogicObject = businessLogicObject;
            m_DocumentFactory = documentFactory;
            m_CoreObjectExtensionWrapper = documentFactory.CoreObjectExtensionWrapper;
            m_AttributeOrder = documentFactory.AttributeOrder;
        }
        /// <summary>
        /// Toggle logic by example: a data block with the DB toggle off fails the first branch,
        /// fails the second because it is not a UDT, and fails the third because it is a data
        /// block, so it gets no title or comment. Block types other than DataBlock and UDT always
        /// get them.
        /// </summary>
        string IContentBuilder.PrepareContent(IResourceDocumentContent resourceDocumentContent)
        {
            if (FeatureToggles.FeatureDbMlcExportImport.IsFeatureEnabled() && m_BusinessLogicObject.Blocktype == BlockClass.DataBlock)
            {
                AddStandardAttributes(resourceDocumentContent);
            }

            else if (FeatureToggles.FeatureUdtMlcExportImport.IsFeatureEnabled() && m_BusinessLogicObject.Blocktype == BlockClass.UDT)
            {
                AddStandardAttributes(resourceDocumentContent);
            }
            else if (m_BusinessLogicObject.Blocktype != BlockClass.DataBlock && m_BusinessLogicObject.Blocktype != BlockClass.UDT)
            {
                AddStandardAttributes(resourceDocumentContent);
            }
            // S7_BlockNumber is not written to file in case of automatic block number allocation,
            // otherwise it will never get the chance to update PEContainerKey with valid Nummer
            if (!m_BusinessLogicObject.AutoNumber)
            {
                int blkNumber = m_BusinessLogicObject.Number;
                m_AttributeDictionary.Add("S7_BlockNumber", blkNumber.ToString());
            }
            // These three run for every block type; each decides internally whether it adds
            // anything.
            AddFailSafeAttribute();
            AddUnitAttribute();
            AddBlockAttribute();

            // Data blocks go through their own ordering method; every other type uses the generic
            // one. Either way the returned string is the builder's result.
            if (m_BusinessLogicObject.Blocktype == BlockClass.DataBlock)
            {
                return m_AttributeOrder.DataBlockPrepareAttributesInAscendingOrder(m_AttributeDictionary, true, 1, true);
            }
            else
            {
                return m_AttributeOrder.PrepareAttributesInAscendingOrder(m_AttributeDictionary, true, 2);
            }
        }

        /// <summary>
        /// The block name read here is not used further in this method; the mapper is resolved once
        /// and shared by the title and comment steps.
        /// </summary>
        private void AddStandardAttributes(IResourceDocumentContent resourceDocumentContent)
        {
            string blockName = m_BusinessLogicObject.Name;
            IBlockHeader blockHeader = m_BusinessLogicObject.Header;
            var workingContext = m_BusinessLogicObject.GetWorkingContext();
            IMlcMapper mlcMapper = workingContext.DlcResolver.Get<IMlcEnvironmentFactory>().GetMlcMapper(workingContext, m_BusinessLogicObject.CoreObject);

            // An empty title or comment produces neither a resource part nor a dictionary entry.
            if (!blockHeader.Title.IsNullOrEmpty())
            {
                GetMlcIdAndUpdateResourceDocumentContentForTitle(resourceDocumentContent, blockHeader, mlcMapper);
            }
            if (!blockHeader.Comment.IsNullOrEmpty())
            {
                GetMlcIdAndUpdateResourceDocumentContentForComment(resourceDocumentContent, blockHeader, mlcMapper);
            }
        }
        /// <summary>
        /// Repeats the caller's empty-title check, so the method stays correct if called on its
        /// own.
        /// </summary>
        private void GetMlcIdAndUpdateResourceDocumentContentForTitle(IResourceDocumentContent resourceDocumentContent, IBlockHeader blockHeader, IMlcMapper mlcMapper)
        {
            if (!blockHeader.Title.IsNullOrEmpty())
            {
                string mlcId = mlcMapper.GetMlcId("S7_BlockTitle", MlcContextType.CompileUnitAttribute);
                // With no MLC ID the title is dropped silently: no resource part is created and
                // S7_BlockTitle is not added.
                if (mlcId.IsNullOrEmpty())
                {
                    return;
                }
                // The part is built from the per-language title dictionary and stored in the
                // shared resource content under the MLC ID. That ID is also the attribute value,
                // which links the declaration to the resource file.
                IResourceDocumentContentPart documentContentPart = ResourceDocumentHelper.CreateResourceDocumentContentPart((ISplDocumentFactory)m_DocumentFactory, blockHeader.TitleDictionary);
                ResourceDocumentHelper.UpdateResourceDocumentContent(resourceDocumentContent, documentContentPart, mlcId);
                m_AttributeDictionary.Add("S7_BlockTitle", mlcId);
            }
        }
        /// <summary>
        /// Same flow as the title method, using the S7_BlockComment ID and the per-language comment
        /// dictionary.
        /// </summary>
        private void GetMlcIdAndUpdateResourceDocumentContentForComment(IResourceDocumentContent resourceDocumentContent, IBlockHeader blockHeader, IMlcMapper mlcMapper)
        {
            if (!blockHeader.Comment.IsNullOrEmpty())
            {
                string mlcId = mlcMapper.GetMlcId("S7_BlockComment", MlcContextType.CompileUnitAttribute);
                if (mlcId.IsNullOrEmpty())
                {
                    return;
                }
                IResourceDocumentContentPart documentContentPart = ResourceDocumentHelper.CreateResourceDocumentContentPart((ISplDocumentFactory)m_DocumentFactory, blockHeader.CommentDictionary);
                ResourceDocumentHelper.UpdateResourceDocumentContent(resourceDocumentContent, documentContentPart, mlcId);
                m_AttributeDictionary.Add("S7_BlockComment", mlcId);
            }
        }
        /// <summary>
        /// Only UDTs and data blocks can be flagged; for any other type fSafe stays false and no
        /// S7_Safety key is written. UDTs are checked through the extension wrapper, data blocks
        /// through their core object.
        /// </summary>
        private void AddFailSafeAttribute()
        {
            bool fSafe = false;
            if (m_BusinessLogicObject.Blocktype == BlockClass.UDT)
            {
                fSafe = m_CoreObjectExtensionWrapper.IsFailSafeUDT(m_BusinessLogicObject);
            }
            else if (m_BusinessLogicObject.Blocktype == BlockClass.DataBlock)
            {
                fSafe = m_BusinessLogicObject.CoreObject.IsFailsafeObject();
            }
            if (fSafe)
            {
                m_AttributeDictionary.Add("S7_Safety", "True");
            }
        }

        /// <summary>
        /// Writes S7_UnitAccess only when the block belongs to a non-default unit. A missing unit
        /// element, a null unit or the default unit adds nothing, and so does any qualifier other
        /// than Published or Unpublished.
        /// </summary>
        private void AddUnitAttribute()
        {
            ISwUnitCodeElement unitCodeElement = m_BusinessLogicObject.UnitCodeElement;
            if ((unitCodeElement?.Unit != null) && !unitCodeElement.Unit.IsDefaultUnit)
            {
                if (unitCodeElement.AccessQualifier == Automation.DomainModel.UnitElementAccess.Published)
                {
                    m_AttributeDictionary.Add("S7_UnitAccess", "Published");
                }
                else if (unitCodeElement.AccessQualifier == Automation.DomainModel.UnitElementAccess.Unpublished)
                {
                    m_AttributeDictionary.Add("S7_UnitAccess", "Unpublished");
                }
            }
        }

        /// <summary>
        /// Applies only to data blocks. S7_Optimized is always written for them, as uppercase TRUE
        /// or FALSE, while author, family and name appear only when non-empty.
        /// </summary>
        private void AddBlockAttribute()
        {
            if (m_BusinessLogicObject.Blocktype == BlockClass.DataBlock)
            {
                if (m_BusinessLogicObject.OnlySymbolicAccess)
                {
                    m_AttributeDictionary.Add("S7_Optimized", "TRUE");
                }
                else
                {
                    m_AttributeDictionary.Add("S7_Optimized", "FALSE");
                }
                if (!m_BusinessLogicObject.Header.Author.IsNullOrEmpty())
                {
                    m_AttributeDictionary.Add("S7_Author", m_BusinessLogicObject.Header.Author);
                }
                if (!m_BusinessLogicObject.Header.Family.IsNullOrEmpty())
                {
                    m_AttributeDictionary.Add("S7_Family", m_BusinessLogicObject.Header.Family);
                }
                if (!m_BusinessLogicObject.Header.HeaderName.IsNullOrEmpty())
                {
                    m_AttributeDictionary.Add("S7_Name", m_BusinessLogicObject.Header.HeaderName);
                }
                // The value comes from the expando attribute set. If that set is absent or not a
                // generic attribute set, the result is null and no retain attribute is written.
                object nonRetain = (m_BusinessLogicObject.CoreObject.GetAttributeSet(typeof(IExpandoInformationData), false)
                                    as Automation.ObjectFrame.IGenericAttributeSet)?.GetAttribute("NonRetain");
                if (nonRetain != null)
                {
                    // The value is inverted: NonRetain true gives S7_StandardRetain FALSE, and
                    // NonRetain false gives TRUE.
                    m_AttributeDictionary.Add("S7_StandardRetain", (bool)nonRetain ? "FALSE" : "TRUE");
                }
            }
        }
    }
}
