using System.IO;
using System.Xml;
using Siemens.Welrator.Safety.Tia.KnowHow.Utilities;
using Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Reader
{
    using System.Linq;

    using Siemens.Automation.Basics.FileService;

    /// <summary>
    /// Removes the signatures from a knowledge-base file using the public part of the master key
    /// stored beside the installation.
    /// </summary>
    public class KnowHowSignatureRemover : IKnowHowSignatureRemover
    {
        private const string MasterKey = "RemoveSignatureKey.xml";
        private const string KeyDirectory = @"Data\S7FP\Tia\Knowledgebase\";

        /// <summary>
        /// Return the KnowHow file content, with all signatures removed
        /// </summary>
        /// <returns>file content</returns>
        public string GetUnsignedContent(FilePath filePath)
        {
            // The key file is loaded again on every call; nothing is cached between files.
            var publicMasterKeyDoc = LoadPublicMasterKeyDoc();

            return UnprotectSignedContent(filePath, publicMasterKeyDoc);
        }

        /// <summary>
        /// The writer is flushed but not disposed, so the caller's stream stays open and positioned
        /// after the written text.
        /// </summary>
        public void SaveUnsignedContentTo(FilePath filePath, MemoryStream memoryStream)
        {
            var sw = new StreamWriter(memoryStream);

            sw.Write(this.GetUnsignedContent(filePath));

            sw.Flush();
        }

        /// <summary>
        /// Load the public key document containing the public part of the master key. It will be used to remove the signature.
        /// </summary>
        private XmlDocument LoadPublicMasterKeyDoc()
        {
            var doc = new XmlDocument();

            // Single() throws unless exactly one master key file is found in the key directory.
            var file = FileServiceFacade.FileService.GetFiles(FilePath.CreateFilePath(FileServiceStrategy.RelativeToInstallationDirectory, KeyDirectory), MasterKey).Single();

            using (var docStream = FileServiceFacade.FileService.ReadFile(file))
            {
                doc.Load(docStream);
            }

            return doc;
        }


        /// <summary>
        /// Return the KnowHow file content after removing the signatures
        /// </summary>
        /// <param name="filePath">The KnowHow file path</param>
        /// <param name="publicMasterKeyDoc">Public XmlDocument of the master key</param>
        /// <returns>Unsigned knowledge base content</returns>
        private string UnprotectSignedContent(FilePath filePath, XmlDocument publicMasterKeyDoc)
        {
            var knowledgeBaseProtection = new KnowledgebaseProtection();

            // create the public master key
            var publicMasterKey = new AsymmetricKey(publicMasterKeyDoc, false, true);

            // read knowledge base xml
            var knowledgeBaseProtectedContentDoc = new XmlDocument();

            using (var knowledgeBaseProtectedContentStream = FileServiceFacade.FileService.ReadFile(filePath))
            {
                knowledgeBaseProtectedContentDoc.Load(knowledgeBaseProtectedContentStream);
            }

            // unprotect the protected content (remove the signature)
            return knowledgeBaseProtection.UnprotectContent(
                knowledgeBaseProtectedContentDoc,
                publicMasterKey);
        }

    }
}
