using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL.Block
{
   #region Internal

   /// <summary>
   /// Builds the interface content of blocks like OBs, Functions, FunctionBlocks, Datablocks etc
   /// </summary>
   internal interface IBlockInterfaceMemberContentBuilder : ISplInterfaceMemberContentBuilder
   {
      /// <summary>
      /// Prepares the content of the interface of the block.
      /// </summary>
      /// <param name="resourceDocumentContent">The <see cref="IResourceDocumentContent"/> resource document</param>
      /// <returns>Returns a string containing the interface content information.</returns>
      string PrepareContent(IResourceDocumentContent resourceDocumentContent);
   }
   #endregion
}
