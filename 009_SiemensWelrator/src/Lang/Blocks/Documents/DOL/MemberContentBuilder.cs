/*
 * Writes the member declarations inside a UDT's or data block's STRUCT. It walks a data view over
 * all interface elements and delegates each member or section to the factory's SPL interface
 * member builder at indentation level 2. The text accumulates in one StringBuilder owned by the
 * instance, and the builder passes the shared resource content through so member-level texts can
 * add resource parts.
 */
using System.Text;
using IIECPLObject = Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// Member content builder class that provides the member declarations of UDTs and data blocks
    /// </summary>
    internal class MemberContentBuilder : IContentBuilder, ISplInterfaceMemberContentBuilder
    {
        /// <summary>
        /// Never cleared, so calling PrepareContent twice on one instance returns the members
        /// twice.
        /// </summary>
        private readonly StringBuilder m_Content;
        private readonly IMemberDataView m_DataView;
        private readonly IPropertyHandler m_PropertyHandler;
        private readonly IMemberAttributeContentBuilder m_MemberAttributeContentBuilder;
        private readonly IAttributeOrder m_AttributeOrder;
        private readonly ISplDocumentFactory m_SplDocumentFactory;
        private readonly IIECPLObject m_BusinessLogicObject;

        internal MemberContentBuilder(IIECPLObject businessLogicObject, IPropertyHandler propertyHandler, ISplDocumentFactory splDocumentFactory)
        {
            m_BusinessLogicObject = businessLogicObject;
            m_SplDocumentFactory = splDocumentFactory;
            m_Content = new StringBuilder();
            // The view over all interface elements is created once here, and each PrepareContent
            // call enumerates this same view.
            m_DataView = m_BusinessLogicObject.BlockInterface.CreateDataView(Welrator.PlcLanguages.Public.BlockInterface.ViewElements.All);
            m_PropertyHandler = propertyHandler;
            m_MemberAttributeContentBuilder = m_SplDocumentFactory.GetMemberAttributeBuilder(m_BusinessLogicObject);
            m_AttributeOrder = m_SplDocumentFactory.AttributeOrder;
        }

        /// <summary>
        /// Returns null for any block type other than UDT or DataBlock; the Director appends that
        /// result as is.
        /// </summary>
        public string PrepareContent(IResourceDocumentContent resourceDocumentContent)
        {
            if (m_BusinessLogicObject.Blocktype == BlockClass.UDT)
            {
                return this.PrepareContentForUDT(resourceDocumentContent);
            }
            if (m_BusinessLogicObject.Blocktype == BlockClass.DataBlock)
            {
                return this.PrepareContentForDataBlock(resourceDocumentContent);
            }
            return null;
        }

        private string PrepareContentForUDT(IResourceDocumentContent resourceDocumentContent)
        {
            // Every top-level member of a UDT is written, in view order.
            foreach (IMember member in m_DataView)
            {
                m_Content.Append(ProcessMember(member, resourceDocumentContent, 2));
            }
            return m_Content.ToString();
        }
        /// <summary>
        /// Requests the interface member builder from the factory on every call instead of caching
        /// it, and passes the indentation and array-parent flag through unchanged.
        /// </summary>
        public StringBuilder ProcessMember(IMember member, IResourceDocumentContent resourceDocumentContent, int indentationLevel = 2, bool isParentMemberArray = false)
        {
            return m_SplDocumentFactory.GetSplInterfaceMemberContentBuilder(m_BusinessLogicObject).ProcessMember(member, resourceDocumentContent, indentationLevel, isParentMemberArray);
        }

        private string PrepareContentForDataBlock(IResourceDocumentContent resourceDocumentContent)
        {
            // Sections are written unless the block type is GlobalDataBlock. The first non-section
            // element is written and then the loop ends, so elements after it in the view are
            // never visited.
            foreach (IMember memberContainer in m_DataView)
            {
                if (memberContainer.IsSection)
                {
                    if (m_BusinessLogicObject.Blocktype != BlockClass.GlobalDataBlock)
                    {
                        m_Content.Append(ProcessSection(memberContainer, resourceDocumentContent));
                    }
                }
                else
                {
                    m_Content.Append(ProcessSection(memberContainer, resourceDocumentContent));
                    break;
                }
            }

            return m_Content.ToString();
        }
        /// <summary>
        /// A section is processed like a member at indentation 2, with the array-parent flag left
        /// at its default.
        /// </summary>
        private StringBuilder ProcessSection(IMember memberContainer, IResourceDocumentContent resourceDocumentContent)
        {
            return m_SplDocumentFactory.GetSplInterfaceMemberContentBuilder(m_BusinessLogicObject).ProcessMember(memberContainer, resourceDocumentContent, 2);
        }
    }
}
