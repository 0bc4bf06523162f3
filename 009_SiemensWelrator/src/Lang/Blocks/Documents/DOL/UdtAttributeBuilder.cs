using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.BusinessLogic.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// A UDT specific implementation of the <see cref="IecplObjectAttributesBuilder"/>
    /// </summary>
    internal class UdtAttributeBuilder : IecplObjectAttributesBuilder
    {
        private readonly NamespaceBuilder m_NamespaceBuilder;

        /// <summary>
        /// Initializes a new instance of the <see cref="UdtAttributeBuilder"/> class.
        /// </summary>
        /// <param name="businessLogicObject">Represents businessLogicObject containing udt.</param>
        internal UdtAttributeBuilder(IIECPLObject businessLogicObject)
            : base(businessLogicObject)
        {
            m_NamespaceBuilder = new NamespaceBuilder(businessLogicObject);
        }

        /// <summary>
        /// Processes UDT core object and constructs attributes text content.
        /// </summary>
        /// <param name="resourceDocumentContent">Indicates node containing resource content.</param>
        /// <returns>String containing attributes of UDT object.</returns>
        public override string PrepareContent(IResourceDocumentContent resourceDocumentContent)
        {
            AddHeaderTitle(resourceDocumentContent);
            AddHeaderComment(resourceDocumentContent);
            AddBlockNumber();
            AddFailSafeAttribute();
            AddUnitAttribute();

            // The number passed sets the indentation depth: attributes go one level deeper when a
            // namespace wraps the type.
            return AttributeOrder.PrepareAttributesInAscendingOrder(AttributeDictionary, m_NamespaceBuilder.IsNamespaceEmpty ? 1 : 2);
        }

        /// <summary>
        /// Adds fail safe attribute
        /// </summary>
        private void AddFailSafeAttribute()
        {
            // Only fail-safe types carry the S7_Safety attribute. Other types write nothing for
            // it.
            if (InternalUtilities.IsFailSafeUDT(BusinessLogicObject.CoreObject))
            {
                AttributeDictionary.Add("S7_Safety", "True");
            }
        }
    }
}
