/*
 * Block-specific document factory that adds, on top of the shared document factory, a way to get
 * an interface member content builder for one block. The builder it returns shares a freshly
 * created property handler with this factory.
 */
using System;
using Siemens.Welrator.Lang.Blocks.Documents.DOLExternal;
using IIECPLObject = Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL.Block
{
    internal class BlockDocumentFactory : SplDocumentFactory, IBlockDocumentFactory
    {
        public BlockDocumentFactory()
        {

        }

        /// <summary>
        /// Returns the interface member content builder for the given block
        /// </summary>
        IBlockInterfaceMemberContentBuilder IBlockDocumentFactory.GetLadInterfaceMemberContentBuilder(IIECPLObject businessLogicObject)
        {
            // Each call replaces the factory's property handler with a new one, so builders from
            // earlier calls keep their own handler.
            if (businessLogicObject == null)
                throw new ArgumentNullException(nameof(businessLogicObject));
            m_PropertyHandler = new PropertyHandler();
            return new BlockInterfaceMemberContentBuilder(businessLogicObject, m_PropertyHandler, this);
        }
    }
}
