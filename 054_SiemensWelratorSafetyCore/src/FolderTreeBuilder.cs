/*
 * Builds a Group tree that mirrors a folder hierarchy, carrying each folder's hash name, name and
 * converted signature. It recurses only into subfolders that provide a folder signature.
 */
using System;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;


namespace Siemens.Welrator.Safety.Core
{
    public class FolderTreeBuilder : IFolderTreeBuilder
    {
        private readonly BlockSignatureConverter m_BlockSignatureConverter = new BlockSignatureConverter();

        /// <summary>
        /// Build tree recursively
        /// </summary>
        /// <param name="currentFolder">Current folder</param>
        /// <returns>Tree</returns>
        public Group BuildTreeRecursive(IFolder currentFolder)
        {
            if (currentFolder == null)
            {
                throw new ArgumentNullException("currentFolder");
            }

            var folderSignature = currentFolder.GetSupplement<IFolderSignatureSupplement>();
            // The signature is recalculated on every build and converted to a string. Because
            // children are filtered below, only the root can lack a signature, and it then gets
            // the string "0".
            var cps = new Group
            {
                HashName = folderSignature.HashName,
                Name = currentFolder.Name,
                Signature =
                    folderSignature.ProvidesFolderSignature
                        ? m_BlockSignatureConverter.ConvertSignature(
                            folderSignature.RecalculateFolderSignature().Value)
                        : "0"
            };
            foreach (var newFolder in currentFolder.Folders)
            {
                // A subfolder without a folder signature is left out together with its whole
                // subtree.
                if (newFolder.GetSupplement<IFolderSignatureSupplement>().ProvidesFolderSignature)
                {
                    var addChild = BuildTreeRecursive(newFolder);
                    cps.Children.Add(addChild);
                }
            }

            return cps;
        }
    }
}
