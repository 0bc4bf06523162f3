using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.Runtime.Library;
using Siemens.Welrator.Safety.Utilities.Common;
using Siemens.Welrator.Safety.Utilities.Runtime;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.FPlugin.Library.Hooks
{
    /// <summary>
    /// A tasks class for all library objects.
    /// </summary>
    internal class LibraryCommonTasks : LibraryTasksBase, ILibraryCommonTasks
    {
        #region Constants

        /// <summary>
        /// Network element name in compile unit xml.
        /// </summary>
        private const string TeElement = "TE";

        /// <summary>
        /// LAD and FBD <see cref="Contact"/> an <see cref="Coil"/> elements.
        /// </summary>
        private const string LcElement = "LC";

        /// <summary>
        /// Comments container element.
        /// </summary>
        private const string CommentsElement = "Comments";

        /// <summary>
        /// Comment element.
        /// </summary>
        private const string CommentElement = "Comment";

        /// <summary>
        /// Comment attribute name.
        /// </summary>
        private const string CommentAttribute = "Comment";

        /// <summary>
        /// Name attribute.
        /// </summary>
        private const string NameAttribute = "Name";

        /// <summary>
        /// Title attribute.
        /// </summary>
        private const string TitleAttribute = "Title";

        /// <summary>
        /// Content attribute name.
        /// </summary>
        private const string DispNameAttribute = "DispName";

        /// <summary>
        /// Sub type attribute.
        /// </summary>
        private const string SubTypeAttribute = "SubType";

        /// <summary>
        /// Line comment flag for BRIVOBEX.
        /// </summary>
        private const string LineCommentFlag = "//#";

        #endregion


        /// <summary>
        /// The IECPL create hook.
        /// </summary>
        private readonly IIECPLCreateHook m_IecplCreateHook;

        /// <summary>
        /// Start comment flags.
        /// </summary>
        private readonly HashSet<string> m_CommentFlags = new HashSet<string>(new List<string>
                                                                              {
                                                                                  "#",
                                                                                  "!!"
                                                                              });

        /// <summary>
        /// String to clean from LINK of codedProtectedClientExtesionData when mapping user image block and user block.
        /// </summary>
        private readonly List<string> m_StringsToClean = new List<string>
                                                         {
                                                             "\n",
                                                             "\r",
                                                             "\t"
                                                         };

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryCommonTasks"/> class.
        /// </summary>
        public LibraryCommonTasks(
            ILibraryCodedProtection libraryCodedProtection,
            ILibraryKnowHowPlus libraryKnowHowPlus,
            IFailsafeBSignatureFactory failsafeBSignatureFactory,
            IFailsafeCoreObjectFactory failsafeCoreObjectFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
            IIdentifierMappingFactory identifierMappingFactory,
            ILibraryIdentifierMappingFactory libraryIdentifierMappingFactory,
            IDevelopmentSettingSwitchFactory developmentSettingSwitchFactory,
            IIECPLCreateHook iecplCreateHook)
            : base(libraryCodedProtection, libraryKnowHowPlus, failsafeBSignatureFactory,
              failsafeCoreObjectFactory, supplementCachingFactory, identifierMappingFactory,
              libraryIdentifierMappingFactory, developmentSettingSwitchFactory)
        {
            // The hook is passed on to every subtype switcher, so it is required from
            // construction.
            if (iecplCreateHook == null)
            {
                throw new ArgumentNullException(nameof(iecplCreateHook));
            }


            m_IecplCreateHook = iecplCreateHook;
        }

        /// <summary>
        /// Determines whether BSignatures are persisted for the block.
        /// </summary>
        public bool ArePersistedBSignaturesAvailable(IOfflineBlockBase block)
        {
            // True as soon as at least one persisted signature descriptor exists for the block.
            return SupplementCachingFactory.Create<IPersistedSignatureDescriptorDeterminer>(block).AllSignatures
                                                                       .Any();
        }


        /// <summary>
        /// Toggles the SubType attribute using an IECPL create hook
        /// so that it has the value "&lt;Subtype&gt;.Safety" before
        /// and "&lt;Subtype&gt;" afterwards.
        /// </summary>
        /// <param name="coreObject">The Core object.</param>
        /// <returns></returns>
        public CommandResult ToggleSafetySubtype(ICoreObject coreObject)
        {
            var block = FailsafeCoreObjectFactory.Create<IOfflineBlockBase>(coreObject);

            // Failsafe blocks start and end in the safety subtype state; all other blocks use
            // false.
            bool safetySubtypeStartEndState = block is IFBlock;

            ISafetySubtypeSwitcher subtypeSwitcher = CreateToggleSafetySubtype(block, safetySubtypeStartEndState);
            return subtypeSwitcher.ToggleSafetySubtype();
        }

        /// <summary>
        /// Adds PrivateCrpSelector.
        /// </summary>
        /// <param name="coreObject">The Core object.</param>
        /// <returns></returns>
        public CommandResult AddPrivateCompilerSelector(ICoreObject coreObject)
        {
            IOfflineBlockBase block = FailsafeCoreObjectFactory.Create<IOfflineBlockBase>(coreObject);
            return new PrivateCompilerSelectorAdder(block).AddSelector();
        }

        /// <summary>
        /// Creates the toggle safety subtype.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="safetySubtypeStartEndState">if set to <c>true</c> [safety subtype start end state].</param>
        public ISafetySubtypeSwitcher CreateToggleSafetySubtype(IOfflineBlockBase block, bool safetySubtypeStartEndState)
        {
            return new SafetySubtypeSwitcher(
                FailsafeCoreObjectFactory,
                SupplementCachingFactory,
                safetySubtypeStartEndState,
                block,
                m_IecplCreateHook);
        }

        /// <summary>
        /// Removes line comments and networks with line comments from plain safety blocks.
        /// </summary>
        /// <param name="xDocument">The x document.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void RemoveSafetyComments(XDocument xDocument)
        {
            // A document without a root has no namespace to qualify the element names used below.
            if (xDocument.Root == null)
            {
                throw new InvalidOperationException("There is no root element at the xDocument.");
            }
            var ns = xDocument.Root.Name.Namespace;

            // ToList takes a snapshot because removing elements while enumerating Descendants
            // would break the live query.
            foreach (var element in xDocument.Descendants(ns + CommentElement).ToList())
            {
                if (StartsWithComment(element.Value))
                {
                    element.Remove();
                }
            }
            // IsEmpty is true only for a self-closing element with no content; a Comments element
            // left with whitespace text or an open/close tag pair is kept.
            foreach (var element in xDocument.Descendants(ns + CommentsElement).Where(t => t.IsEmpty).ToList())
            {
                element.Remove();
            }

            // LC elements are removed whole when their display name starts with a comment flag;
            // the TE attribute is checked only when no such display name matched.
            foreach (var container in xDocument.Descendants(ns + LcElement).ToList())
            {
                IEnumerable<XAttribute> attributes = container.Attributes();
                if (container.HasAttributes)
                {
                    // SingleOrDefault over attributes cannot throw on duplicates because XML
                    // forbids repeated attribute names.
                    var teElement = attributes.SingleOrDefault(t => t.Name == DispNameAttribute);
                    if (teElement != null && StartsWithComment(teElement.Value))
                    {
                        container.Remove();
                    }
                    else
                    {

                        teElement = attributes.SingleOrDefault(t => t.Name == TeElement);
                        if (teElement != null)
                        {
                            if (StartsWithComment(teElement.Value))
                            {
                                container.Remove();
                            }
                        }
                    }
                }
            }

            // On compile units the Comment and Title attributes are emptied instead of removed, so
            // the attributes themselves remain.
            foreach (var element in LibraryFileUtility.GetCompileUnitElements(xDocument).ToList())
            {
                var attributeNames = new List<string>
                                                    {
                                                        CommentAttribute, TitleAttribute
                                                    };

                foreach (var attribute in attributeNames)
                {
                    IEnumerable<XAttribute> attributes = element.Attributes();
                    if (element.HasAttributes)
                    {
                        var containerElement = attributes.SingleOrDefault(t => t.Name == attribute);

                        if (null != containerElement)
                        {
                            if (StartsWithComment(containerElement.Value)
                                || containerElement.Value.StartsWith(LineCommentFlag))
                            {
                                containerElement.Value = string.Empty;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds to the user defined block that passed in the
        /// xDocument argument the safety subtype.
        /// </summary>
        /// <param name="xDocument">The x document.</param>
        /// <exception cref="InvalidOperationException">
        /// There is no root element at the xDocument.
        /// or
        /// There is no SubType attribute at the element  + element.Name + .
        /// </exception>
        public void SetSafetySubtype(XDocument xDocument)
        {
            if (xDocument.Root == null)
            {
                throw new InvalidOperationException("There is no root element at the xDocument.");
            }

            // Header elements without any attributes are skipped silently; those with attributes
            // must carry SubType or the whole operation fails.
            foreach (var element in LibraryFileUtility.GetHeaderElements(xDocument))
            {
                if (element.HasAttributes)
                {
                    var subTypeAttribute = element.Attribute(SubTypeAttribute);

                    if (null == subTypeAttribute)
                    {
                        throw new InvalidOperationException(
                            $"There is no SubType attribute at the element {element.Name}.");
                    }

                    // A subtype that already contains a dot or the word Safety is kept as is, so
                    // running this twice never appends ".Safety" a second time.
                    if (!subTypeAttribute.Value.Contains(".") && !subTypeAttribute.Value.Contains("Safety"))
                    {
                        subTypeAttribute.Value = subTypeAttribute.Value + ".Safety";
                    }
                }
            }
        }

        /// <summary>
        /// Updates the client extension of user image blocks.
        /// This method is used at the safety library open. The scenario
        /// only handles the Plain->Coded update of safety blocks.
        /// </summary>
        /// <param name="xDocument">The x document.</param>
        /// <exception cref="InvalidOperationException">
        /// There is no root element at the xDocument.
        /// </exception>
        public void UpdateClientExtensionOfUserImageBlocks(XDocument xDocument)
        {
            if (xDocument.Root == null)
            {
                throw new InvalidOperationException("There is no root element at the xDocument.");
            }

            // Each pair maps a block whose name yields a plain-name pattern to the single block
            // matching that pattern; extension data flows from the first to the second.
            foreach (var mapPair in GetCodedPlainUserMap(xDocument))
            {
                var plainImageBlock = mapPair.Key;
                var codedBlock = mapPair.Value;

                string codedPlainClientExtesionData;
                // Blocks without their own client extension element are skipped, so nothing is
                // ever removed from the counterpart here.
                if (TryGetExtensionData(plainImageBlock, out codedPlainClientExtesionData))
                {
                    string codedBlockClientExtensionData;
                    // With no element on the counterpart, a new one is inserted after its
                    // interface element; otherwise it is replaced only when the contents differ
                    // beyond whitespace.
                    if (!TryGetExtensionData(codedBlock, out codedBlockClientExtensionData))
                    {
                        CreateClientExtensionData(codedBlock, GetCleanedContent(codedPlainClientExtesionData));
                    }
                    else
                    {
                        var cleanedCodedBlockClientExtensionContent = GetCleanedContent(codedBlockClientExtensionData);
                        // Comparison ignores line breaks and tabs, so data that differs only in
                        // formatting is left untouched and the archive text is not rewritten.
                        if (cleanedCodedBlockClientExtensionContent != GetCleanedContent(codedPlainClientExtesionData))
                        {
                            // The raw, uncleaned content is passed on; the cleaned form is used
                            // only for the text inside the code element.
                            UpdateClientExtensionDataInArchiv(codedBlock, codedPlainClientExtesionData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the new client extension data.
        /// </summary>
        /// <param name="plainLibraryElement">The library block element.</param>
        /// <param name="codedClientExtesionData">The client extesion data of the plain library block.</param>
        private void CreateClientExtensionData(XElement plainLibraryElement, string codedClientExtesionData)
        {
            // The new element is parsed from the copied text and inserted directly after the
            // interface element; content that is not a single well-formed element throws.
            LibraryFileUtility.GetInterfaceElement(plainLibraryElement).AddAfterSelf(XElement.Parse(codedClientExtesionData));
        }

        /// <summary>
        /// Determines whether plain comment start with one of the comment flag.
        /// </summary>
        /// <param name="comment">The comment.</param>
        /// <returns></returns>
        private bool StartsWithComment(string comment)
        {
            // Uses culture-sensitive StartsWith; a null comment throws.
            return m_CommentFlags.Any(t => comment.StartsWith(t));
        }

        /// <summary>
        /// Updates the client extension data for coded block in archiv.fxml.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="codedClientExtensionContent">Content of the coded client extension.</param>
        /// <exception cref="System.InvalidOperationException">There is no end tag of ClientExtensionDataElement in the code archiv xml node.</exception>
        private void UpdateClientExtensionDataInArchiv(XElement element, string codedClientExtensionContent)
        {
            var codeElement = LibraryFileUtility.GetCodeElement(element);
            var clientExtensionDataElement = LibraryFileUtility.GetClientExtensionDataElement(element);

            // The textual replacement inside the code element must run before the XML element is
            // swapped, because both are located from the same block element and the swap detaches
            // the old element.
            ReplaceClientExtensionData(codeElement, GetCleanedContent(codedClientExtensionContent));
            ExchangeClientExtensionData(clientExtensionDataElement, codedClientExtensionContent);
        }

        /// <summary>
        /// Removes the original client extension data and adds the new data.
        /// </summary>
        /// <param name="codeElement">The code archiv element.</param>
        private void ReplaceClientExtensionData(XElement codeElement, string cleanedCodedClientExtensionContent)
        {
            // A null result means the code text holds no start tag, and the code element is left
            // unchanged.
            var originalClientExtensionData = GetOriginalClientExtensionData(codeElement.Value);
            if (originalClientExtensionData != null)
            {
                // Every occurrence of the old text is replaced, not only the first one.
                codeElement.Value =
                    codeElement.Value.Replace(originalClientExtensionData, cleanedCodedClientExtensionContent);
            }
        }

        /// <summary>
        /// Exchanges the client extension data.
        /// </summary>
        /// <param name="clientExtensionData">The client extension data.</param>
        /// <param name="cleanedCodedClientExtensionContent">Content of the cleaned coded client extension.</param>
        private void ExchangeClientExtensionData(XElement clientExtensionData, string cleanedCodedClientExtensionContent)
        {
            clientExtensionData.ReplaceWith(XElement.Parse(cleanedCodedClientExtensionContent));
        }

        /// <summary>
        /// Gets the client extension data from the code content, or null if none is defined.
        /// </summary>
        /// <param name="codeContent">The code content.</param>
        private string GetOriginalClientExtensionData(string codeContent)
        {
            // The start tag has no closing bracket so that it also matches an opening tag that
            // carries attributes.
            var startElementIndex = codeContent.IndexOf(GetClientExtensionStartTag(), StringComparison.InvariantCulture);
            if (startElementIndex >= 0)
            {
                // The end tag is searched from the start of the text, not from the start tag, so
                // with several such elements the slice runs from the first start to the first end.
                var endElementIndex = codeContent.IndexOf(GetClientExtensionEndTag(), StringComparison.InvariantCulture);
                if (endElementIndex < 0)
                {
                    throw new InvalidOperationException("There is no end tag of ClientExtensionDataElement in the code archiv xml node.");
                }
                // The length covers the closing tag too, e.g. start 10 and end 50 with a
                // 30-character end tag take 70 characters.
                return codeContent.Substring(startElementIndex, endElementIndex - startElementIndex + GetClientExtensionEndTag().Length);
            }
            return null;
        }

        /// <summary>
        /// Gets the string of the client extension start element tag.
        /// </summary>
        /// <returns></returns>
        private string GetClientExtensionStartTag()
        {
            return "<ClientExtensionDataElement";
        }

        /// <summary>
        /// Gets the string of the client extension end element tag.
        /// </summary>
        private string GetClientExtensionEndTag()
        {
            return "</ClientExtensionDataElement>";
        }

        /// <summary>
        /// Get the client extension data and determines whether client extension data is defined.
        /// </summary>
        /// <param name="element">The library plain or coded block element.</param>
        /// <param name="clientExtensionContent">The out client extension data content.</param>
        private bool TryGetExtensionData(XElement element, out string clientExtensionContent)
        {
            clientExtensionContent = null;
            // More than one client extension element under a block makes SingleOrDefault throw
            // rather than choose one.
            var clientExtensionDataElement =
                LibraryFileUtility.GetClientExtensionDataElements(element).SingleOrDefault();
            if (clientExtensionDataElement != null)
            {
                // The whole element including its own tag is serialized, so the string can be
                // parsed back into an element and compared as text.
                clientExtensionContent = clientExtensionDataElement.ToString();
            }
            return (null != clientExtensionContent);
        }

        /// <summary>
        /// Gets the cleaned content. Function removes line breaks and tabs.
        /// </summary>
        /// <param name="content">The content.</param>
        private string GetCleanedContent(string content)
        {
            string cleanedContent = content;
            foreach (string stringToClean in m_StringsToClean)
            {
                cleanedContent = cleanedContent.Replace(stringToClean, string.Empty);
            }
            return cleanedContent;
        }

        /// <summary>
        /// Gets the user defined image block map.
        /// </summary>
        /// <param name="xDocument">The x document.</param>
        private Dictionary<XElement, XElement> GetCodedPlainUserMap(XDocument xDocument)
        {
            var dictionaryAllUserImageBlocks = new Dictionary<string, XElement>();

            foreach (var element in LibraryFileUtility.GetCodeBlockElements(xDocument))
            {
                // Duplicate block names make Add throw, so names must be unique among the code
                // block elements.
                dictionaryAllUserImageBlocks.Add(GetNameAttribute(element), element);
            }

            var dictionaryPlainCodedUserPairs = new Dictionary<XElement, XElement>();

            foreach (KeyValuePair<string, XElement> pair in dictionaryAllUserImageBlocks)
            {
                Regex plainImageBlockNameRegex;
                // Only names from which a plain-name pattern can be derived take part; the other
                // blocks are just lookup candidates.
                if (LibraryElementExtService.TryGetPartNameOfUserImageBlock(pair.Key, out plainImageBlockNameRegex))
                {
                    // From the name of the user block is also recovered the
                    // regular expression, which includes the part of the user image block.
                    // Therefore is searched with the regular expression the right user block.
                    var key = dictionaryAllUserImageBlocks.Keys.SingleOrDefault(t => LibraryElementExtService.IsMatchingPlainBlock(plainImageBlockNameRegex, t));
                    if (key != null)
                    {
                        // The dictionary is keyed by element, so each source block appears at most
                        // once.
                        dictionaryPlainCodedUserPairs.Add(pair.Value, dictionaryAllUserImageBlocks[key]);
                    }
                }
            }
            return dictionaryPlainCodedUserPairs;
        }

        /// <summary>
        /// Gets the name attribute of the coded block.
        /// </summary>
        /// <param name="codedBlock">The coded block.</param>
        private string GetNameAttribute(XElement codedBlock)
        {
            // A block without a Name attribute raises a NullReferenceException here.
            return codedBlock.Attribute(NameAttribute).Value;
        }
    }
}
