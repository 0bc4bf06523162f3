using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL.Block
{
   /// <summary>
   /// Provides functionality to <see cref="IBlockInterfaceMemberContentBuilder"/>
   /// </summary>
   internal interface IBlockDocumentFactory
   {
      /// <summary>
      /// Gets the LadInterfaceMemberContentBuilder object
      /// </summary>
      IBlockInterfaceMemberContentBuilder GetLadInterfaceMemberContentBuilder(
         Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject businessLogicObject);
   }
}
