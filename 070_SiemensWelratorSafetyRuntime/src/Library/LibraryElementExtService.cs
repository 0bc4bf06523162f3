using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Runtime.Library
{
    /// <summary>
    /// This services allows the library to receive relevant events for libraries elements like codeblocks.
    /// </summary>
    internal class LibraryElementExtService : AbstractDlc, ILibraryElementExtService
    {
        #region Properties
        private ISystemLibraryCodedProtection CodedProtectionConverter => Resolve<ISystemLibraryCodedProtection>();
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryElementExtService"/> class.
        /// </summary>
        private LibraryElementExtService()
        {
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Called after the DLC has been attached to the system.
        /// </summary>
        /// 
        /// <remarks> Usually this is the place to register interfaces. </remarks>
        protected override void OnPostAttach()
        {
            Register<ISystemLibraryCodedProtection>(Dlcs.SystemLibraryCodedProtection);
            Register<IFailsafeBlockIdentityStorage>(Dlcs.FailsafeBlockIdentityStorage);
        }

        /// <summary>
        /// Handles the incoming extension data of a coreobject. This is called to update the client extension of a
        /// library element.
        /// </summary>
        ///
        /// <param name="codeBlock"> The code block. </param>
        /// <param name="extensionXml"> The extension XML. </param>
        ///
        /// <remarks> Exceptions of type <see cref="ArgumentNullException"/> </remarks>
        public void HandleClientExtensionData(ICoreObject codeBlock, CoreXmlBlob extensionXml)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException(nameof(codeBlock));
            }

            if (extensionXml == null)
            {
                throw new ArgumentNullException(nameof(extensionXml));
            }

            var block = FailsafeObjectFactory.Create<IOfflineBlockBase>(codeBlock);
            // The XML is persisted onto the block before the library environment check, so library
            // blocks are updated too; only the identity step below is skipped for them.
            var document = XDocument.Load(extensionXml.GetXmlReader());
            CodedProtectionConverter.ConvertXmlToPersistence(block, document);

            // Blocks that are still inside the library are not classified as coded logic blocks.
            if (IecplUtilities.IsInsideLibaryEnvironment(codeBlock))
            {
                return;
            }
            PrepareCodedLogicBlockExtension(codeBlock);
        }

        /// <summary>
        /// Updates the client extension of the specified coreobject.
        /// </summary>
        ///
        /// <param name="codeBlock"> The code block, which shall get the updated client extension. </param>
        ///
        /// <returns> umbrailed caa or null. </returns>
        public CoreXmlBlob UpdateClientExtensionData(ICoreObject codeBlock)
        {
            var block = FailsafeObjectFactory.Create<IOfflineBlockBase>(codeBlock);
            // Serialises the current persisted state back to XML, which makes it the reverse of
            // ConvertXmlToPersistence in HandleClientExtensionData.
            return new CoreXmlBlob(CodedProtectionConverter.ConvertPersistenceToXml(block).ToString());
        }

        /// <summary>
        /// Determines other blocks having to be updated when one of these parts (owner of client extension has been
        /// modified).
        /// </summary>
        ///
        /// <param name="block">              The updated part. </param>
        /// <param name="partNameOfUpdatedPart"> The part name of the unpdated part returned by the context. </param>
        /// <param name="partNameList">       List of parts which should be checked. </param>
        ///
        /// <remarks> Exceptions of type <see cref="ArgumentNullException"/>. </remarks>
        ///
        /// <returns> All dependencies returned BaseData.CoreObject.GetName(). </returns>
        public List<string> NeedToUpdateClientExtensionData(ICoreObject block, string partNameOfUpdatedPart, List<string> partNameList)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            var dependantParts = new List<string>();
            // Dependants are only searched when the block's target is an F-CPU; otherwise the list
            // returned is empty, never null.
            if (FailsafeObjectFactory.TryCreate<IFCpu>(block.GetTarget(), out var fCpu))
            {
                // The Coded Image Block have been added, edited, deleted or changed it states to/from referenced ().
                // As consequence the Coded Plain Block instance DBI must be updated.
                if (TryGetPartNameOfUserImageBlock(partNameOfUpdatedPart, out var partNameOfPlainRegex))
                {
                    // partNameList is assumed to be non-null once the updated part name matches
                    // the coded pattern.
                    dependantParts.AddRange(partNameList.Where(t => IsMatchingPlainBlock(partNameOfPlainRegex, t)));
                }
            }

            return dependantParts;
        }

        /// <summary>
        /// This method checks for each codeblock if it is a "coded" block and put the informations
        /// into its own codedProtection extension for handling within the Engineering System.
        /// </summary>
        ///
        /// <param name="blockCore">The <see cref="ICoreObject"/>.</param>
        private void PrepareCodedLogicBlockExtension(ICoreObject blockCore)
        {
            if (!FailsafeObjectFactory.TryCreate<IFBlock>(blockCore, out var failsafeBlock))
            {
                return;
            }
            // Only LBD blocks whose names start with "FG" or "FI" are classified as library safety
            // logic; every other block keeps its current identity.
            if (failsafeBlock.Language != ProgrammingLanguage.LBD)
            {
                return;
            }
            if (!(failsafeBlock.Name.StartsWith("FG") || (failsafeBlock.Name.StartsWith("FI"))))
            {
                return;
            }
            Resolve<IFailsafeBlockIdentityStorage>().SetIdentity(blockCore, new FBlockIdentity(BlockMainRole.Logic, BlockOrigin.Library,
                                                                      BlockGroup.Safety, BlockName.Other));
        }
        #endregion Methods

        #region Private methods
        /// <summary>
        /// Determines whether the plain block name matches the given <paramref name="partNameOfPlainRegex"/>.
        /// </summary>
        /// <param name="partNameOfPlainRegex">The <see cref="Regex"/>.</param>
        /// <param name="nameToCheck">The candidate.</param>
        /// <returns><c>True</c> if the plain name is a match, <c>false</c> otherwise.</returns>
        internal static bool IsMatchingPlainBlock(Regex partNameOfPlainRegex, string nameToCheck)
        {
            var codedImageMatch = partNameOfPlainRegex.IsMatch(nameToCheck);
            return codedImageMatch;
        }

        /// <summary>
        /// Determines the <see cref="Regex"/> used to determine a plainblock of a given coded image block.
        /// </summary>
        /// <param name="name">The block name to examine.</param>
        /// <param name="userImageBlockNameRegex">The resulting regular expression.</param>
        /// <returns><c>True</c> if user image block is a match, <c>false</c> otherwise.</returns>
        internal static bool TryGetPartNameOfUserImageBlock(string name, out Regex userImageBlockNameRegex)
        {
            userImageBlockNameRegex = null;
            var match = s_CodedPlainRegex.Match(name);
            if (match.Success)
            {
                // Builds a pattern from the parts of the matched name, with the block part left
                // open. For example, FGAbc_1234_X_1_S71500 gives
                // F_Abc_1234_(?<Block>\w+_\d+)_S71500\b. The captured prefix and name are used as
                // they are and are not regex-escaped.
                var imageRegex = $@"{match.Groups[S_PrefixKey].Value}_{match.Groups[S_NameKey].Value}_{match.Groups[S_CpuKey].Value}_(?<{S_BlockKey}>\w+_\d+)_{match.Groups[S_CpuExtensionKey]}\b";
                userImageBlockNameRegex = new Regex(imageRegex);
            }
            // A null regex means the name did not match, which the caller takes as no dependants.
            return userImageBlockNameRegex != null;
        }
        #endregion Private methods

        #region LibraryElementExtService helper
        private const string S_PrefixKey = "Prefix";
        private const string S_NameKey = "Name";
        private const string S_BlockKey = "Block";
        private const string S_CpuKey = "Cpu";
        private const string S_CpuExtensionKey = "CpuExtension";

        /// <summary>
        /// This <see cref="Regex"/> is used also to determine "Plain" blocks of a given "Coded" block.
        /// <p></p>"Cpu" and "CpuExtension" are only extracted to be added to and the plain block name.
        /// </summary>
        private static readonly Regex s_CodedPlainRegex = new Regex(
            $@"^(?<{S_PrefixKey}>F)(?<Coded>I|G)(?<{S_NameKey}>\w*)_(?<{S_CpuKey}>\d{{4}}|\d{{8}})_(?<{S_BlockKey}>\w+_\d+)_(?<{S_CpuExtensionKey}>S7\d{{4}}[\w,\d]{{0,2}}$)");
        #endregion LibraryElementExtService helper
    }
}
