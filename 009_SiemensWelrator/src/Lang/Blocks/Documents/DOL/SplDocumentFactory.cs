/*
 * Creates the content builders used when writing SPL documents for a business-logic object,
 * rejecting a null object with ArgumentNullException before building anything. Interface member
 * builders get a new PropertyHandler and this factory itself, which gives them access to its
 * ascending AttributeOrder.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class SplDocumentFactory :
        ISplDocumentFactory
    {
        /// <summary>The property handler a derived factory hands to the builders it creates last.</summary>
        protected PropertyHandler m_PropertyHandler;

        /// <summary>
        /// One ordering instance is created per factory and returned to every caller of
        /// AttributeOrder.
        /// </summary>
        private readonly IAttributeOrder m_AttributeOrder = new AscendingAttributeOrder();

        /// <inheritdoc/>
        public IAttributeOrder AttributeOrder => m_AttributeOrder;

        IMemberAttributeContentBuilder ISplDocumentFactory.GetMemberAttributeBuilder(IIECPLObject businessLogicObject)
        {
            if (businessLogicObject == null)
            {
                throw new System.ArgumentNullException(nameof(businessLogicObject));
            }
            return new MemberAttributeContentBuilder(businessLogicObject);
        }

        ISplInterfaceMemberContentBuilder ISplDocumentFactory.GetSplInterfaceMemberContentBuilder(IIECPLObject businessLogicObject)
        {
            if(businessLogicObject == null)
            {
                throw new System.ArgumentNullException(nameof(businessLogicObject));
            }
            // A new handler is created on each call, so builders from separate calls are never
            // given the same handler.
            PropertyHandler propertyHandler = new PropertyHandler();
            return new SplInterfaceMemberContentBuilder(businessLogicObject, propertyHandler, this);
        }
    }
}
