/*
 * Keeps the driver-block signature repository XML under version control in step with changed
 * signature values. UpdateBSignatureValue writes a differing value into the given BSignatureData
 * and marks the repository as needing an update. Reads go through GetFileStream, which fetches the
 * latest version of the file under the resolved source folder before opening it. UpdateRepository
 * acts only when something changed: it checks that the file exists and is not locked by another
 * user, pends an edit, rewrites each container's BlockName element from the base class containers,
 * and saves the file in place.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Xml.Linq;
using Siemens.Automation.Tfs.Utility;
using Siemens.Welrator.Safety.Common.TestFramework.Utilities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;

#endregion

namespace Siemens.Welrator.Safety.FPlugin.Library.Data
{
    /// <summary>
    /// Represents the repository reader for update coded identifications of driver blocks.
    /// </summary>
    internal class DriverBlocksBSignatureRepositoryUpdate : DriverBlocksBSignatureRepositoryReader,
        IDriverBlocksBSignatureRepositoryUpdate
    {
        private const string SourceFileName = "DriverBlocksBSignatureRepository.xml";
        /// <summary>
        /// Appended to the resolved source folder, followed by SourceFileName, to locate the file
        /// that is edited.
        /// </summary>
        private const string RelativePath = @"S7F\FEngine\Source\Core\_#dat\S7FP\BusinessLogic\CodedProtection\";
        private const string BlockName = "BlockName";
        private const string SignatureNameAttribute = "Name";
        private const string VersionGuidAttribute = "VersionGuid";

        /// <summary>
        /// Set only when a value actually changes; UpdateRepository does nothing while it is false.
        /// </summary>
        private bool m_IsUpdateNeeded;
        private readonly ITfsFileAccess m_TfsFileAccess;

        #region Implementation of IDriverBlocksBSignatureRepositoryUpdate

        public DriverBlocksBSignatureRepositoryUpdate(ITfsFileAccess tfsFileAccess) :
            base("data\\S7FP\\BusinessLogic\\CodedProtection", "DriverBlocksBSignatureRepository.xml")
        {
            if (tfsFileAccess == null)
            {
                throw new ArgumentNullException("tfsFileAccess");
            }
            m_TfsFileAccess = tfsFileAccess;
        }

        /// <summary>
        /// An equal value is a no-op, so neither the data nor the flag changes.
        /// </summary>
        public void UpdateBSignatureValue(int newValue, BSignatureData signatureData)
        {
            if (signatureData.Value != newValue)
            {
                signatureData.Value = newValue;
                m_IsUpdateNeeded = true;
            }
        }

        /// <summary>
        /// Overrides the base reader so that every read first pulls the latest file version. The
        /// caller owns the returned FileStream and must dispose it.
        /// </summary>
        protected override Stream GetFileStream()
        {
            string xmlSourceFile = ResolveSourceFilePath();
            m_TfsFileAccess.GetLatest(xmlSourceFile);
            return new FileStream(xmlSourceFile, FileMode.Open, FileAccess.Read);
        }

        public bool UpdateRepository()
        {
            // With no changed value the file is neither checked out nor touched.
            if (!m_IsUpdateNeeded)
            {
                return false;
            }
            string xmlSourceFile = ResolveSourceFilePath();
            if (!File.Exists(xmlSourceFile))
            {
                throw new InvalidOperationException("The coded identification repository xml file does not exist here: " +
                                                    xmlSourceFile);
            }

            // check for lock!
            CheckForTfsLock(xmlSourceFile);

            // The edit is pended only after the lock check passes, so nothing is checked out while
            // another user holds the lock.
            m_TfsFileAccess.PendEdit(xmlSourceFile);

            XDocument xmlData = XDocument.Load(xmlSourceFile);
            // BlockName elements are looked up in the root's default namespace, while attributes
            // are read without a namespace.
            XNamespace xns = xmlData.Root.GetDefaultNamespace();
            foreach (var bSignatureContainer in base.BSignatureContainers)
            {
                // Every BlockName element needs a parsable VersionGuid attribute. Single throws
                // unless exactly one element matches the container's GUID, and ReplaceNodes drops
                // all of that element's children before inserting the regenerated list.
                xmlData.Descendants(xns + BlockName).Single(
                    t => Guid.Parse(t.Attribute(XName.Get(VersionGuidAttribute)).Value).Equals(
                        bSignatureContainer.VersionGuid)).ReplaceNodes(GetBSignatureElements(bSignatureContainer).ToList());
            }
            xmlData.Save(xmlSourceFile);
            return true;
        }

        private string ResolveSourceFilePath()
        {
            DirectoryInfo directoryInfo;
            // Throws InvalidOperationException when no source folder can be found, so neither
            // reading nor updating can proceed.
            if (!PlatformPathResolver.TryResolveSrcFolder(out directoryInfo))
            {
                throw new InvalidOperationException("The source path could not be resolved!");
            }

            // For example, a resolved folder Src gives
            // Src\S7F\FEngine\Source\Core\_#dat\S7FP\BusinessLogic\CodedProtection\DriverBlocksBSignatureRepository.xml.
            return Path.Combine(directoryInfo.FullName, RelativePath + SourceFileName);
        }

        private void CheckForTfsLock(string xmlSourceFile)
        {
            // A lock held by the current Windows user is accepted. An empty server path skips the
            // check entirely.
            using (var user = WindowsIdentity.GetCurrent())
            {
                var tfsFilePath = m_TfsFileAccess.GetServerPath(xmlSourceFile);
                string accountName;
                if (!string.IsNullOrEmpty(tfsFilePath) && m_TfsFileAccess.IsItemLocked(tfsFilePath, out accountName))
                {
                    if (accountName != user.Name)
                    {
                        throw new InvalidOperationException("The coded identification repository xml is locked by user " +
                                                            accountName + "!");
                    }
                }
            }
        }

        public Stream GetStream()
        {
            return GetFileStream();
        }

        private IEnumerable<XElement> GetBSignatureElements(BSignatureContainerData bSignatureContainerData)
        {
            foreach (var bSignatureData in bSignatureContainerData.BSignatures)
            {
                var bSignatureElement = new XElement(XName.Get("BSignature"));
                bSignatureElement.Add(new XAttribute(XName.Get(SignatureNameAttribute), bSignatureData.VariableName));
                // An ArrayIndex of -1 is written as an empty attribute; any other index is written
                // as its decimal text, so 3 gives "3".
                bSignatureElement.Add(new XAttribute(XName.Get("ArrayIndex"),
                                                     (bSignatureData.ArrayIndex == -1)
                                                         ? string.Empty
                                                         : bSignatureData.ArrayIndex.ToString()));
                bSignatureElement.Add(new XAttribute(XName.Get("FailsafeFixedBSignatureType"),
                                                     bSignatureData.FixedBSignatureType));
                bSignatureElement.Value = bSignatureData.Value.ToString();
                yield return bSignatureElement;
            }
        }
        #endregion Implementation of IDriverBlocksBSignatureRepositoryUpdate
    }
}
